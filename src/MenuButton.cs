/*
 * Base for the menu buttons. Start finds the GameManager on the main camera; bumpDown and bumpUp
 * shift the button 0.07 units down and back, so each press needs its matching release to restore
 * the position.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour 
{
    protected GameManager Manager;
	public Vector3 OffScreen;
	public Vector3 OnScreen;
	public float Speed = 3f;
    private static float m_bump_amount = 0.07f;
	private Vector3 OnDestination, OffDestination;

    protected void Start()
    {
        Manager = Camera.main.GetComponent<GameManager>();
    }

    protected void bumpDown()
    {
        transform.position -= new Vector3(0, m_bump_amount);
    }

    protected void bumpUp()
    {
        transform.position += new Vector3(0, m_bump_amount);
    }
}
