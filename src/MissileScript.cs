/*
 * Pooled homing missile aimed at one SpikeScript. setup launches it along its rotation, and Update
 * turns it toward the target by at most m_turning_clamp degrees per frame. Hitting the target
 * detonates the spike and switches to EXPLODING, where the object stays until its particles stop.
 * A missile whose target disappears, or that has flown for 10 seconds, deactivates itself.
 */
using UnityEngine;

public class MissileScript : PoolableObject
{
    protected const string EXPLODE = "Explode";

    public float m_travel_time = 1;

    public SpikeScript m_target;

    public float m_turn_angle = .05f;
    public float m_max_speed = 2;
    public float m_turning_clamp = .15f;

    public ParticleSystem m_particles;

    protected enum MissileState
    {
        FLYING,
        EXPLODING
    }
    protected MissileState m_state;

    protected float m_time;

    public Vector3 m_start_pos;

    protected Animator m_animator;

    protected override void Awake()
    {
        m_animator = GetComponent<Animator>();
        base.Awake();
    }

    public override void setup()
    {
        base.setup();
        m_state = MissileState.FLYING;
        m_animator.SetBool(EXPLODE, false);
        m_time = 0;
        m_start_pos = transform.position;
        m_particles.Play();
        GetComponent<Renderer>().enabled = true;

        // Velocity is Vector3.left rotated by the body's angle, so a rotation of 0 flies left.
        GetComponent<Rigidbody2D>().velocity = Quaternion.AngleAxis(GetComponent<Rigidbody2D>().rotation, Vector3.forward) * Vector3.left * m_max_speed;
    }

    protected override void Update()
    {
        if (m_state == MissileState.FLYING)
        {
            m_time += Time.deltaTime;

            if (m_target == null || !m_target.gameObject.activeSelf || !m_target.gameObject.activeInHierarchy || !m_target.GetComponent<Collider2D>().enabled)
            {
                GetComponent<Rigidbody2D>().velocity = Quaternion.AngleAxis(GetComponent<Rigidbody2D>().rotation, Vector3.forward) * Vector3.left * m_max_speed;
                gameObject.SetActive(false);
                return;
            }
            
            // Vector3.Angle is unsigned, 0 to 180 measured from left; a positive body angle turns
            // the left vector downward, so targets above get a negative angle.
            float target_angle = Vector3.Angle( Vector3.left, (m_target.transform.position - transform.position));
            if (m_target.transform.position.y - transform.position.y > 0)
            {
                target_angle *= -1;
            }

            // Limits the turn per frame: with a current angle of 0, a target of 90 and a clamp of
            // 0.15, this frame's angle is 0.15.
            target_angle = Mathf.MoveTowardsAngle(GetComponent<Rigidbody2D>().rotation, target_angle, m_turning_clamp);

            GetComponent<Rigidbody2D>().MoveRotation(target_angle);
            GetComponent<Rigidbody2D>().velocity = Quaternion.AngleAxis(GetComponent<Rigidbody2D>().rotation, Vector3.forward) * Vector3.left * m_max_speed;

            if (m_time >= 10)
            {
                // Releasing the spike lets a later launch target it again.
                m_target.m_tracked_by_missile = false;
                gameObject.SetActive(false);
            }
        }
        else if (!m_particles.isPlaying)
        {
            gameObject.SetActive(false);
        }
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == m_target.gameObject)
        {
            m_target.detonate();
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Renderer>().enabled = false;
            m_state = MissileState.EXPLODING;
            m_particles.Stop();
        }
    }
}
