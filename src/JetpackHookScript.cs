/*
 * Jetpack pickup hook: touching it gives the player a jetpack for m_jetpack_time and knocks the
 * hook down, while grapple attach and detach leave its animation unchanged.
 */
using UnityEngine;

public class JetpackHookScript : HookScript
{
    protected const string USED = "Used";

    public float m_jetpack_time;

    public override void setup()
    {
        m_animator.SetBool(USED, false);
        base.setup();
    }

    public override void hookAttached()
    {
    }

    public override void hookDetached()
    {
    }

    protected override void onPlayerCollide(PlayerController player)
    {
        player.pickupJetpack(m_jetpack_time);
        m_animator.SetBool(USED, true);

        base.onPlayerCollide(player);
    }


    /// <summary>
    /// Same as the base deactivate minus the deactivate animation, so the animator's Used state
    /// stays visible while the hook falls.
    /// </summary>
    protected override void deactivate()
    {
        m_particle_system.Play();
        GetComponent<AudioSource>().Play();
        m_fall_rotation = Random.Range(-80f, 80f);
        m_physicsBody.isKinematic = false;
    }
}
