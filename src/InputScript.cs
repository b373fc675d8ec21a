/*
 * Turns the first touch into a grapple target. Hooks register themselves in LiveHooks, and on each
 * new touch during play the nearest attachable hook within TouchDistance screen pixels is passed
 * to the player's setDestination.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;

public class InputScript : MonoBehaviour
{
    private GameManager Manager;
    private PlayerController PC;
    public List<HookScript> LiveHooks = new List<HookScript>();
    private bool Cleared = true;
    public float TouchDistance = 50;

    // Use this for initialization
    private void Start ()
    {
        Manager = GetComponent<GameManager> ();
        PC = Manager.m_player;
    }

    // Update is called once per frame
    private void Update ()
    {
        // When play stops, the list is emptied once; Cleared keeps it from being cleared every
        // frame, and a touch during play resets the flag.
        if (Manager.m_state != GameState.PLAYING)
        {
            if(!Cleared)
            {
                Cleared = true;
                LiveHooks.Clear();
            }
            return;
        }

        if (Input.touchCount == 0)
        {
            return;
        }

        Cleared = false;
        Touch input = Input.touches[0];
        
        if (input.phase == TouchPhase.Began)
        {
            HookScript new_dest = null;
            // Starting above TouchDistance lets any hook in range win the first comparison.
            // Example with TouchDistance 50: of hooks at 30 and 45 pixels the 30 one is picked, a
            // hook at 60 is ignored, and on equal distances the earlier list entry stays.
            float shortest_distance = TouchDistance * 2;
            for (int i = 0; i < LiveHooks.Count; i++)
            {
                if (LiveHooks[i] == null || LiveHooks[i].gameObject == null)
                {
                    continue;
                }

                if (LiveHooks[i].canBeAttachedTo())
                {
                    float curr_dist = Vector2.Distance(input.position, Camera.main.WorldToScreenPoint(LiveHooks[i].transform.position));
                    if (curr_dist <= TouchDistance && shortest_distance > curr_dist)
                    {
                        shortest_distance = curr_dist;
                        new_dest = LiveHooks[i];
                    }
                }
            }

            if (new_dest != null)
            {
                PC.setDestination(new_dest);
            }
        }
    }
}
