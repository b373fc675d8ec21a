// Stand-in for Unity's 2D physics, touch input, animation, particles and sound (UnityEngine is
// not here): plain state, advanced by Engine each frame, with only what the game's scripts use.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    /// <summary>A box of the given size around the object, scaled with it.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * System.Math.Abs(scale.x), size.y * System.Math.Abs(scale.y), 0));
            }
        }
    }

    /// <summary>Its velocity moves the object each frame; its rotation turns the object about z.</summary>
    public class Rigidbody2D : Component
    {
        private float m_rotation;

        public Vector2 velocity;
        public float mass = 1;

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                if (Mathf.Abs(Mathf.DeltaAngle(z, m_rotation)) > 0.001f)
                {
                    m_rotation = z > 180 ? z - 360 : z;
                }
                return m_rotation;
            }
            set
            {
                m_rotation = value;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        public void MoveRotation(float angle) { rotation = angle; }
    }

    /// <summary>While enabled and connected, keeps the connected body within distance of this object.</summary>
    public class SpringJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float distance = 1;

        internal void hold()
        {
            if (!enabled || connectedBody == null)
            {
                return;
            }
            Vector3 offset = connectedBody.transform.position - transform.position;
            if (offset.magnitude > distance)
            {
                connectedBody.transform.position = transform.position + offset.normalized * distance;
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] s_touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return s_touches; } }
    }

    /// <summary>
    /// Keeps its parameters and the state last played. A scene may attach an event to a flag, as a
    /// clip's animation event would be: setting the flag true calls the method after the delay.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        private readonly List<(string flag, string method, float delay)> m_events = new List<(string, string, float)>();

        public void AddEvent(string flag, string method, float delay) { m_events.Add((flag, method, delay)); }

        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public void Play(string stateName) { }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            m_bools[name] = value;
            if (!value || was)
            {
                return;
            }
            foreach ((string flag, string method, float delay) in m_events)
            {
                if (flag == name)
                {
                    Engine.After(this, delay, 0, () =>
                    {
                        if (gameObject.activeInHierarchy && GetBool(flag))
                        {
                            gameObject.SendMessage(method);
                        }
                    });
                }
            }
        }
    }

    public class AnimationState
    {
        public float speed = 1;
        public float time;
        public float length;
    }

    /// <summary>While playing, the clip's time moves by speed x deltaTime and stops past either end.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_clips = new Dictionary<string, AnimationState>();
        private AnimationState m_playing;

        public void AddClip(string name, float length) { m_clips[name] = new AnimationState { length = length }; }

        public AnimationState this[string name] { get { return m_clips[name]; } }
        public bool isPlaying { get { return m_playing != null; } }

        public bool Play(string name)
        {
            m_playing = m_clips[name];
            return true;
        }

        internal void tick()
        {
            if (m_playing == null || !enabled)
            {
                return;
            }
            m_playing.time += m_playing.speed * Time.deltaTime;
            if (m_playing.time > m_playing.length || m_playing.time < 0)
            {
                m_playing.time = Mathf.Clamp(m_playing.time, 0, m_playing.length);
                m_playing = null;
            }
        }
    }

    /// <summary>A system that does not loop stops being alive duration seconds after Play.</summary>
    public class ParticleSystem : Component
    {
        private bool m_playing;
        private float m_start;

        public bool loop;
        public float duration = 1;

        public bool isPlaying { get { return m_playing && (loop || Time.time - m_start < duration); } }

        public void Play()
        {
            m_playing = true;
            m_start = Time.time;
        }

        public void Stop() { m_playing = false; }
        public void Clear() { m_playing = false; }
        public bool IsAlive() { return isPlaying; }
    }

    public class AudioClip : Object { }

    /// <summary>State only: no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
