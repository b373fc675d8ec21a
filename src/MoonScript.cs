/*
 * Destroys the moon once it has been visible at least once and has then dropped more than 0.8 of a
 * viewport height below the background camera's bottom edge.
 */
using UnityEngine;

public class MoonScript : MonoBehaviour
{
    private bool Achievement;
    private GameObject BGCamera;
    private bool Seen;
    
	// Use this for initialization
	private void Start ()
    {
        BGCamera = GameObject.Find("Background Camera");
    }
	
	// Update is called once per frame
	private void Update ()
    {
        if (!Seen && GetComponent<Renderer>().isVisible)
        {
            Seen = true;
        }
        if (Seen)
        {
            if (BGCamera.GetComponent<Camera>().WorldToViewportPoint(this.gameObject.transform.position).y < -0.8f)
                Destroy(gameObject);
        }
    }
}
