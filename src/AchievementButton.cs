/*
 * Swaps the button sprite on press and release. On release outside play it opens the platform
 * achievements screen, asking the local user to sign in first when not yet authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementButton : MenuButton
{
	public Sprite Up, Down;

	void OnMouseDown()
	{
		GetComponent<SpriteRenderer>().sprite = Down;
	}

	void OnMouseUp()
	{
        if (Manager.m_state != GameState.PLAYING)
        {
            GetComponent<SpriteRenderer>().sprite = Up;

            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }
	}
	/// <summary>
	/// Sign-in callback: the achievements screen opens only when sign-in succeeds; a failed sign-in
	/// shows nothing.
	/// </summary>
	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Social.ShowAchievementsUI();
		}
	}
}
