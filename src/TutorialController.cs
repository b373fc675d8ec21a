using UnityEngine;

public class TutorialController : MonoBehaviour {
    public bool started_play = false;
    public bool reverse_play = false;

    /// <summary>
    /// Fades in from the start only if no fade is already running; calling it again while it plays
    /// just restores forward speed.
    /// </summary>
    public void startPlay()
    {
        reverse_play = false;
        GetComponent<Animation>()["Tutorial Fade"].speed = 1;
        if(!GetComponent<Animation>().isPlaying && !started_play) // if animation is not playing and not started play -> play
        {
            GetComponent<Animation>()["Tutorial Fade"].time = 0;
            GetComponent<Animation>().Play("Tutorial Fade");
        }
        started_play = true;
    }

    public void reversePlay()
    {
        started_play = false;
        // Plays backwards at triple speed, starting from the end when idle, so fading out takes a
        // third of the fade-in time.
        GetComponent<Animation>()["Tutorial Fade"].speed = -3; // negative speed fades back into old scene
        if(!GetComponent<Animation>().isPlaying && !reverse_play) // if animation is not playing and not reverse play -> play
        {

            GetComponent<Animation>()["Tutorial Fade"].time =  GetComponent<Animation>()["Tutorial Fade"].length;
            GetComponent<Animation>().Play("Tutorial Fade");
        }
        reverse_play = true;
    }
}
