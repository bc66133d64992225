// The host's part: what Unity's editor and player would do around the game's scripts. It wires
// on-screen buttons to their handlers, turns input lines into touches and key presses, runs the
// frame loop and shows the screen. No game rule lives here.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>An on-screen button: pressing it calls its handler on the target, as a scene's OnClick would.</summary>
public class ButtonWire : MonoBehaviour
{
    public string handler;
    public string key;
    public Component target;
    public Object argument;

    public bool Matches(string name, string wanted)
    {
        return handler == name && (wanted == null || key == wanted || GetComponentInChildren<Text>()?.text == wanted);
    }

    public void Press()
    {
        var method = target.GetType().GetMethod(handler.Split('.')[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
    }
}

public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>Loads the start scene and lets the loading screen bring up the menu.</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(1);
    }

    /// <summary>One input line: press HANDLER [KEY], tap X Y, drag X1 Y1 X2 Y2, escape, wait SECONDS, show.</summary>
    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
        switch (words.FirstOrDefault())
        {
            case "press":
                Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                break;
            case "tap":
                Touch(TouchPhase.Began, n[0], n[1], 0, 0);
                Touch(TouchPhase.Ended, n[0], n[1], 0, 0);
                break;
            case "drag":
                Touch(TouchPhase.Began, n[0], n[1], 0, 0);
                for (int i = 1; i <= 10; i++)
                {
                    Touch(TouchPhase.Moved, n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, (n[2] - n[0]) / 10, (n[3] - n[1]) / 10);
                }
                Touch(TouchPhase.Ended, n[2], n[3], 0, 0);
                break;
            case "escape":
                Input.keysDown.Add(KeyCode.Escape);
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(n[0]);
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown: " + line);
                break;
        }
    }

    public static void Press(string handler, string key = null)
    {
        Engine.Frame();
        var wire = Object.FindObjectsOfType<ButtonWire>().FirstOrDefault(w => w.Matches(handler, key));
        if (wire == null)
        {
            Console.WriteLine("no button " + handler + " " + key);
            return;
        }
        wire.Press();
        Engine.Frame();
    }

    public static void Touch(TouchPhase phase, float x, float y, float dx, float dy)
    {
        Input.touches.Add(new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) });
        Engine.Frame();
    }

    public static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        var panels = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).Where(n => n.StartsWith("Panel") || n.StartsWith("Dialog"));
        Console.WriteLine("  panels: " + string.Join(", ", panels));
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.text.Trim().Length > 0))
        {
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
        }
        var buttons = Object.FindObjectsOfType<ButtonWire>().Select(w => w.handler + (w.key == null ? "" : " " + w.key)).Distinct();
        Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }
}
