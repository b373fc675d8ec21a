using UnityEngine;

/// <summary>
/// Background star that destroys itself once it has been seen and has fallen well below the
/// background camera's view.
/// </summary>
public class StarScript : MonoBehaviour {
    
	GameObject BGCamera;
    bool Seen = false;

	// Use this for initialization
	void Start () {
		BGCamera = GameObject.Find ("Background Camera");
	}
	
	// Update is called once per frame
	void Update () {
        if(!Seen && transform.GetChild(0).GetComponent<Renderer>().isVisible) { // if not seen and visible
            Seen = true; // is seen
        }
        if(Seen) { // if seen
            // It must be seen first, so stars spawned below the view are not destroyed before they
            // appear.
            if(BGCamera.GetComponent<Camera>().WorldToViewportPoint(this.transform.position).y < -0.8f && this.gameObject != null) // if is out of camera view, basically a delete on slight views
            {
                Destroy(this.gameObject); // remove
            }
        }
	}
}
