/*
 * Releases the player if they are grappled to it, knocks the hook down and grants the player a
 * second chance.
 */
using UnityEngine;
using Assets.Scripts;

public class SecondChanceHookScript : HookScript
{
    protected override void onPlayerCollide(PlayerController player)
    {
        detachIfDestination(player);
        deactivate();
        player.addSecondChance();
    }
}
