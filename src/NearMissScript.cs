/*
 * Detects a near miss when the player leaves this trigger during play. It sets the parent
 * animator's NM flag, plays a sound, raises the combo and shows a pooled text for 0.75 seconds.
 * setup rearms it for reuse, and disable hides a text that is still showing.
 */
using UnityEngine;
using System.Collections;

public class NearMissScript : MonoBehaviour
{
    private GameManager Manager;
    public GameObject NearMissText;
    private bool TextExists;
    private float Vel;
    public float TextRotation = 45;
    public bool m_near_missed;
    private Animator Anim;

	// Use this for initialization
	private void Start ()
    {
        Manager = Camera.main.GetComponent<GameManager>();

        Anim = GetComponentInParent<Animator>();
    }

    public void setup()
    {
        TextExists = false;
        m_near_missed = false;
    }

    private void OnTriggerExit2D(Collider2D Other)
    {
        // Allows one near miss per setup; the NM flag on the parent animator guards the same case
        // from the animation side.
        if (m_near_missed)
        {
            return;
        }

        if (Other.tag.Equals("Player"))
        {
			if(Manager.m_state == GameState.PLAYING && !Anim.GetBool("NM"))
			{
	            Anim.SetBool("NM", true);
	            GetComponent<AudioSource>().Play();
	            Manager.IncrementCombo();

	            NearMissText = Manager.m_nearmiss_pool.getObject();
	            NearMissText.transform.position = new Vector3(transform.position.x, transform.position.y + .33f, transform.position.z);
	            NearMissText.GetComponent<Renderer>().sortingLayerName = "GUI";
	            // The text sits 0.33 units above, tilted randomly within plus or minus
	            // TextRotation degrees.
	            NearMissText.transform.eulerAngles = new Vector3(0, 0, Random.Range(-TextRotation, TextRotation));
	            NearMissText.SetActive(true);
	            TextExists = true;
	            StartCoroutine("nearMiss");
	            m_near_missed = true;
			}
        }
    }
	
    private IEnumerator nearMiss()
    {
        yield return new WaitForSeconds(.75f);
        // TextExists is false if disable already hid the text, so the coroutine skips it.
        if (TextExists)
        {
            TextExists = false;
            NearMissText.SetActive(false);
        }
    }

    public void disable()
    {
        if(TextExists)
        {
            TextExists = false;

            if (NearMissText != null)
            {
                NearMissText.SetActive(false);
            }
        }
    }
}
