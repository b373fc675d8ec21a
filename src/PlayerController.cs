/*
 * Drives the player in a grappling game. Hooking a HookScript target pulls the body kinematically
 * toward it, and releasing hands the body back to SoftBody2D physics with a carried-over velocity.
 * Falling below the camera out of view kills the player. GameManager.Instance.m_state gates
 * updates, and death runs as a coroutine that moves the game through PLAYER_DIED to GAME_OVER.
 * Colour choice, a one-use bomb shield, a timed low-gravity jetpack and two achievements persisted
 * through PlayerPrefs are also handled here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using NordeVex.Util;
using NordeVex.Social;
using NordeVex.Encryption;
using Assets.Scripts;

public class PlayerController : MonoBehaviour {
	public enum PlayerState{
		WAITING,
		GRAPPLING,
		FALLING,
		DYING,
		DEAD
	}
	public Vector2 m_speed_range =  new Vector2(4,10); 
	public float m_speed_increase = 0.5f;

	public PlayerController.PlayerState m_state;

	public Sprite[] m_arms;
	public AudioClip m_fall_sound;
	public AudioSource m_jetpack_source;

	public Transform m_character;
	public SpriteRenderer m_body_renderer;
	public SpriteRenderer m_arm_renderer;
	public SpriteRenderer m_jetpack_renderer;
	public SpriteRenderer m_second_chance_renderer;

	private float m_speed = 5f;
	private const string CHARACTER_SEEN_KEY = "CSeen";
	private const string OFFSCREEN_KEY = "OffScreen";

	private string m_character_seen = string.Empty;
	private LineRenderer m_grapple_line;
	private Material m_line_material;
	private Transform m_hook_location;
	private HookScript m_destination;
	private Vector3 m_start_position = Vector3.zero;
	private GameObject m_hook_end;
	private bool m_is_hook_set;

	private bool m_arm_enabled;
	private float m_arm_angular_velocity;

	private ParticleSystem m_gun_particles;

	private float m_start_time;
	private float m_left_time;

	private bool m_seen;
	private bool m_achievement;
	private Animator m_animator;
	private bool m_has_second_chance;

	private float m_jetpack_time;
	public float m_jetpack_gravity_scale =0.5f;
	public SoftBody2D m_physicsBody;

	protected void Awake(){
		m_animator = GetComponent<Animator >();

		// Awake requires HookLoc and HookParticles children under the arm renderer. HookLoc
		// carries the LineRenderer and its own ParticleSystem used while grappling.
		m_hook_location = m_arm_renderer.transform.Find("HookLoc");
		m_gun_particles = m_arm_renderer.transform.Find ("HookParticles").GetComponent<ParticleSystem> ();
		m_gun_particles.GetComponent<Renderer>().sortingLayerName = m_body_renderer.sortingLayerName;
		m_gun_particles.GetComponent<Renderer>().sortingOrder = 1;

		m_grapple_line = m_hook_location.GetComponent<Renderer>() as LineRenderer;
		m_grapple_line.enabled = false;

		m_line_material = m_grapple_line.material;

		m_hook_end = GameObject.FindGameObjectWithTag ("HookEnd");
		m_achievement = bool.Parse (PlayerPrefs.GetString (OFFSCREEN_KEY, false.ToString()));
	}

	public bool   isDestination(HookScript other){
		return m_destination == other;
	}

	public void     setDestination(HookScript destination){
		if (GameManager.Instance.m_state != GameState.PLAYING || destination == null || !destination.gameObject.activeSelf) {
			return;
		}

		//Skip if already active
		if (isDestination(destination)) {
			return;
		}

		//Detach Old
		if (m_destination != null) {
			m_destination.hookDetached ();
		}

		m_is_hook_set = false;
		// Kinematic mode hands motion to the MoveTowards pull in Update. detachHook later uses
		// m_start_position and m_start_time to derive a release velocity.
		m_physicsBody.isKinematic = true;

		//Audio
		if(m_jetpack_source.isPlaying){
			m_jetpack_source.Stop();
		}

		//Movement Stuff
		m_start_position = transform.position;
		m_start_time = Time.time;
		m_state = PlayerState.GRAPPLING;
		m_destination = destination;
		if (!m_arm_enabled) {
			m_arm_enabled = true;
			m_arm_renderer.enabled = true;
		}
		adjustArms (destination.getDestinationPoint ().position);
		adjustHook (destination.getDestinationPoint ().position);
		m_gun_particles.Play ();
		destination.hookAttached ();

		//Anim
		m_animator.SetBool ("Moving", true);
		m_animator.SetBool ("Falling", false);
		GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// A bomb with a second chance only uses it up. Otherwise died starts only while grappling or
	/// falling, so calls during DYING or DEAD are ignored.
	/// </summary>
	public void     die(bool bomb = false){
		if (bomb && m_has_second_chance) {
			removeSecondChance ();
			return;
		}
		if (m_state == PlayerState.GRAPPLING || m_state == PlayerState.FALLING) {
			StartCoroutine (died (bomb));
		}
	}
		
	protected IEnumerator died(bool bomb){
		m_state = PlayerState.DYING;
		if (m_destination != null) {
			detachHook ();
		}
		if (FB.IsInitialized) {
			Dictionary<string, object> params1 = new Dictionary<string, object>();
			params1.Add("CauseOfDeath", (bomb?"Bomb":"OffScreen"));
			FB.LogAppEvent("RoundFinished", null, params1);
		}

		// m_state was just set to DYING, so this stops the coroutine whenever the game has already
		// left PLAYING.
		if (GameManager.Instance.m_state != GameState.PLAYING && m_state == PlayerState.DYING) {
			yield break;
		}


		reset ();

		GameManager.Instance.m_state = GameState.PLAYER_DIED;
		if (bomb) {
			m_physicsBody.isKinematic = true;
			m_animator.SetBool ("Dead", true);
			if(m_jetpack_source.isPlaying){
				m_jetpack_source.Stop();
			}
			// Bomb deaths hold the body for 1.5 s on the Dead animation, then flip it with a
			// negative Y scale and let it fall under full gravity.
			yield return new WaitForSeconds (1.5f);

			transform.localScale = new Vector3 (0.4f, -0.4f, 1);

			m_physicsBody.isKinematic = false;
			m_physicsBody.gravityScale = 1;
			AudioSource.PlayClipAtPoint (m_fall_sound, transform.position);
		}

		// Two more seconds follow: the animator flags are cleared and the state set to DEAD, then
		// the game goes to GAME_OVER and the player to WAITING.
		yield return new WaitForSeconds (1);

		m_animator.SetBool ("Dead", false);
		m_animator.SetBool ("Moving", false);
		m_animator.SetBool ("Falling", false);
		m_state = PlayerState.DEAD;

		yield return new WaitForSeconds (1);
		GameManager.Instance.m_state = GameState.GAME_OVER;
		m_state = PlayerState.WAITING;
	}

	public void     setup(){
		
		transform.localScale = new Vector3(0.4f,0.4f,1);
		m_physicsBody.isKinematic = true;
		m_state = PlayerState.WAITING;

		// Each round restarts at the lowest speed.
		m_speed = m_speed_range.x;

		reset ();
		pickColor ();
		m_left_time = 0;
		removeSecondChance ();
		disableJetPack ();
	}

	protected void  reset(){
		m_destination = null;
		m_gun_particles.Stop ();
		m_gun_particles.Clear ();

		m_hook_location.GetComponent<ParticleSystem> ().Stop ();
		m_hook_location.GetComponent<ParticleSystem> ().Clear ();

		m_grapple_line.enabled = false;
		m_hook_end.GetComponent<Renderer> ().enabled = false;

		if (m_arm_enabled) {
			m_arm_enabled = false;
			m_arm_renderer.enabled = false;
		}
	}

	protected void pickColor(){
		// The integer Random.Range excludes its maximum, so color_id is always a valid index into
		// m_arms.
		int color_id = UnityEngine.Random.Range (0, m_arms.Length);
		m_animator.SetInteger ("Colour", color_id);
		m_arm_renderer.sprite = m_arms [color_id];

		// Seen colour ids are kept as a joined digit string, such as "203" after colours 2, 0 and
		// 3. A new id is appended once.
		m_character_seen = PlayerPrefs.GetString (CHARACTER_SEEN_KEY);
		if (!m_character_seen.Contains (color_id.ToString())) {
			m_character_seen = m_character_seen + color_id.ToString ();
			PlayerPrefs.SetString (CHARACTER_SEEN_KEY, m_character_seen);
		}

		// This is reported again on every later setup while the condition holds.
		if (m_character_seen.Contains ("0") &&
			m_character_seen.Contains ("1") && 
			m_character_seen.Contains ("2") && 
			m_character_seen.Contains ("3") && Social.localUser.authenticated) {
			// Unlock the achievement for seeing every character
			Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_ALL_CHARACTERS", 100.0, (bool success) => {
				// handle success or failure

			});
		}
	}

	public void     detachHook(){
		m_state = PlayerState.FALLING;
		m_animator.SetBool ("Moving", false);
		m_animator.SetBool ("Falling", true);

		// With a jetpack active, the release speed cap is halved.
		float speedModifier = 1;
		if(m_jetpack_time > 0){
			speedModifier = 0.5f;
		}

		//Simulate Velocity Staying the same
		if (m_physicsBody.isKinematic) {
			// Average velocity of the pull so far, scaled down by 1.5. For example, 3 units in 0.5
			// s gives 3/(0.5*1.5) = 4, capped at m_speed. A release in the frame of the attach has
			// no pull time yet, so it starts from rest.
			float x = (transform.position.x-m_start_position.x)/((Time.time - m_start_time)*1.5f);
			float y = (transform.position.y-m_start_position.y)/((Time.time - m_start_time)*1.5f);
			Vector2 val = Time.time > m_start_time ? new Vector2 (x, y) : Vector2.zero;
			m_physicsBody.velocity = Vector2.ClampMagnitude (val, m_speed * speedModifier);
		} else {
			// A body already under physics keeps its velocity, capped at twice m_speed. Example:
			// m_speed 5 caps it at 10, or at 5 with a jetpack.
			m_physicsBody.velocity = Vector2.ClampMagnitude (m_physicsBody.velocity, (m_speed*2)*speedModifier);
		}

		m_physicsBody.isKinematic = false;

		m_hook_location.GetComponent<ParticleSystem> ().Stop ();
		m_hook_location.GetComponent<ParticleSystem> ().Clear ();

		m_grapple_line.enabled = false;
		m_hook_end.GetComponent<Renderer> ().enabled = false;
		// Needs a non-null destination here; died checks for one before calling.
		m_destination.hookDetached ();
		m_destination = null;
	}

	protected void Update(){
		if (GameManager.Instance.m_state == GameState.PLAYING) {
			if (m_state == PlayerState.DYING || m_state == PlayerState.DEAD) {
				return;
			}
			// m_seen starts false, so the off-screen timer runs only after the player has been
			// visible once.
			if (m_body_renderer.isVisible) {
				if (!m_seen) {
					m_seen = true;
				}
				// Coming back into view after having left it unlocks the close-call achievement
				// once and stores the flag.
				if (m_left_time > 0 && !m_achievement && GameManager.Instance.m_state == GameState.PLAYING && Social.localUser.authenticated) {
					m_achievement = true;
					PlayerPrefs.SetString (OFFSCREEN_KEY, m_achievement.ToString ());
					Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CLOSE_CALL", 100.0, (bool success) => {
						// handle success or failure

					});

				}
				m_left_time = 0;
			}else if(m_seen){

				// The first unseen frame only records the time. Example: leaving at t=10.0 and
				// staying unseen and not grappling past t=10.25 while below the camera's Y kills
				// the player.
				if (m_left_time == 0) {
					m_left_time = Time.time;
					return;
				}

				if(Time.time-m_left_time>0.25f && m_state != PlayerState.GRAPPLING){

					//Are we above the camera?
					if(Camera.main.transform.position.y > transform.position.y){
						AudioSource.PlayClipAtPoint (m_fall_sound, transform.position);
						die ();
						return;
					}

				}
			}
				
			//Handle Grapple Dragging
			if (m_state == PlayerState.GRAPPLING && m_destination != null) {

				Vector3 dest_pos = m_destination.getDestinationPoint ().position;

				//Adjust arms if not in motion
				if (!m_physicsBody.isKinematic) {
					adjustArms(dest_pos);
					m_is_hook_set = false;
				}

				//Set the Hook Point
				m_grapple_line.enabled = true;
				m_grapple_line.SetPosition (0, m_hook_location.position);
				m_grapple_line.SetPosition (1, dest_pos);

				// Texture tiling follows the line's screen length at one repeat per 8 pixels, so
				// 200 pixels gives a scale of 25.
				m_line_material.mainTextureScale = new Vector2(Vector2.Distance(Camera.main.WorldToScreenPoint(m_hook_location.position),Camera.main.WorldToScreenPoint(dest_pos))/8  ,1);

				adjustHook (dest_pos);

				if (!m_hook_location.GetComponent<ParticleSystem> ().isPlaying) {
					m_hook_location.GetComponent<ParticleSystem> ().Play ();
				}

				// While kinematic, the player moves straight at m_speed units per second and stops
				// on the point without overshoot.
				if (m_physicsBody.isKinematic) {
					//Move Player
					transform.position = Vector3.MoveTowards (transform.position, dest_pos, m_speed * Time.deltaTime);
				}

			} else {
				//Reset Rotation
				m_arm_renderer.transform.localEulerAngles = new Vector3(0,0,Mathf.SmoothDampAngle(m_arm_renderer.transform.localEulerAngles.z,334,ref m_arm_angular_velocity,0.05f));

				//Jetpack

				if(m_jetpack_time > 0){
					// The timer rarely lands exactly on 0. A negative value disables the jetpack
					// next frame, and an exact 0 becomes -1 so it still gets disabled.
					m_jetpack_time -=Time.deltaTime;
					if(!m_jetpack_source.isPlaying){
						m_jetpack_source.Play();
					}
					if(m_jetpack_time == 0){
						m_jetpack_time = -1;
					}
				}else if(m_jetpack_time < 0){

					disableJetPack();

				}
			}
		}


	}

	protected void  adjustArms(Vector3 dest_pos){

		m_hook_location.localScale = new Vector3 (5, 5, 1);

		Vector3 arm_pos = Vector3.zero;
		float yscale = 1;
		float xscale = 1;

		// Faces the character toward the target through m_character's X scale and picks one of two
		// arm offsets by whether the target is above the arm. The arm angle is the unsigned angle
		// from the facing direction, negated for targets above.
		if (dest_pos.x <= transform.position.x) {
			xscale = -1;
		}

		if (m_arm_renderer.transform.position.y <= dest_pos.y) {

			arm_pos = new Vector3 (0.26528f, -0.05847931f, 0);
			yscale = -1;
		}else{

			arm_pos = new Vector3 (0.2004692f, 0.1438427f, 0);
		}

		Vector3 scale = new Vector3 (1 * -xscale, 1, 1);
		if (m_character.localScale != scale) {
			m_character.localScale = scale;
		}



		m_arm_renderer.transform.localPosition = arm_pos;
		m_arm_renderer.transform.localEulerAngles = new Vector3 (0, 0, (yscale) * Vector2.Angle(Vector2.right*(xscale), dest_pos - m_arm_renderer.transform.position));
	}

	protected void  adjustHook(Vector3 dest_pos){
		m_is_hook_set = true;
		m_hook_end.GetComponent<Renderer> ().enabled = true;
		m_hook_end.transform.position = dest_pos;
		// Turns the hook sprite's up axis toward the target. Vector3.Angle is unsigned, so targets
		// to the right get the sign flipped.
		float val = Vector3.Angle (dest_pos - m_hook_location.position, Vector3.up);
		if (dest_pos.x > m_hook_location.position.x) {
			val *= -1;
		}
		m_hook_end.transform.localEulerAngles = new Vector3 (0, 0, val);
	}

	public void     increaseSpeed(){

		// Example: with range (4,10) and step 0.5, 4 becomes 4.5, while 9.8 would reach 10.3 and
		// is clamped to 10.
		if (m_speed < m_speed_range.y) {
			m_speed += m_speed_increase;
			if (m_speed > m_speed_range.y) {
				m_speed = m_speed_range.y;
			}
		}
	}

	public void     addSecondChance(){
		m_has_second_chance = true;
		m_second_chance_renderer.gameObject.SetActive (true);
	}

	protected void  removeSecondChance(){
		m_has_second_chance = false;
		m_second_chance_renderer.gameObject.SetActive (false);
	}

	public void     pickupJetpack(float time){
		m_jetpack_time = time;
		// disableJetPack later restores the gravity scale to 1.
		m_physicsBody.gravityScale = m_jetpack_gravity_scale;
		m_animator.SetBool ("Jetpack", true);
		m_jetpack_renderer.gameObject.SetActive (true);
	}

	protected void  disableJetPack(){
		m_jetpack_time = 0;
		m_physicsBody.gravityScale = 1;
		m_animator.SetBool ("Jetpack", false);
		m_jetpack_source.Stop ();
		m_jetpack_renderer.gameObject.SetActive (false);
		m_jetpack_renderer.sprite = null;
	}
}
