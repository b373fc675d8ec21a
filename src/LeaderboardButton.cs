/*
 * Swaps the sprite and bumps the button down on press, then back up on release. Outside play,
 * release opens the leaderboard screen, asking the local user to sign in first when needed.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardButton : MenuButton
{
	public Sprite Up, Down;

	void OnMouseDown()
	{
		GetComponent<SpriteRenderer>().sprite = Down;
		bumpDown();
	}

	void OnMouseUp()
	{
		GetComponent<SpriteRenderer>().sprite = Up;
        if(Manager.m_state != GameState.PLAYING)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }
		bumpUp();
	}

	/// <summary>
	/// The leaderboard opens only after a successful sign-in.
	/// </summary>
	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Social.ShowLeaderboardUI();
		}
	}
}
