/*
 * Hook variant that feeds the combo counter. Setup puts it in IDLE; the first attach moves it to
 * CHARGING, and deactivate or increaseCombo moves it to DEACTIVATING. Attaching is refused while
 * DEACTIVATING or USED, and after any player collision. increaseCombo raises the game's combo,
 * shows a pooled popup near the hook for 0.75 seconds, then deactivates the hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboHookScript : HookScript 
{
    protected enum HookState { IDLE, CHARGING, DEACTIVATING, USED};
    protected ComboHookScript.HookState m_state;
    protected const string DEPLOY_ANIMATION = "Hook Combo Deploy";
    protected const string READY = "Ready";
    protected bool m_can_attach = true;

    public override void setup()
    {
        m_state = HookState.IDLE;
        m_animator.SetBool(READY, false);
        m_can_attach = true;
        base.setup();
    }

    public override void hookAttached()
	{
        // Only the first attach from IDLE reaches the base behaviour; later attaches leave the
        // state unchanged.
        if (m_state == HookState.IDLE)
        {
            m_state = HookState.CHARGING;
            base.hookAttached();
        }
    }

    /// <summary>
    /// Empty override: detaching runs nothing here in place of the base behaviour.
    /// </summary>
    public override void hookDetached()
    {

    }

    protected override void deactivate()
    {
        m_state = HookState.DEACTIVATING;
        m_particle_system.Play();
        GetComponent<AudioSource>().Play();
        m_fall_rotation = Random.Range(-80f, 80f);
        // Turning kinematic off hands the hook to physics so it falls, with a random fall rotation
        // between -80 and 80.
        m_physicsBody.isKinematic = false;
    }
    protected override void onPlayerCollide(PlayerController player)
    {
        m_animator.SetBool(READY, true);
        if(m_state == HookState.IDLE)
        {
            playAnimation(ACTIVE_ANIMATION);
        }
        detachIfDestination(player);
        // From here until the next setup, canBeAttachedTo returns false.
        m_can_attach = false;
	}

    public void increaseCombo()
    {
        GameManager.Instance.IncrementCombo();
        GameObject comboPopup = GameManager.Instance.m_combo_pool.getObject();
        comboPopup.transform.position = transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0);
        comboPopup.SetActive(true);
        StartCoroutine(hideComboPopup(comboPopup));
        deactivate();
    }

    IEnumerator hideComboPopup(GameObject popup)
    {
        yield return new WaitForSeconds(0.75f);
        // The popup may have been destroyed during the wait, hence the null check.
        if(popup != null)
        {
            popup.SetActive(false);
        }
    }

    public override bool canBeAttachedTo()
    {
        return m_can_attach && m_state != HookState.DEACTIVATING && m_state != HookState.USED;
    }
}
