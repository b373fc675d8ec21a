/*
 * Pulling hook: when the player touches it while it is their destination, a SpringJoint2D ties the
 * player's body to the hook and the hook rises. While rising it awards points and detonates
 * touched spikes until m_pulling_time runs out, then it deactivates. Any other touch just knocks
 * it down, and while no body is connected the base Update handles bobbing, falling and the
 * off-screen check.
 */
using UnityEngine;

public class PullingHookScript : HookScript
{
    protected const string THRUST = "Thrust";

    public float m_pulling_time;
    protected float m_time;

    protected bool m_collided;
    /// <summary>
    /// x is the starting rise speed and y the final one, not axes.
    /// </summary>
    public Vector2 m_pulling_speed = Vector2.zero;
    public float m_x_damp = .9f;

    protected SpringJoint2D m_spring_joint;
    protected float m_last_value;
    protected enum HookState
    {
        IDLE,
        ACTIVE,
        THRUSTING,
        DEACTIVE
    }
    protected HookState m_state;

    public AudioClip m_jet_sound;
    public AudioClip m_point_sound;

    protected void Awake()
    {
        base.Awake();

        m_spring_joint = GetComponent<SpringJoint2D>();
    }

    public override void setup()
    {
        m_animator.SetBool(THRUST, false);
        m_collided = false;
        m_time = 0;
        m_last_value = 0;
        m_spring_joint.enabled = false;
        m_spring_joint.connectedBody = null;
        m_state = HookState.IDLE;
        base.setup();
    }

    public override void hookAttached()
    {
        if (m_state == HookState.IDLE)
        {
            base.hookAttached();
            m_state = HookState.THRUSTING;
        }
    }

    public override void hookDetached()
    {
        if (m_spring_joint.connectedBody != null)
        {
            m_spring_joint.connectedBody.mass = 10;
        }
        m_spring_joint.connectedBody = null;
        m_spring_joint.enabled = false;
        if (m_collided)
        {
            deactivate();
        }
    }

    protected override void Update()
    {
        if (m_spring_joint.enabled && m_spring_joint.connectedBody != null)
        {
            m_time += Time.deltaTime;
            // Mathf.Lerp clamps its fraction, so once m_time passes m_pulling_time the speed stays
            // at m_pulling_speed.y.
            GetComponent<Rigidbody2D>().velocity = Vector2.up * Mathf.Lerp(m_pulling_speed.x, m_pulling_speed.y, m_time / m_pulling_time);
            // Scales only the player's horizontal speed each frame; with 0.9 it falls to about 35%
            // after 10 frames.
            m_spring_joint.connectedBody.GetComponent<Rigidbody2D>().velocity = new Vector2(m_spring_joint.connectedBody.GetComponent<Rigidbody2D>().velocity.x * m_x_damp, m_spring_joint.connectedBody.GetComponent<Rigidbody2D>().velocity.y);
            // m_last_value counts the points given: one per quarter second from time 0, and at
            // most one per frame. With m_pulling_time 2 and short frames that comes to nine
            // points.
            if (m_time >= m_last_value * .25f)
            {
                GameManager.Instance.IncrementScore(1);
                AudioSource.PlayClipAtPoint(m_point_sound, transform.position);
                m_last_value++;
            }
            if (m_time >= m_pulling_time)
            {
                deactivate();
            }
        }
        else
        {
            base.Update();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        // Spikes are detonated only while a player is connected.
        if (other.tag == "Spikes" && m_spring_joint.connectedBody != null)
        {
            other.GetComponent<SpikeScript>().detonate();
        }
    }

    protected override void onPlayerCollide(PlayerController player)
    {
        if (!m_collided && player.isDestination(this))
        {
            GetComponent<AudioSource>().clip = m_jet_sound;
            GetComponent<AudioSource>().Play();
            m_collided = true;
            GetComponent<Rigidbody2D>().velocity = Vector2.up * m_pulling_speed.x;
            m_spring_joint.connectedBody = player.GetComponent<Rigidbody2D>();
            // The heavy mass makes the player follow the joint; hookDetached and remove set it
            // back to 10.
            player.GetComponent<Rigidbody2D>().mass = 10000;
            m_spring_joint.enabled = true;
            player.m_physicsBody.isKinematic = false;
            m_animator.SetBool(THRUST, true);
        }
        else
        {
            deactivate();
        }
    }

    protected override void deactivate()
    {
        base.deactivate();
        GetComponent<AudioSource>().Stop();
        // m_collided is cleared before the player is detached, so any hookDetached call that
        // follows does not run deactivate again.
        m_collided = false;
        if (m_spring_joint.connectedBody != null)
        {
            m_spring_joint.connectedBody.GetComponent<PlayerController>().detachHook();
        }
        m_spring_joint.connectedBody = null;
        m_spring_joint.enabled = false;
        // Caps the leftover rise at half the final speed; with m_pulling_speed.y 6 the hook keeps
        // at most 3 units per second.
        GetComponent<Rigidbody2D>().velocity = Vector2.ClampMagnitude( GetComponent<Rigidbody2D>().velocity, m_pulling_speed.y/2 );
        m_state = HookState.DEACTIVE;
    }

    public override void remove()
    {
        base.remove();
        if (m_spring_joint.connectedBody != null)
        {
            m_spring_joint.connectedBody.mass = 10;
        }
        m_spring_joint.connectedBody = null;
        m_spring_joint.enabled = false;
    }
}
