/*
 * Runs the game in a terminal. Main registers the scenes and queues the menu, then loops until
 * Application.hasQuit. Each pass turns pending keystrokes into KeyCodes or button clicks, advances
 * the engine by one 0.02 s frame and redraws. Draw renders the active colliders on a character
 * grid, then the Text labels and a numbered button list, and writes only when that text differs
 * from the last screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The player's part: runs the frames from a terminal and draws the loaded scene.
public static class Program
{
    /// <summary>
    /// Object names pick the glyph; any other collider, such as the borders named borderTop and so
    /// on, draws as '#'.
    /// </summary>
    private static readonly Dictionary<string, char> Glyphs = new Dictionary<string, char>
    {
        ["head"] = '@', ["head_player2"] = '&', ["tail"] = 'o', ["food"] = '*', ["wall"] = 'X',
    };
    private static string screen;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        while (!Application.hasQuit)
        {
            var keys = new List<KeyCode>();
            while (Console.KeyAvailable)
            {
                var key = Console.ReadKey(true);
                if (key.Key == ConsoleKey.Escape)
                {
                    return;
                }
                // ConsoleKey names such as UpArrow or W match KeyCode names, but the space bar
                // does not. A digit key such as D1 does not parse, so it falls through to the
                // KeyChar test and clicks button 1.
                var name = key.Key == ConsoleKey.Spacebar ? "Space" : key.Key.ToString();
                if (Enum.TryParse(name, out KeyCode code) && Enum.IsDefined(code))
                {
                    keys.Add(code);
                }
                else if (char.IsDigit(key.KeyChar))
                {
                    Click(key.KeyChar - '0');
                }
            }
            // Game time advances a fixed 0.02 s per pass, whatever the real delay, and each key
            // counts for this one frame only.
            Engine.Frame(0.02f, keys.ToArray());
            Draw();
            Thread.Sleep(20);
        }
    }

    private static void Click(int n)
    {
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>();
        if (n >= 1 && n <= buttons.Length)
        {
            buttons[n - 1].onClick.Invoke();
        }
    }

    private static void Draw()
    {
        var text = new StringBuilder();
        var colliders = UnityEngine.Object.FindObjectsOfType<Collider2D>();
        for (int y = Scenes.Height; y >= 0 && colliders.Length > 0; y--)
        {
            for (int x = 0; x <= Scenes.Width; x++)
            {
                // Each cell is tested at its integer point, so a default 1x1 collider covers only
                // its own cell. The top border at (20, 20), 41 wide, covers x 0 to 40. Where
                // colliders overlap, the later one wins.
                var hit = colliders.LastOrDefault(c => c.OverlapPoint(new Vector2(x, y)));
                text.Append(hit == null ? ' ' : Glyphs.GetValueOrDefault(hit.gameObject.name, '#'));
            }
            text.AppendLine();
        }
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            text.AppendLine(label.text);
        }
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            text.AppendLine($"[{i + 1}] {buttons[i].gameObject.name} {buttons[i].image.sprite?.name}");
        }
        if (text.ToString() != screen)
        {
            screen = text.ToString();
            Console.Write("\x1b[H\x1b[J" + screen);
        }
    }
}
