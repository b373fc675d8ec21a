/*
 * Self-contained firework. At start it picks a random lifetime and launch velocity, then flies
 * while its velocity blends toward m_vel_lifetime. It then switches to the exploding animation and
 * sound, and destroys itself once the same lifetime has passed again. m_life is the one clock for
 * both phases and is reset to 0 at the switch.
 */
using UnityEngine;

public class FireworkController : MonoBehaviour 
{
    public enum FireworkState { FLYING, EXPLODING }

    public float m_life;
    public Vector2 m_max_life = Vector2.zero;
    protected float m_selected_time;
    public FireworkState m_state;
    public Vector3 m_velocity = Vector3.up;
    public Vector3 m_start_velocity = Vector3.zero;
    public Vector2 m_vel_x_limit = Vector2.zero;
    public Vector2 m_vel_y_limit = Vector2.zero;
    public Vector3 m_vel_lifetime = Vector3.zero;
    public Animator m_animator;
    public AudioClip m_launch_clip;
    public AudioClip m_detonate_clip;

    void Start()
    {
        // m_max_life.x and .y are the lower and upper bounds in seconds; the chosen value times
        // both flight and explosion.
        m_selected_time = Random.Range(m_max_life.x, m_max_life.y);
        m_start_velocity.x = Random.Range(m_vel_x_limit.x, m_vel_x_limit.y);
        m_start_velocity.y = Random.Range(m_vel_y_limit.x, m_vel_y_limit.y);
        m_animator.SetBool("Exploded", false);
        // Integer Range excludes 4, so Color is 0 to 3.
        m_animator.SetInteger("Color", Random.Range(0, 4));
        GetComponent<AudioSource>().clip = m_launch_clip;
        GetComponent<AudioSource>().Play();
    }
    
    void Update()
    {
        m_life += Time.deltaTime;
        switch (m_state)
        {
            case FireworkState.FLYING:
                flyingUpdate();
                break;
            case FireworkState.EXPLODING:
                explodingUpdate();
                break;
        }
    }

    private void flyingUpdate()
    {
        if (m_life > m_selected_time)
        {
            m_state = FireworkState.EXPLODING;
            m_life = 0;
            m_animator.SetBool("Exploded", true);
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = m_detonate_clip;
            GetComponent<AudioSource>().Play();
        }
        // Slerp's factor is clamped at 1, so velocity reaches m_vel_lifetime at the end of flight;
        // with a 2 s lifetime and m_life at 1 s it is halfway. On the switching frame m_life is 0,
        // so that frame moves at m_start_velocity.
        m_velocity = Vector3.Slerp(m_start_velocity, m_vel_lifetime, m_life / m_selected_time);
        transform.position += m_velocity * Time.deltaTime;
    }

    private void explodingUpdate()
    {
        if (m_life >= m_selected_time)
        {
            Destroy(gameObject);
        }
    }
}
