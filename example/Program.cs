/*
 * Reads commands from standard input until input ends or a line reads quit, after registering
 * scenes and loading scene 0. The first word picks the action and the rest of the line is its
 * argument. tap and send look up active objects by name with GameObject.Find, wait advances game
 * time, and screen prints a text view of the active UI and the level's figures. EngineHost.Quit
 * runs after the loop in either exit case.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the loading scene, then turns typed lines into game time, taps, keys
/// and Android messages. Lines: tap NAME, key KEY, wait SECONDS, send NAME METHOD TEXT, pause, screen,
/// quit.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        EngineHost.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Splitting into at most two parts keeps spaces in the argument: "tap Figure 1" gives
            // "tap" and "Figure 1".
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "tap":
                    var target = GameObject.Find(rest);
                    if (target == null) Console.WriteLine("> no active object named " + rest);
                    else EngineHost.Tap(target);
                    break;
                case "key":
                    // The key name is parsed case-insensitively into a KeyCode.
                    EngineHost.Press(Enum.Parse<KeyCode>(rest, true));
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse with a dot on any system locale.
                    EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "send":
                    // "send Ball Hit a b" splits into "Ball", "Hit" and "a b". With no third part,
                    // the message carries an empty string.
                    var parts = rest.Split(' ', 3);
                    GameObject.Find(parts[0])?.SendMessage(parts[1], parts.Length > 2 ? parts[2] : "");
                    break;
                case "pause":
                    EngineHost.Pause(true);
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                // A blank line is skipped without printing anything.
                case "":
                    break;
                default:
                    Console.WriteLine("> unknown command: " + line);
                    break;
            }
        }
        EngineHost.Quit();
        return 0;
    }

    /// <summary>The active UI with its texts, then each figure of the level.</summary>
    public static string Screen()
    {
        var text = new System.Text.StringBuilder("--- screen ---\n");
        // Skips any subtree that is inactive in the hierarchy. Otherwise it prints the name
        // indented two spaces per depth, plus the TextMeshPro or legacy Text content if either is
        // present.
        void Show(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var label = t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<Text>()?.text;
            text.Append(new string(' ', depth * 2)).Append(t.name).Append(label == null ? "" : ": " + label).Append('\n');
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
        }
        foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            if (root.transform is RectTransform) Show(root.transform, 0);
        // Each figure under the current level is listed as standing or down, followed by its
        // enemyState.
        var level = UnityEngine.Object.FindObjectOfType<LevelController>()?.currentLevelObject;
        if (level != null)
            foreach (var figure in level.GetComponentsInChildren<EnemyEvents>())
                text.Append(figure.name).Append(figure.isAlive ? ": standing, " : ": down, ").Append(figure.enemyState).Append('\n');
        return text.ToString();
    }
}
