using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Plays the game as the example host does: boot, taps on screen, waiting.</summary>
public static class Game
{
    /// <summary>Boots from the boot scene into the game's menu, with prefs in a new folder unless one is given.</summary>
    public static GameManager Boot(int seed = 1, string data_path = null)
    {
        Engine.Reset();
        OnFrame = null;
        Application.persistentDataPath = data_path ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.LoadScene(Scenes.BOOT);
        Engine.Run(0.5f);
        return GameManager.Instance;
    }

    /// <summary>Called after each frame that Wait runs, so a test can watch for a moment.</summary>
    public static Action OnFrame;

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
        {
            Engine.Step();
            OnFrame?.Invoke();
        }
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Taps the screen where this world point is shown; the finger lifts on the next frame.</summary>
    public static void Tap(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Engine.Tap(screen.x, screen.y);
        Wait(2 * Engine.FrameTime);
    }

    public static void Press(string button)
    {
        Tap(GameObject.Find(button).transform.position);
    }

    /// <summary>Starts a round and lets the first hook drop into reach.</summary>
    public static void Play()
    {
        Press("Play Button");
        Wait(1.5f);
    }

    public static PlayerController Player { get { return GameManager.Instance.m_player; } }

    /// <summary>Taps the hook and waits until the player has reached it or no longer goes for it.</summary>
    public static void Grapple(HookScript hook)
    {
        Tap(hook.transform.position);
        for (int i = 0; i < 300 && Player.m_state == PlayerController.PlayerState.GRAPPLING && Player.isDestination(hook); i++)
        {
            Wait(Engine.FrameTime);
        }
    }

    /// <summary>
    /// The nearest attachable hook on screen above the player, of this kind; when careful, only one
    /// whose straight path passes no live bomb.
    /// </summary>
    public static T NextHook<T>(bool careful = true) where T : HookScript
    {
        Vector3 from = Player.transform.position;
        SpikeScript[] bombs = UnityEngine.Object.FindObjectsOfType<SpikeScript>().Where(b => b.GetComponent<Collider2D>().enabled).ToArray();
        return Camera.main.GetComponent<InputScript>().LiveHooks.OfType<T>()
            .Where(h => h.gameObject.activeInHierarchy && h.canBeAttachedTo() && onScreen(h.transform.position) && h.transform.position.y > from.y)
            .Where(h => !careful || bombs.All(b => distance(b.transform.position, from, h.transform.position) > 0.8f))
            .OrderBy(h => Vector3.Distance(h.transform.position, from)).FirstOrDefault();
    }

    private static float distance(Vector3 point, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Vector3.Dot(ab, ab));
        return Vector3.Distance(point, a + ab * t);
    }

    /// <summary>Grapples from regular hook to regular hook until done, or the player dies.</summary>
    public static bool Climb(Func<bool> done, int hooks = 80, bool careful = true)
    {
        for (int i = 0; i < hooks && !done() && GameManager.Instance.m_state == GameState.PLAYING; i++)
        {
            HookScript hook = NextHook<PointHookScript>(careful);
            if (hook == null)
            {
                Wait(0.1f);
            }
            else
            {
                Grapple(hook);
            }
        }
        return done();
    }

    public static bool onScreen(Vector3 world)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(field);
    }
}
