using UnityEngine;

public class CameraScript : MonoBehaviour
{
	private GameManager Manager;
	public Vector3 Vel;

	private PlayerController Player;
	public bool Moving;
	public float SmoothTime = 5f;

	void Start()
	{
		Manager = GetComponent<GameManager>();
		Player = Manager.m_player;
	}

	void Update()
	{
		//check first if player is above 30% of viewport
		//and if the game state is playing

		if (Camera.main.WorldToViewportPoint(Player.transform.position).y > 0.3f &&
			Manager.m_state == GameState.PLAYING)
		{
			Moving = true;

			// The target stays 3 units above the player at x 0 and z -10, matching the reset
			// position in Setup.
			Vector3 target = new Vector3(0, Player.transform.position.y + 3, -10);

			transform.position = Vector3.SmoothDamp(transform.position, target,
				ref Vel, SmoothTime);
		}
		else
		{
			// Moving tells the background whether to scroll and advance its colours.
			Moving = false;
		}
	}
}
