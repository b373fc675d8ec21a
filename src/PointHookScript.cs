/*
 * Point hook driven by its own state field: the idle and active states bob, the deactivating and
 * used states spin while falling, and touching the player adds one to the score before the base
 * knocks the hook down.
 */
using UnityEngine;

public class PointHookScript : HookScript
{
    protected enum HookState
    {
        IDLE,
        ACTIVE,
        DEACTIVATING,
        USED
    }
    protected HookState m_state;

    /// <summary>
    /// True while the hook is neither attached nor knocked down.
    /// </summary>
    public bool IsIdle
    {
        get
        {
            return (m_state == HookState.IDLE);
        }
    }
    
    public override void setup()
    {
        m_state = HookState.IDLE;
        base.setup();
    }

    public override void hookAttached()
    {
        m_state = HookState.ACTIVE;
        base.hookAttached();
    }

    public override void hookDetached()
    {
        // Only an active hook returns to idle on detach, so a falling hook does not replay the
        // idle animation.
        if (m_state == HookState.ACTIVE)
        {
            m_state = HookState.IDLE;
            base.hookDetached();
        }
    }

    protected override void Update()
    {
        if (GameManager.Instance.m_state != GameState.PLAYING)
        {
            return;
        }

        switch (m_state)
        {
            case HookState.IDLE:
                idleUpdate();
                break;

            case HookState.ACTIVE:
                activeUpdate();
                break;

            case HookState.DEACTIVATING:
                deactiveUpdate();
                break;

            case HookState.USED:
                usedUpdate();
                break;
        }

        // The off-screen check runs after the state update, unlike the base, which checks first.
        Vector3 screen_point = Camera.main.WorldToViewportPoint(transform.position);
        if (screen_point.y < -.25f && !m_particle_system.IsAlive())
        {
            gameObject.SetActive(false);
            return;
        }
    }

    protected void idleUpdate()
    {
        movementBobbing();
    }

    protected void activeUpdate()
    {
        movementBobbing();
    }

    protected void deactiveUpdate()
    {
        fallSpin();
    }

    protected void usedUpdate()
    {
        fallSpin();
    }

    public virtual Transform getDestinationPoint()
    {
        return Hook.transform;
    }

    protected override void onPlayerCollide(PlayerController player)
    {
        GameManager.Instance.IncrementScore(1);
        base.onPlayerCollide(player);
    }

    protected override void deactivate()
    {
        // The state is set before base.deactivate, so the next Update already uses fallSpin.
        m_state = HookState.DEACTIVATING;
        base.deactivate();
    }

    protected void used()
    {
        m_state = HookState.USED;
    }
}
