/*
 * Missile hook: the player's touch marks it used and readies its animator instead of knocking it
 * down. launchMissiles fires one pooled missile at each active spike not already tracked, then
 * delays bombs and drops the hook. m_used, rather than the kinematic state, decides whether the
 * hook can be grappled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileHookScript : HookScript
{
    protected const string READY = "Ready";

    protected enum HookState
    {
        IDLE,
        OPENING,
        LAUNCHING,
        DEACTIVATING,
        USED
    }
    protected HookState m_state;

    public Transform[] m_deploy_points;

    protected bool m_used;

    public override void setup()
    {
        m_state = HookState.IDLE;
        m_animator.SetBool(READY, false);
        m_used = false;
        base.setup();
    }

    public override void hookAttached()
    { 
        // Only the first attach from IDLE moves to OPENING and plays the active animation; later
        // attaches do nothing.
        if(m_state == HookState.IDLE)
        {
            m_state = HookState.OPENING;
            base.hookAttached();
        }
    }

    public override void hookDetached()
    { 
    }

    protected override void deactivate()
    {
        m_state = HookState.DEACTIVATING;
        m_particle_system.Play();
        GetComponent<AudioSource>().Play();
        m_fall_rotation = Random.Range(-80f, 80f);
        m_physicsBody.isKinematic = false;
    }

    /// <summary>
    /// Unlike the base, this does not deactivate the hook; it stays up and only releases the player
    /// if it was the player's destination.
    /// </summary>
    protected override void onPlayerCollide(PlayerController player)
    {
        m_animator.SetBool(READY, true);
        if (m_state == HookState.IDLE)
        {
            playAnimation(ACTIVE_ANIMATION);
        }

        detachIfDestination(player);
        m_used = true;
    }

    protected void launchMissiles()
    {
        playAnimation("Hook Missile Launching");

        GameObject missile = null;
        List<Transform> deploy_list = getDeployList();
        Transform point = null;
        int list_index = 0;

        SpikeScript[] spikes = FindObjectsOfType<SpikeScript>();
        foreach (SpikeScript spike in spikes)
        {
            if (spike == null || !spike.gameObject.activeSelf || spike.m_tracked_by_missile)
            {
                continue;
            }

            missile = GameManager.Instance.m_missile_pool.getObject();
            missile.GetComponent<MissileScript>().m_target = spike;

            // Deploy points are drawn without repeats, and once all are used the list is refilled.
            // With 3 points and 5 spikes, missiles 1 to 3 leave from distinct points and missiles
            // 4 and 5 from a fresh copy.
            if (deploy_list == null || deploy_list.Count == 0)
            {
                deploy_list = getDeployList();
            }

            list_index = Random.Range(0, deploy_list.Count);
            point = deploy_list[list_index];
            deploy_list.RemoveAt(list_index);
            missile.transform.position = point.position;
            missile.transform.rotation = point.rotation;

            missile.SetActive(true);

            // Marking the spike keeps later launches from sending a second missile at it.
            spike.m_tracked_by_missile = true;
        }

        GameManager.Instance.m_spawn_script.delayBombs(1);
        deactivate();
    }

    protected List<Transform> getDeployList()
    {
        return new List<Transform>(m_deploy_points);
    }

    public override bool canBeAttachedTo()
    {
        return !m_used;
    }
}
