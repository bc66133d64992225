// The host's part: what Unity's editor and player would do around the game's scripts. It wires
// on-screen buttons to their handlers, turns input lines into touches and key presses, runs the
// frame loop and shows the screen. No game rule lives here.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Spine.Unity;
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
        return handler == name && (wanted == null || (key ?? GetComponentInChildren<Text>()?.text) == wanted);
    }

    public void Press()
    {
        var method = target.GetType().GetMethod(handler.Split('.')[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
        }
        catch (TargetInvocationException e)
        {
            Engine.Print("Exception: " + e.InnerException);
        }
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

    /// <summary>One input line: press HANDLER [KEY], tap X Y, drag X1 Y1 X2 Y2, pinch X Y D1 D2, escape, wait SECONDS, show.</summary>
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
            case "pinch":
                // Two fingers about the centre X Y, their distance going from D1 to D2 pixels.
                for (int i = 0; i <= 11; i++)
                {
                    var phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                    float d = n[2] + (n[3] - n[2]) * Math.Min(i, 10) / 10, step = phase == TouchPhase.Moved ? (n[3] - n[2]) / 20 : 0;
                    Input.touches.Add(new Touch { phase = phase, position = new Vector2(n[0] - d / 2, n[1]), deltaPosition = new Vector2(-step, 0) });
                    Touch(phase, n[0] + d / 2, n[1], step, 0);
                }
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
        var camera = Camera.main;
        if (camera != null)
        {
            Console.WriteLine(FormattableString.Invariant($"  camera {camera.transform.position.x:0.##} {camera.transform.position.y:0.##} size {camera.orthographicSize:0.##}"));
        }
        foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy))
        {
            var look = Look(t.gameObject);
            if (look != null)
            {
                Console.WriteLine("  draws " + (t.parent == null ? "" : t.parent.gameObject.name + "/") + t.gameObject.name + " " + look + (camera == null ? "" : At(t, camera)));
            }
        }
        var buttons = Object.FindObjectsOfType<ButtonWire>().Select(w => w.handler + (w.key == null ? "" : " " + w.key)).Distinct();
        Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }

    /// <summary>What an object draws: its sprite's name, or its skeleton's animation; null if it draws nothing.</summary>
    static string Look(GameObject go)
    {
        var sprite = go.GetComponent<SpriteRenderer>();
        var image = go.GetComponent<Image>();
        var skeleton = go.GetComponent<SkeletonRenderer>();
        if (sprite != null && sprite.enabled)
        {
            return sprite.sprite?.name ?? "-";
        }
        if (image != null)
        {
            return image.sprite?.name ?? "-";
        }
        return skeleton == null ? null : skeleton.AnimationState.GetCurrent(0)?.ToString() ?? "-";
    }

    /// <summary>Where a world object (one under no canvas) stands on the screen, when it is in view.</summary>
    static string At(Transform t, Camera camera)
    {
        for (var p = t; p != null; p = p.parent)
        {
            if (p.GetComponent<Canvas>() != null)
            {
                return "";
            }
        }
        float h = camera.orthographicSize, w = h * Screen.width / Screen.height;
        float x = (t.position.x - camera.transform.position.x) / w * Screen.width / 2 + Screen.width / 2;
        float y = (t.position.y - camera.transform.position.y) / h * Screen.height / 2 + Screen.height / 2;
        return x < 0 || x > Screen.width || y < 0 || y > Screen.height ? "" : FormattableString.Invariant($" at {x:0} {y:0}");
    }
}
