/*
 * Base behaviour for a pooled grapple hook. setup registers the hook in InputScript's LiveHooks
 * list and resets it to a kinematic, bobbing state. If the player touches it during play while it
 * is still kinematic, deactivate makes the body non-kinematic, so it falls with a random spin and
 * plays its particles and sound. Subclasses change this outcome by overriding hookAttached,
 * hookDetached, onPlayerCollide, deactivate and canBeAttachedTo.
 */
using UnityEngine;
using Assets.Scripts;

public class HookScript : PoolableObject
{
    protected const string IDLE_ANIMATION = "Hook Animator";
    protected const string ACTIVE_ANIMATION = "Active Animator";
    protected const string DEACTIVE_ANIMATION = "Deactivate Animator";
    protected const string USED_ANIMATION = "Used Animator";

    public HookType m_hook_type;
    public float m_dir = -1;
    public float m_speed = .025f;
    public float m_max_offset = .1f;

    protected bool m_seen = false;
    protected float m_delete_time;

    protected InputScript m_input_script;
    public GameObject Hook;
    protected Animator m_animator;
    protected ParticleSystem m_particle_system;
    protected float m_fall_rotation;
    public float m_offset = 0;
    protected SoftBody2D m_physicsBody;

    protected override void Awake()
    {
        base.Awake();
        // Requires an InputScript on the main camera; setup and remove use it to register and
        // unregister this hook.
        m_input_script = Camera.main.GetComponent<InputScript>();
        m_animator = GetComponent<Animator>();
        m_particle_system = GetComponentInChildren<ParticleSystem>();
        m_physicsBody = GetComponent<SoftBody2D>();
    }

    /// <summary>
    /// Runs each time the pooled hook is reused: it zeroes rotation and velocity and makes the body
    /// kinematic again, so the hook bobs and can be grappled.
    /// </summary>
    public override void setup()
    {
        m_input_script.LiveHooks.Add(this);
        m_physicsBody.isKinematic = true;
        m_physicsBody.rotation = 0;
        m_physicsBody.velocity = Vector3.zero;

        // Only the bob counter is randomized, not the position, so hooks start at different points
        // of their swing; Random.Range(0, 2) yields 0 or 1, which flips the direction half the
        // time.
        m_offset = Random.Range(-m_max_offset, m_max_offset);
        if (Random.Range(0, 2) == 0)
        {
            m_dir *= -1;
        }

        playAnimation(IDLE_ANIMATION);

        m_seen = false;
        m_delete_time = 0;

        m_particle_system.Stop();
    }

    public virtual void hookAttached()
    {
        playAnimation(ACTIVE_ANIMATION);
    }

    public virtual void hookDetached()
    {
        playAnimation(IDLE_ANIMATION);
    }

    protected virtual void Update()
    {
        if (GameManager.Instance.m_state != GameState.PLAYING)
        {
            return;
        }

        // A viewport y below -0.25 means a quarter of the screen height under the bottom edge;
        // waiting for IsAlive lets a deactivation burst finish before the object is hidden.
        Vector3 screen_point = Camera.main.WorldToViewportPoint(transform.position);
        if (screen_point.y < -.25f && !m_particle_system.IsAlive())
        {
            gameObject.SetActive(false);
            return;
        }

        // isKinematic doubles as the alive flag: deactivate clears it, which switches the hook
        // from bobbing to spinning.
        if (m_physicsBody.isKinematic)
        {
            movementBobbing();
        }
        else
        {
            fallSpin();
        }
    }

    public virtual Transform getDestinationPoint()
    {
        return Hook.transform;
    }

    protected void playAnimation(string animation)
    {
        if(m_animator != null)
        {
            m_animator.Play(animation);
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D Other)
    {
        // The kinematic check stops a hook that is already falling from reacting to the player
        // again.
        if (Other.tag.Equals("Player") && m_physicsBody.isKinematic && GameManager.Instance.m_state == GameState.PLAYING)
        {
            onPlayerCollide(Other.GetComponent<PlayerController>());
        }
    }

    protected virtual void onPlayerCollide(PlayerController player)
    {
        deactivate();
        detachIfDestination(player);
    }

    /// <summary>
    /// The offset counts the real travel, so the hook turns around at m_max_offset.
    /// </summary>
    protected void movementBobbing()
    {
        // With m_speed 0.025 and m_max_offset 0.1, a hook starting at offset 0 reaches 0.1 after 4
        // seconds and reverses; one starting at -0.05 while moving down reverses after 2 seconds.
        transform.position += new Vector3(0, m_dir * m_speed * Time.deltaTime);
        m_offset += m_dir * m_speed * Time.deltaTime;
        if (Mathf.Abs(m_offset) >= m_max_offset)
        {
            m_dir *= -1;
        }
    }

    protected void fallSpin()
    {
        m_physicsBody.rotation += m_fall_rotation * Time.deltaTime;
    }

    protected virtual void deactivate()
    {
        playAnimation(DEACTIVE_ANIMATION);
        m_particle_system.Play();
        GetComponent<AudioSource>().Play();
        // Spin rate in degrees per second, which fallSpin applies while the hook falls.
        m_fall_rotation = Random.Range(-80f, 80f);
        m_physicsBody.isKinematic = false;
    }

    public override void remove()
    {
        base.remove();
        m_input_script.LiveHooks.Remove(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected void detachIfDestination(PlayerController pc)
    {
        if (pc.isDestination(this))
        {
            pc.detachHook();
        }
    }

    public virtual bool canBeAttachedTo()
    {
        // Only hooks still kinematic, that is not yet knocked down, are offered to InputScript's
        // touch search.
        return m_physicsBody.isKinematic;
    }
}
