/*
 * Moves an object between three local positions according to game state. Start snaps it to the
 * position for m_starting_state; Update then eases it with SmoothDamp toward the position for the
 * current state. PLAYER_DIED keeps the previous target, so the object keeps heading where it was
 * going.
 */
using UnityEngine;

public class GameStatePosition : MonoBehaviour 
{
    public Vector3 m_next = Vector3.zero;
    public Vector3 m_running_pos;
    public Vector3 m_start_screen_pos;
    public Vector3 m_end_screen_pos;
    public float m_smooth_time = 1.0f;
    public GameState m_starting_state;
    /// <summary>
    /// SmoothDamp's running velocity; it has to persist between frames for the easing to stay
    /// smooth.
    /// </summary>
    public Vector3 m_vel = Vector3.zero;
    protected GameManager m_manager;
    protected Camera m_camera;


    protected virtual void Start()
    {
        m_manager = Camera.main.GetComponent<GameManager>();
        m_camera = transform.root.GetComponent<Camera>();
        switch (m_starting_state)
        {
            case GameState.PLAYER_DIED:
                break;
            case GameState.MAIN_MENU:
                setPosition(m_start_screen_pos);
                break;
            case GameState.GAME_OVER:
                setPosition(m_end_screen_pos);
                break;
            case GameState.PLAYING:
                setPosition(m_running_pos);
                break;
        }
    }

    protected virtual void Update()
    {
        switch (m_manager.m_state)
        {
            case GameState.PLAYER_DIED:
                break;
            case GameState.MAIN_MENU:
                m_next = m_start_screen_pos;
                break;
            case GameState.GAME_OVER:
                m_next = m_end_screen_pos;
                break;
            case GameState.PLAYING:
                m_next = m_running_pos;
                break;
        }
        // Positions are local to the parent; with m_smooth_time 1 the object takes roughly a
        // second to close most of the gap.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, 
            m_next, ref m_vel, m_smooth_time);
    }

    private void setPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }
}
