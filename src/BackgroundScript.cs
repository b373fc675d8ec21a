/*
 * Drives the background camera. Its position follows the main camera's velocity divided by
 * MoveSpeed, and its clear colour steps through BackgroundColours as upward distance builds up. It
 * spawns scenery by colour index: pooled clouds below index 9, and instantiated stars plus one
 * moon above 9. Outside PLAYING and PLAYER_DIED, Update restores colour, distance and moon state
 * every frame. GameManager calls SpawnCloudsOnCamera during its setup to fill the first screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundScript : MonoBehaviour
{
	public Color[] BackgroundColours;
	public float TransitionDistance;
	public float TransitionSpeed;
    public int MaxBackgroundSpawns = 3;
	/// <summary>
	/// Distance built up toward the next colour step, from camera vertical velocity divided by
	/// 1.33; it resets to 0 at each step.
	/// </summary>
	private float Travelled;
	private bool Transition;
	private int CurrentColour;
	private float LerpedTime;
     
    public Sprite[] Clouds;
    public ObjectPool m_cloud_pool;
    /// <summary>
    /// Clouds from the most recent batch; SpawnClouds spawns a new batch only when none of these is
    /// still active.
    /// </summary>
    private List<GameObject> CloudSpawns = new List<GameObject>();

    public GameObject Stars;
    private GameObject StarSpawn;

    public GameObject Moon;
    private bool MoonSpawned;

	private Camera Main;
	private GameManager Manager;
	private CameraScript CS;
	/// <summary>
	/// Divisor on camera velocity: 2 until the first reset, 1.5 after every reset, and 15 once the
	/// colour index passes 9, so the background then moves less per frame.
	/// </summary>
	private float MoveSpeed = 2f;

	void Start()
	{
		Main = Camera.main;
		Manager = Main.GetComponent<GameManager>();
		CS = Main.GetComponent<CameraScript>();

		GetComponent<Camera>().backgroundColor = BackgroundColours[0];
	}

    public void SpawnCloudsOnCamera()
    {
        CloudSpawns.Clear();

        // Integer Random.Range excludes the upper bound, so this gives 1 to 4 clouds.
        int spawnCount = Random.Range(1, 5);

        for (int i = 0; i < spawnCount; ++i)
        {
            // Viewport y 0.4 to 0.9 puts these clouds inside the visible frame, 10 units in front
            // of the camera.
            Vector3 spawnPos = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(Random.Range(0f, 1f),
                                        Random.Range(0.4f, 0.9f), 10));

            CloudSpawns.Add(spawnCloud(spawnPos));
        }
    }
    
    void SpawnClouds()
    {
        foreach(GameObject go in CloudSpawns)
        {
            if(go != null && go.activeSelf)
            {
                return;
            }
        }

        CloudSpawns.Clear();

        int extraCloudSpawns = 0;

        switch (CurrentColour)
        {
            case 4:
            case 6:
                extraCloudSpawns = 5;
                break;
            case 5:
                extraCloudSpawns = 10;
                break;
        }

        GameObject spawned = null;

        // The upper bound is exclusive: with MaxBackgroundSpawns 3 and colour 5 the count is 0 to
        // 13, and with no extra it is 0 to 3. A count of 0 leaves the list empty, so the next
        // frame tries again.
        for(int i = 0, spawnCount = Random.Range(0, MaxBackgroundSpawns + 1 + extraCloudSpawns); i < spawnCount; ++i)
        {
            // Viewport y 1.2 to 2.5 is above the top edge, so these clouds come into view as the
            // camera climbs.
            Vector3 spawnPos = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(Random.Range(0f, 1f),
                                        Random.Range(1.2f, 2.5f), 10));

            spawned = spawnCloud(spawnPos);

            CloudSpawns.Add(spawned);
        }

        
    }

    GameObject spawnCloud(Vector3 Pos)
    {
        GameObject spawned = m_cloud_pool.getObject();
        // Clouds must be non-empty; the integer range lets every sprite in it be chosen.
        spawned.GetComponent<SpriteRenderer>().sprite = Clouds[Random.Range(0, Clouds.Length)];

        spawned.transform.position = Pos;
        spawned.SetActive(true);

        return spawned;
    }

    void SpawnStars()
    {
        //only spawn if there's no star spawned or if the spawned star goes below certain area

        if (StarSpawn != null)
        {
            // While the last stars are still above 30% of the viewport height, no new copy is
            // made. Once they drop lower, a new copy is instantiated and the old one stays where
            // it is.
            if (GetComponent<Camera>().WorldToViewportPoint(StarSpawn.transform.position).y > 0.3f)
            {
                return;
            }
        }

        StarSpawn = Instantiate(Stars, GetComponent<Camera>().ViewportToWorldPoint(new Vector3(
                            Random.Range(0.4f, 0.6f), Random.Range(1.8f, 1.9f), 10)), Quaternion.identity);
        
    }

	void Update()
	{
		if (CS.Moving)
		{
			transform.position += (CS.Vel/MoveSpeed) * Time.deltaTime;

			// The last colour is terminal, so distance stops building up once it is reached.
			if (!Transition && CurrentColour != BackgroundColours.Length - 1)
			{
				Travelled += (CS.Vel.y/1.33f) * Time.deltaTime;
				//when travelled more than transition distance, transition
				if (Travelled >= TransitionDistance)
				{
					Transition = true;
					CurrentColour++;
					Travelled = 0;
				}
			}

			if (Transition)
			{
				LerpedTime += Time.deltaTime;
				// Color.Lerp clamps its factor at 1, so after 1/TransitionSpeed seconds of
				// movement the colour lands exactly on the target and the check below ends the
				// transition. For example, TransitionSpeed 0.5 takes 2 seconds. LerpedTime
				// advances only while the camera moves.
				GetComponent<Camera>().backgroundColor = Color.Lerp(BackgroundColours[CurrentColour - 1],
																					BackgroundColours[CurrentColour],
																					TransitionSpeed * LerpedTime);
				if (GetComponent<Camera>().backgroundColor == BackgroundColours[CurrentColour])
				{
					Transition = false; LerpedTime = 0;
				}
			}
		}

		// Any menu or game-over state restores the starting look and returns before any scenery is
		// spawned.
		if (Manager.m_state != GameState.PLAYING && Manager.m_state != GameState.PLAYER_DIED)
		{
            CloudSpawns.Clear();
			GetComponent<Camera>().backgroundColor = BackgroundColours[0];
			CurrentColour = 0; LerpedTime = 0; Travelled = 0;
			Transition = MoonSpawned = false;
			MoveSpeed = 1.5f;
			return;
		}

		// At index exactly 9 neither branch runs, so nothing new is spawned.
		if (CurrentColour < 9)
		{
			SpawnClouds();
		}
		else if (CurrentColour > 9)
		{
			// Runs once per climb, because after the multiply MoveSpeed stays 15 until the next
			// reset.
			if (MoveSpeed == 1.5f)
			{
				MoveSpeed *= 10;
			}

			SpawnStars();

			//spawn moon

			if (CurrentColour == 12 && !MoonSpawned)
			{
				MoonSpawned = true;
                Instantiate(Moon, GetComponent<Camera>().ViewportToWorldPoint(new Vector3(
								Random.Range(0, 1f), 1.5f, 5)), Quaternion.identity);

			}
		}
	}
}
