/*
 * Shows GameManager's combo on screen. It hides the display and resets to 1 once when the game
 * leaves PLAYING and PLAYER_DIED. During play it updates the number whenever the combo changes.
 * The renderer_enabled flag makes hiding and showing each happen once per change of visibility
 * rather than every frame.
 */
using UnityEngine;

public class ComboTrackerScript : MonoBehaviour 
{
    private GameManager Manager;
    private TextNumber Txt;
    public SpriteRenderer ComboText;
    private int Combo = 1;
    private bool renderer_enabled = true;

    void Start()
    {
        Manager = Camera.main.GetComponent<GameManager>();
        Txt = GetComponent<TextNumber>();
    }

    void Update()
    {
        if (renderer_enabled && Manager.m_state != GameState.PLAYING && 
            Manager.m_state != GameState.PLAYER_DIED)
        {
            Combo = 1;
            disableRenderers();
            renderer_enabled = false;
            ComboText.enabled = false;
        }
        else if (Manager.m_state == GameState.PLAYING)
        {
            if (Manager.m_state == GameState.PLAYING && Combo != Manager.GetCombo())
            {
                Combo = Manager.GetCombo();
                Txt.setValue(Combo);
            }

            // A combo of 1 stays hidden; the display reappears when the combo reads 2.
            if (!renderer_enabled && Combo == 2)
            {
                enableRenderers();
                renderer_enabled = true;
                ComboText.enabled = true;
            }
        }
    }

    private void enableRenderers()
    {
        setRenderers(true);
    }

    private void disableRenderers()
    {
        setRenderers(false);
    }

    private void setRenderers(bool active)
    {
        // Covers this object's renderers and those of its children, so the number and any child
        // parts toggle together.
        Renderer[] rended = GetComponentsInChildren<Renderer>();

        foreach(Renderer rend in rended)
        {
            rend.enabled = active;
        }
    }

    
}
