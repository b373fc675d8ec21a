/*
 * Boot scene controller. Awake sets the encryption token, the frame rate, single-touch input, a
 * loading indicator and randomly placed clouds. Start runs the platform social sign-in, and its
 * callback initializes the Facebook and AppsFlyer SDKs and begins loading m_next_level in the
 * background. The new scene is held back until tryLevelSwitch sees that loading has started and
 * both flags are set.
 */
using UnityEngine;

public class LoadSceneManager : MonoBehaviour
{
    public const string GAME_ID = "Grappling Garry";
    private const string ENCRYPTION_TOKEN = "ENCRYPTION_TOKEN_PLACEHOLDER";

    [SerializeField]
    private int m_target_frame_rate = 60;

    private bool m_promo_finished = false;
    private bool m_init_finished = false;
    private AsyncOperation m_level_loading = null;

    [SerializeField]
    private string m_next_level;

    public SpriteRenderer[] m_load_images;
    protected int m_load_count; 

    public Transform m_cloud_parent;
    public Sprite[] m_clouds;

    private void Awake()
    {
        NordeVex.Encryption.Encryption.SetToken(ENCRYPTION_TOKEN);

        // A zero or negative value leaves the platform's default frame rate in place.
        if (m_target_frame_rate > 0)
        {
            Application.targetFrameRate = m_target_frame_rate;
        }

        // Advances the loading indicator every quarter second, starting at once.
        InvokeRepeating("updateLoading", 0, .25f);
        Input.multiTouchEnabled = false;

        // The bounds are taken as plus or minus the world position of the viewport's top-right
        // corner.
        Vector2 screen_bounds = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector2 xBounds = new Vector2(-screen_bounds.x, screen_bounds.x);
        Vector2 yBounds = new Vector2(-screen_bounds.y, screen_bounds.y);
        SpriteRenderer renderer;
        Transform child;
        // Enables a random-length run of the first cloud children, each with a random sprite and a
        // random position inside those bounds.
        for (int i = 0; i < Random.Range(0, m_cloud_parent.childCount); i++)
        {
            child = m_cloud_parent.GetChild(i);
            renderer = child.GetComponent<Renderer>() as SpriteRenderer;
            renderer.sprite = m_clouds[Random.Range(0, m_clouds.Length)];
            child.transform.position = new Vector2(Random.Range(xBounds.x, xBounds.y), Random.Range(yBounds.x, yBounds.y));
            child.gameObject.SetActive(true);
        }
    }

    protected void updateLoading()
    {
        for (int i = 0; i < m_load_images.Length; i++)
        {
            // Lights images 0 through count mod length, which gives a growing bar that wraps; with
            // 4 images and count 5, images 0 and 1 are on.
            if (i <= m_load_count % m_load_images.Length)
            {
                m_load_images[i].enabled = true;
            }
            else
            {
                m_load_images[i].enabled = false;
            }
        }

        m_load_count++;
    }

    private void Start()
    {
        promoFinished();
    }

    private void promoFinished()
    {
        m_promo_finished = true;
        // The callback proceeds on both success and failure, so a failed sign-in does not stop the
        // load.
        Social.Active.Authenticate(Social.localUser, (bool success) => {
            onStoreInitComplete();
        });
    }

    private void onStoreInitComplete()
    {
        m_init_finished = true;
        Facebook.Unity.FB.Init();
        initializeAppsFlyer();
        m_level_loading = Application.LoadLevelAsync(m_next_level);
        // Loading continues, but the scene does not activate until allowSceneActivation is set.
        m_level_loading.allowSceneActivation = false;
        tryLevelSwitch();
    }

    private void initializeAppsFlyer()
    {
        AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY_PLACEHOLDER");
        AppsFlyer.setAppID("APP_ID_PLACEHOLDER");
        AppsFlyer.init("APPSFLYER_DEV_KEY_PLACEHOLDER", "AppsFlyerTrackerCallbacks");
    }

    private void tryLevelSwitch()
    {
        Debug.Log("Trying to switch levels");
        if (m_level_loading != null && !m_level_loading.allowSceneActivation && m_promo_finished && m_init_finished)
        {
            m_level_loading.allowSceneActivation = true;
        }
    }

    private bool adsRemoved()
    {
        return false;
    }
}
