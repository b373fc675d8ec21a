using UnityEngine;

/// <summary>
/// Pooled bomb that either stays still, moves back and forth between two points, or circles its
/// spawn point.
/// </summary>
public class SpikeScript : PoolableObject {

    public enum MovementType { STATIC, CIRCULAR, LINEAR }

    bool Seen = false;

    SpriteRenderer m_renderer;

    Animator m_animator = null;

    NearMissScript m_near_miss = null;

    public MovementType m_move_type;

    private Vector3 m_pos_1 = Vector3.zero;

    private Vector3 m_pos_2 = Vector3.zero;

    private Vector3 m_center_pos = Vector3.zero;

    private float m_direction = 1;

    private float m_move_time = 0;

    public bool m_tracked_by_missile = false;

    public float m_radius = 1f;

    public float m_move_factor = 1f;

    protected override void Awake() {
        base.Awake();
        m_renderer = GetComponent<Renderer>() as SpriteRenderer; // gets the renderer
        m_animator = GetComponent<Animator>(); // gets the animation
        m_near_miss = GetComponentInChildren<NearMissScript>(); // gets the inside inherit near miss script
    }

    public override void setup() {

        // Check x position

        Vector3 v = Camera.main.WorldToViewportPoint(transform.position); // vector3 is the camera main world to viewport point

        // An off-screen spike left or right of the view is deactivated at once instead of being
        // set up.
        if(!isVisible()){
            if(v.x < 0f || v.x > 1f) { // if v less than 0 or greater than 1
                gameObject.SetActive(false); // remove the spike
                return; // break
            }
        }

        // Otherwise setup the spike
        m_move_time = 0; // starting t = 0/completely on the left

        m_animator.SetBool("NM", false); // animator stuff
        m_animator.SetBool("Hit", false);
        m_animator.Play("Bomb Idle");

        // Depending on movement type do a different setup
        switch (m_move_type) { // set up move type sub methods
        case MovementType.STATIC: // static means does nothing
            break;
        case MovementType.LINEAR: // lienar type calls the linear setup
            linearSetup();
            break;
        case MovementType.CIRCULAR: // else do the circular setup
            circularSetup();
            break;
        }

        m_near_miss.setup(); // near miss setup

        GetComponent<Collider2D>().enabled = true; // collider is enabled
        m_near_miss.GetComponent<Collider2D>().enabled = true; // near miss collider is enabled

        m_tracked_by_missile = false; // not tracked

    }

    public void buildFromAnother(SpikeScript other) { // for building from another similar to pretty much the Textnumber thing
        m_move_factor = other.m_move_factor;
        m_move_type = other.m_move_type;
        m_radius = other.m_radius;
    }
    public void linearSetup() { // linear set up method
        setupPositions(); // set up the position method
        m_move_time = Random.value; // random in t = 0 to 1
        linearMove(); // linear move method.
    }
    public void circularSetup() { // circular set up method, refer to setup position
        setupPositions();
        // A random phase in 0 to 2π, so circular bombs in the same row start at different points
        // on their circle.
        m_move_time = (Random.value * Mathf.PI *2f); // radian 360 degree circle represented in circle
        if(Random.Range(0, 2) == 0) { // negate direction
            // This flips the stored direction, so the flip carries over between reuses of the
            // pooled object.
            m_direction *= -1; // reverses the direction
        }
        circularMove();

    }
    void setupPositions() {
        Vector3 side_position = new Vector3(m_radius, 0, 0); // store positions of radius, 0, 0
        // Linear motion spans 2 × m_radius horizontally, centred on the spawn point.
        m_pos_1 = transform.position - (side_position); // position 1 = current transform position subtract side positon.
        m_pos_2 = transform.position + (side_position); // position 2 = ccurrent transform position plus side positon.

        m_center_pos = transform.position; // set the center for the circular motion

    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        if(Other.tag.Equals(("Player")) && GameManager.Instance.m_state == GameState.PLAYING) { // if player touches the spike in playing mode
            PlayerController playerController = Other.GetComponent<PlayerController>(); // get the player controller

            detonate(); // kaboon
            playerController.die(true); // player die, for reason of exploding
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(!Seen && m_renderer.isVisible) { // if not seen and is visible
            Seen = true; // it IS seen
        }

        if(Camera.main.WorldToViewportPoint(transform.position).y < -0.25f) { // if out of viewport

            gameObject.SetActive(false); // just disable it

            return; // cut out
        }

        m_move_time += Time.deltaTime * m_move_factor; // move time = delta time (makes it update over time) * move factor
        switch (m_move_type) {
            case MovementType.STATIC: // if static, do nothing
                break;
            case MovementType.LINEAR: // linear, linear move
                linearMove();
                break;
            case MovementType.CIRCULAR:
                circularMove(); // circular motion
                break;
            }

        }

    public void linearMove()
    {
        transform.position = Vector3.Lerp(m_pos_1, m_pos_2, m_move_time); // lerp from position 1 to 2 at move time
        checkDirection(); // check direction
    }

    public void circularMove()
    {
        Vector3 result = Vector3.zero; // vec 3 for results = 0,0,0
        result.x = m_center_pos.x + m_direction * m_radius * Mathf.Sin(m_move_time); // x pos = pivot point + radius * sine of time, mirrored to turn the other way.
        result.y = m_center_pos.y + m_radius * Mathf.Cos(m_move_time); // y pos = pivot point + radius * cos of time, this should make a 2d circle.

        transform.position = result; // set transform to result
    }

    void checkDirection() {
        // Ping-pong: at t ≥ 1 the factor becomes −1, and at t ≤ 0 it becomes +1. This also sets
        // the speed magnitude to 1, whatever the template's m_move_factor was.
        if(m_move_time >= 1f && m_move_factor > 0) {
            m_move_factor = -1; // if at the end, reverse the factor
        } else if (m_move_time <= 0f && m_move_factor < 0)
        {
            m_move_factor = 1; // if at the end, reverse the factor
        }
    }

    public void detonate()
    {
        m_animator.SetBool("Hit", true); // sets animation bool to hit
        GetComponent<AudioSource>().Play(); // plays a sound
        // With the factor at 0, move time stops advancing, so the bomb stays where it exploded.
        m_move_factor = 0; // set move factor to 0 to prevent moving while playing explosion
        GetComponent<Collider2D>().enabled = false; // turn off the colliders
        m_near_miss.GetComponent<Collider2D>().enabled = false;
    }

    public override void remove() {
        base.remove(); // from pool
        m_near_miss.disable(); // also disable near miss
    }
}
