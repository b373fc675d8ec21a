/*
 * Hides the logo 1.25 seconds after the game first leaves the main menu; Disabled makes sure the
 * coroutine starts only once, and it is never reset.
 */
using UnityEngine;
using System.Collections;

public class LogoScript : MonoBehaviour
{
    bool Disabled = false;

    IEnumerator DisableLogo()
    {
        yield return new WaitForSeconds(1.25f);
        GetComponent<Renderer>().enabled = false;
        gameObject.SetActive(false);
    }
	
    // Update is called once per frame
    protected void Update ()
    {
        if(GameManager.Instance.m_state != GameState.MAIN_MENU && !Disabled)
        {
            Disabled = true;
            StartCoroutine("DisableLogo");
        }
    }
}
