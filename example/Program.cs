using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game from typed commands, one a line: "tap X Y" (screen pixels, origin bottom left),
/// "wait S" (seconds) and "rate ID" (the phone's rate dialog answered with button ID). After each
/// command it prints one status line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(Scenes.BOOT);
        Engine.Run(0.5f);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "tap")
            {
                Engine.Tap(number(words[1]), number(words[2]));
                Engine.Run(2 * Engine.FrameTime);
            }
            else if (words.Length == 2 && words[0] == "wait")
            {
                Engine.Run(number(words[1]));
            }
            else if (words.Length == 2 && words[0] == "rate")
            {
                GameObject.FindObjectOfType<NordeVex.Social.RateManager>().SendMessage("RateDialogButtonPress", words[1]);
                Engine.Step();
            }
            else if (words.Length > 0)
            {
                Console.WriteLine("commands: tap X Y | wait S | rate ID");
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    private static float number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>The game state, score, combo, the player, and each object with a collider on screen.</summary>
    public static string Status()
    {
        GameManager manager = GameManager.Instance;
        Camera camera = Camera.main;
        PlayerController player = manager.m_player;
        string on_screen = string.Join(", ", GameObject.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && c.gameObject != player.gameObject && c.transform.parent?.GetComponent<Collider2D>() == null)
            .Select(c => (c.name, at: camera.WorldToScreenPoint(c.transform.position)))
            .Where(c => c.at.x >= 0 && c.at.x <= Screen.width && c.at.y >= 0 && c.at.y <= Screen.height)
            .Select(c => c.name + " " + pixel(c.at)));
        return manager.m_state + " score " + manager.GetScore() + " combo " + manager.GetCombo()
            + " | player " + player.m_state + " " + pixel(camera.WorldToScreenPoint(player.transform.position))
            + " | " + on_screen;
    }

    private static string pixel(Vector3 at)
    {
        return "(" + Math.Round(at.x) + ", " + Math.Round(at.y) + ")";
    }
}
