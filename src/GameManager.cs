/*
 * Holds game state and runs each round; other scripts reach it through the static Instance set in
 * Awake. Awake applies the saved volume, starts music, raises the logo and loads the stored best
 * score and combo. Update runs Setup whenever the state is neither PLAYING nor PLAYER_DIED and
 * SetupFinished is false. Setup resets pools, player, cameras and the first hook, and the last
 * score and combo are then reported to the platform. On the first PLAYING frame, score and combo
 * reset.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using NordeVex.Encryption;
using NordeVex.Social;

public class GameManager : MonoBehaviour
{
    private const string CURRENCY_KEY = "Currency";
    public const string HIGH_SCORE_KEY = "HighScore";
	public const string HIGH_COMBO_KEY = "HighCombo";
	public const string SOUND_KEY = "sound";
    private static GameManager m_instance = null;
	public TextNumber m_score_text;
	public TutorialController m_tutorial;
	public PlayerController m_player;
	public GameState m_state;
	/// <summary>
	/// Score starts at 0 and combo at 1; both are read and compared as ints throughout.
	/// </summary>
	private ProtectedInt m_score = new ProtectedInt(0,0);
    private ProtectedInt m_combo = new ProtectedInt(1,1);
    private GameObject m_spawn_hook;
    private float m_spawn_hook_velocity;
	/// <summary>
	/// False until the first hook stops being idle; while false, Update keeps that hook and the
	/// tutorial easing toward the top of the view.
	/// </summary>
	private bool m_player_moved;
    private BackgroundScript m_background_camera;
    /// <summary>
    /// SetupFinished and ScoreReset alternate: Setup sets the first and clears the second, and the
    /// first PLAYING frame does the reverse, so each block runs once per round.
    /// </summary>
    private bool SetupFinished;
    private bool ScoreReset;
    public GameObject m_firework;
    public ObjectPool m_nearmiss_pool;
    public ObjectPool m_missile_pool;
    public ObjectPool m_combo_pool;
    public RateManager m_rate;
    /// <summary>
    /// Set at most once per round, so the flashing and fireworks happen only the first time the
    /// score passes the best.
    /// </summary>
    private bool m_new_high;

    public ProtectedInt m_highscore = new ProtectedInt(0, 0);
    public ProtectedInt m_highcombo = new ProtectedInt(1, 1);
	
    public SpawnScript m_spawn_script;

    public static GameManager Instance
    {
        get
        {
            return m_instance;
        }
    }
	void Awake()
	{
        m_instance = this;

        AudioListener.volume = PlayerPrefs.GetFloat(SOUND_KEY, 1f);
        GetComponent<AudioSource>().volume = 0.4f;
        GetComponent<AudioSource>().Play();
        

        m_background_camera = FindObjectOfType<BackgroundScript>();

        GameObject logo = FindObjectOfType<LoadScreenLogo>().gameObject;
        logo.transform.position += Vector3.up * 3;
        logo.GetComponent<GameStatePosition>().enabled = true;
        logo.GetComponent<LogoScript>().enabled = true;

        // Defaults 0 and 1 match the fields' starting values when nothing has been stored.
        m_highscore = Encryption.ReadEncrypted(HIGH_SCORE_KEY, 0);
        m_highcombo = Encryption.ReadEncrypted(HIGH_COMBO_KEY, 1);
	}

    void Setup()
    {
        //deactivate pools
        foreach(PoolableObject obj in FindObjectsOfType<PoolableObject>())
        {
            obj.gameObject.SetActive(false);
        }

        //reset GO transform
        m_score_text.resetValue();
        m_player.setup();
        m_player.transform.position = new Vector3(0, 0.17f, 0);
        Camera.main.transform.position = new Vector3(0, 3, -10);
        // The background camera sits 10 units left of the main camera, at the same height.
        m_background_camera.transform.position = new Vector3(-10, 3, -10);
        m_background_camera.SpawnCloudsOnCamera();
        setupSpawnHook();
        SetupFinished = true;
        ScoreReset = false;
        m_player_moved = false;
        m_new_high = false;
        
        // Runs after the scene is back in its start layout, once per Setup.
        if (m_rate.isRatePromptTime())
        {
            m_rate.showRatePopup();
        }
    }

    protected void setupSpawnHook()
    {
        m_spawn_hook = m_spawn_script.m_hook_pool.getObject();
        // Viewport y 1.2 puts the first hook above the top edge at depth 5; Update then eases it
        // down to y 0.9.
        m_spawn_hook.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, 5));
        m_spawn_hook.transform.rotation = Quaternion.identity;
        m_spawn_hook.SetActive(true);
    }

    public void IncrementCombo()
    {
        m_combo++;
        // Equality reports only on the increment that reaches 5, not on later ones.
        if (m_combo == 5 && Social.localUser.authenticated)
        {
            Social.ReportProgress("YOUR_COMBO_ACHIEVEMENT_ID", 100.0f, (bool success) => { });
        }
    }

    public int GetCombo()
    {
        return m_combo;
    }

	public void IncrementScore(int amount = 1)
	{
		// Combo multiplies each award: amount 1 at combo 3 adds 3.
		m_score += amount * m_combo;
		m_score_text.setValue(m_score);

        // Requiring m_highscore above 0 skips the celebration when no best score has been stored.
        if (!m_new_high && m_highscore > 0 && m_score > m_highscore)
        {
            m_new_high = true;
            m_score_text.m_is_flashing = true;
            // The bound is re-drawn on every test, yet the number of fireworks still falls between
            // 5 and 7.
            for(int i = 0; i < Random.Range(5, 8); ++i)
            {
                GameObject.Instantiate(m_firework, m_player.transform.position + 
                    new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0), Quaternion.identity);
            }
        }
	}

    public int GetScore()
    {
        return m_score;
    }

	void Update()
	{
        if (m_state != GameState.PLAYING && m_state != GameState.PLAYER_DIED)
        {
            if (!SetupFinished)
            {
                // Setup does not change m_score or m_combo, so the reports below carry the
                // finished round's values.
                Setup();
                if (Social.localUser.authenticated)
                {
                    Social.ReportScore(m_score, "YOUR_HIGH_SCORE_LEADERBOARD_ID", (bool success) => { });
                    Social.ReportScore(m_combo, "YOUR_SCORE_STREAK_LEADERBOARD_ID", (bool success) => { });
                    // Expert progress needs both thresholds met in the same round.
                    if (m_score > 7352 && m_combo > 27)
                    {
                        Social.ReportProgress("YOUR_EXPERT_ACHIEVEMENT_ID", 100.0f, (bool success) => { });
                    }
                }
            }
        }
        if (m_state == GameState.PLAYING)
        {
            

            //automatic controls
            if (!m_player_moved)
            {
                // Keeps x and eases y toward viewport height 0.9, with 0.5 s smoothing.
                Vector3 targetOrigin = new Vector3(m_spawn_hook.transform.position.x,
                                                    Mathf.SmoothDamp(m_spawn_hook.transform.position.y,
                                                                    Camera.main.ViewportToWorldPoint(new Vector3(0, 0.9f, 0)).y,
													                ref m_spawn_hook_velocity, 0.5f));
                m_spawn_hook.transform.position = targetOrigin;

                if (!m_spawn_hook.GetComponent<PointHookScript>().IsIdle)
                {
                    m_player_moved = true;
                }

                // The tutorial takes the hook's height and depth but keeps its own x.
                targetOrigin.x = m_tutorial.transform.position.x;
                m_tutorial.transform.position = targetOrigin;

                m_tutorial.startPlay();
            }
            else
            {
                m_tutorial.reversePlay();
            }

            //score reset

            if (!ScoreReset)
            {
                // Clearing SetupFinished arms the next Setup for when play ends.
                m_score = 0;
                m_combo = 1;
                SetupFinished = false;
                ScoreReset = true;
            }
        }
	}
}
