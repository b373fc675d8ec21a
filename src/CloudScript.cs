/*
 * Pooled cloud that drifts sideways at a random speed and reverses at the background camera's left
 * and right edges. It deactivates itself, returning to the pool, once it has been visible and then
 * drops below the bottom of that view.
 */
using UnityEngine;

public class CloudScript : PoolableObject
{
    public static float m_max_vel = 0.2f;
    public Vector3 m_velocity = Vector3.zero;
    private GameObject BGCamera;
	private bool Seen;

    protected override void Awake()
    {
        base.Awake();
        BGCamera = GameObject.Find("Background Camera");
    }

    public override void setup()
    {
        base.setup();
        float scale = Random.Range(0.4f, 0.6f);
        // A negative x scale mirrors the sprite, so each cloud has a coin-flip facing and a size
        // of 0.4 to 0.6.
        if (Random.Range(0f,1f) >= 0.5f)
        {
            transform.localScale = new Vector3(scale, scale, 1);
        }
        else
        {
            transform.localScale = new Vector3(-scale, scale, 1);
        }
        m_velocity.x = Random.Range(-1.0f * m_max_vel, m_max_vel);
    }

	void Update()
	{
		if (!Seen && GetComponent<Renderer>().isVisible)
		{
			Seen = true;
		}

        transform.position += Time.deltaTime * m_velocity;

		Vector3 pos = BGCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);

        //Deactivate when cloud is out of screen, using background cam, with pooling

        if (Seen && pos.y < -0.1f)
        {
            gameObject.SetActive(false);
        }
        else if(pos.x < 0 || pos.x > 1)
        {
            m_velocity *= -1;
        }
	}
}
