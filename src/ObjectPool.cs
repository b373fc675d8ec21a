/*
 * Pre-instantiates copies of a template object and hands out inactive ones in rotation, optionally
 * growing when all are active. The template is deactivated in Awake so copies start inactive, and
 * reactivated in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {
	public int       m_pool_amount = 20;
	public GameObject   m_object;
	public Transform    m_object_parent;
	public bool         m_grows = true;

	private List<GameObject>     m_pool;
	private int             m_pool_pos;
	
	void Awake(){
		m_pool = new List<GameObject> (m_pool_amount);
		m_object.SetActive (false);
		for (int i = 0; i < m_pool_amount; i++) {

			spawnObject();
		}


	}

	public GameObject   getObject(){
		for (int i = 0; i < m_pool.Count; i++) {
			// The search starts at the last returned slot and wraps around. Example: with 20 items
			// at position 18, it checks 18, 19, then 0. A returned object stays inactive until the
			// caller activates it.
			if (!m_pool [(m_pool_pos+i)%m_pool.Count].activeInHierarchy) {
				m_pool_pos = (m_pool_pos+i)%m_pool.Count;
				return m_pool [m_pool_pos];
			}
		}

		if (m_grows) {
			return spawnObject ();
		}

		return null;
	}

	private GameObject spawnObject(){
		GameObject spawned = Instantiate (m_object);
		m_pool.Add (spawned);
		if (m_object_parent != null) {
			spawned.transform.parent = m_object_parent.transform;
		}
		return spawned;
	}

	protected void  OnDestroy(){
		m_object.SetActive (true);
	}
}
