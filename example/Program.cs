/*
 * Runs the game without a screen. Main loads the scene that MainScene builds and calls Host.Frame
 * once. It then reads one command per line until standard input ends. Each command is echoed with
 * "> " and dispatched: wait hands its number to Host.Run, while click, type, press, move and
 * release act on the UI or the pointer and then call Host.Frame once. screen prints the
 * StateMachineManager's current state, the visible texts and buttons, the crosshair and each
 * living enemy as plain text.
 */
using System;
using System.Globalization;
using System.Linq;
using Common.Managers;
using Common.Managers.States;
using Gameplay;
using Gameplay.Enemies;
using Gameplay.Player;
using Gameplay.States;
using UnityEngine;
using UnityEngine.UI;

// Plays the host of the game: loads the start, runs frames and reads commands from standard input,
// printing what a screen would show.
public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // At most three words, and the third keeps the rest of the line with its spaces. For
            // example, "type nameField John Smith" gives the field nameField and the text "John
            // Smith".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                // Arguments are indexed directly, so a command missing an argument throws
                // IndexOutOfRangeException.
                case "wait": Host.Run(Number(words[1])); break;
                // The words after click are joined again, so a button label or name may contain
                // spaces.
                case "click": Click(string.Join(" ", words.Skip(1))); break;
                // The text is optional, so "type nameField" alone empties the field.
                case "type": Type(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                // x and y are read as two separate numbers.
                case "press": Host.MouseDown(new Vector2(Number(words[1]), Number(words[2]))); Host.Frame(); break;
                case "move": Host.MouseMove(new Vector2(Number(words[1]), Number(words[2]))); Host.Frame(); break;
                case "release": Host.MouseUp(); Host.Frame(); break;
                case "screen": PrintScreen(); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
    }

    private static float Number(string word)
    {
        // Uses the invariant culture, so "0.5" parses the same on any locale. A non-numeric word
        // throws FormatException.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// The active button whose label shows that text (the level map's numbers), or else the one with that name.
    public static Button FindButton(string name)
    {
        // Only buttons that are both active and interactable can be found, and therefore clicked.
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled && b.interactable).ToArray();
        // A label match wins over an object name match: "2" finds the button whose text reads 2
        // before any button named 2.
        return buttons.FirstOrDefault(b => Label(b) == name) ?? buttons.FirstOrDefault(b => b.name == name);
    }

    private static string Label(Button button)
    {
        // GetComponentInChildren also checks the button's own object. A button with no Text gives
        // null, which never equals a command's name.
        Text text = button.GetComponentInChildren<Text>();
        return text != null ? text.text : null;
    }

    private static void Click(string name)
    {
        Button button = FindButton(name);
        if (button == null)
        {
            Console.WriteLine("no active button " + name);
            return;
        }
        // Calls the listeners directly instead of simulating a pointer, so the button's position
        // and anything covering it don't matter.
        button.onClick.Invoke();
        Host.Frame();
    }

    private static void Type(string field, string text)
    {
        // Fields are matched by object name only, and only active ones count.
        InputField input = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(i => i.isActiveAndEnabled && i.name == field);
        if (input == null)
        {
            Console.WriteLine("no active field " + field);
            return;
        }
        input.text = text;
        Host.Frame();
    }

    private static void PrintScreen()
    {
        // The top of the state stack, or "none" when the stack is empty.
        State state = Manager.Get<StateMachineManager>().currentState;
        Console.WriteLine("== screen: " + (state != null ? state.GetType().Name : "none") + string.Format(CultureInfo.InvariantCulture, " (time {0:0.00}s)", Time.realtimeSinceStartup));
        // Newlines are flattened so each text stays on one output line.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine("  text   " + text.name + ": " + text.text.Replace("\n", " "));
        }
        // Unlike FindButton, this also lists non-interactable buttons. A button with a label
        // prints as name[label].
        Console.WriteLine("  buttons " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.isActiveAndEnabled).Select(b => Label(b) != null ? b.name + "[" + Label(b) + "]" : b.name)));
        // Reports the background when the Image of any BackgroundController is active.
        if (UnityEngine.Object.FindObjectsOfType<BackgroundController>().Any(b => b.GetComponent<Image>().isActiveAndEnabled))
        {
            Console.WriteLine("  background shown");
        }
        PlayerCrosshair crosshair = UnityEngine.Object.FindObjectOfType<PlayerCrosshair>();
        if (crosshair != null)
        {
            // anchorMin is normalized to the parent canvas, so multiplying by the screen size
            // gives pixels. For example, (0.5, 0.25) on an 800×600 screen prints (400, 150).
            Vector2 anchor = crosshair.crosshairRect.anchorMin;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  crosshair at ({0:0}, {1:0}) alpha {2:0.00}",
                anchor.x * Screen.width, anchor.y * Screen.height, crosshair.crosshairImage.color.a));
        }
        // Dead enemies are left out.
        foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => !e.isDead))
        {
            // Aims at the heart child when one is set, otherwise at the enemy's root.
            Transform target = enemy.bestTargetTransform != null ? enemy.bestTargetTransform : enemy.transform;
            // The z of the screen point is the distance from the camera in world units, printed as
            // metres.
            Vector3 point = Camera.main.WorldToScreenPoint(target.position);
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  enemy  {0} heart at ({1:0}, {2:0}), {3:0.0} m away",
                enemy.name, point.x, point.y, point.z));
        }
    }
}
