using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world per test: its own saved data, the stand-in server, the example's scenes.</summary>
public static class World
{
    public const string Server = "127.0.0.1:7982";
    static Process server;

    public static string Repo
    {
        get
        {
            var dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    /// <summary>Starts the game as the host does, on a new data folder unless one is given.</summary>
    public static string Start(string data = null, string server = Server)
    {
        EnsureServer();
        Application.persistentDataPath = data ?? Directory.CreateTempSubdirectory("game-").FullName;
        UnityWebRequest.server = server;
        FirebaseDatabase.file = Path.Combine(Repo, "stubs", "firebase.json");
        Host.Start();
        return Application.persistentDataPath;
    }

    static void EnsureServer()
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", 7982);
            return;
        }
        catch (SocketException)
        {
        }
        server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Repo, "stubs", "server.py")}\" 7982"));
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        SpinWait.SpinUntil(() =>
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", 7982);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }, 5000);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    /// <summary>A panel of the in-game canvas, shown or not.</summary>
    public static GameObject Panel(string field) => Get<GameObject>(Canvas2GameController.Instance, field);

    /// <summary>The objects of one pool of ObjectPools.</summary>
    public static System.Collections.Generic.List<GameObject> Pool(int index) => Get<System.Collections.Generic.List<GameObject>[]>(ObjectPools.Instance, "listPool")[index];

    public static T Get<T>(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(field);
    }

    /// <summary>Runs frames until the condition holds, at most the given simulated seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10)
    {
        for (int i = 0; i < seconds / Time.deltaTime; i++)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
        }
        return condition();
    }

    public static bool Logged(string line) => Engine.log.Contains(line);

    /// <summary>From the menu into a level, through the map, until the intro is over.</summary>
    public static void PlayLevel(string key = "1")
    {
        Host.Press("GameMenu.PlayGame");
        Host.Press("GameMap.LoadScenePlay", key);
        Assert.True(Until(() => GameManager.gameState == GameState.Play));
    }

    /// <summary>Taps the screen where a world point is seen by the main camera.</summary>
    public static void TapAt(Vector3 world)
    {
        var camera = Camera.main;
        float h = camera.orthographicSize, w = h * Screen.width / Screen.height;
        var c = camera.transform.position;
        Host.Do($"tap {(world.x - c.x) / w * Screen.width / 2 + Screen.width / 2} {(world.y - c.y) / h * Screen.height / 2 + Screen.height / 2}");
    }
}
