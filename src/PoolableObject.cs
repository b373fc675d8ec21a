/*
 * Base for pooled objects: each deactivates itself in Update once none of its child renderers are
 * visible, and subclasses hook into setup on every enable and remove on every disable.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour {

	protected Renderer[] m_renderers;
	protected bool m_awaking = true;

	protected virtual void Awake(){
		m_renderers = gameObject.GetComponentsInChildren<Renderer> ();
	}

	void    OnEnable(){
		setup();
		m_awaking = false;
	}

	public virtual void setup(){
	}

	protected virtual void Update(){
		if (!isVisible()) {
			gameObject.SetActive (false);
		}
	}

	public bool     isVisible(){
		foreach (Renderer render in m_renderers) {
			if(render.isVisible){
				return true;
			}
		}
		return false;
	}

	public virtual void remove(){
	}

	protected virtual void OnDisable(){
		remove ();
	}
}
