/*
 * Two-state sound toggle. Awake reads the saved volume and shows the matching sprite. Each release
 * outside play flips AudioListener.volume between 1 and 0 and saves it under SOUND_KEY. Press and
 * release act only outside play, which keeps bumpDown and bumpUp paired.
 */
using UnityEngine;

public class SoundButton : MenuButton
{
	public Sprite OnSpriteUp, OnSpriteDown;
	public Sprite OffSpriteUp, OffSpriteDown;
	private SpriteRenderer Renderer;
    
	void Awake()
	{
		Renderer = GetComponent<Renderer>() as SpriteRenderer;
		float volume = PlayerPrefs.GetFloat(GameManager.SOUND_KEY, 1);
        // A missing key also means sound on; any saved value other than 1 counts as off.
        if (volume == 1 || !PlayerPrefs.HasKey(GameManager.SOUND_KEY))
		{
			Renderer.sprite = OnSpriteUp;
			AudioListener.volume = 1;
		}
		else
		{
			Renderer.sprite = OffSpriteUp;
			AudioListener.volume = 0;
		}
	}

	void OnMouseDown()
	{
        if (Manager.m_state != GameState.PLAYING)
        {
            // The pressed sprite shows the current state, and the release then switches to the
            // other one.
            if (AudioListener.volume == 1)
            {
                Renderer.sprite = OnSpriteDown;
            }
            else
            {
                Renderer.sprite = OffSpriteDown;
            }
            bumpDown();
        }
	}

	void OnMouseUp()
	{
        if (Manager.m_state != GameState.PLAYING)
        {
            if (AudioListener.volume == 1)
            {
                // The choice is saved under SOUND_KEY, which GameManager reads on startup.
                AudioListener.volume = 0;
                PlayerPrefs.SetFloat(GameManager.SOUND_KEY, 0);
                Renderer.sprite = OffSpriteUp;
            }
            else
            {
                AudioListener.volume = 1;
                PlayerPrefs.SetFloat(GameManager.SOUND_KEY, 1);
                Renderer.sprite = OnSpriteUp;
            }
            bumpUp();
        }
        
	}
}
