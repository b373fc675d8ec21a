/*
 * Release starts a round by setting the state to PLAYING. The event is logged first, only when the
 * state was not already PLAYING and FB.IsInitialized is true.
 */
using UnityEngine;

public class PlayButton : MenuButton
{
	public Sprite Up, Down;

	void OnMouseDown()
	{
		GetComponent<SpriteRenderer>().sprite = Down;
		bumpDown();
	}

	void OnMouseUp()
    {
        if (Manager.m_state != GameState.PLAYING &&
            Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.LogAppEvent("RoundStarted");
        }
        Manager.m_state = GameState.PLAYING;
		GetComponent<SpriteRenderer>().sprite = Up;
		bumpUp();
	}
}
