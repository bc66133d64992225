/*
 * Runs the game from scene 0 and through the console host loop. The tests check the loading bar,
 * the camera size, the arrival of the menu, and quitting on escape.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingScreenFillsTheBarAndBringsUpTheMenu()
    {
        World.Start();
        // The engine is reset and the scenes registered again so that scene 0 starts from scratch.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        var start = World.Find<GameStart>();
        Engine.Frame();
        Assert.True(start.loadingImage.activeSelf);
        Assert.Equal(5.4f, Camera.main.orthographicSize, 3);
        Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "SceneMenu"));
        Assert.True(start.loadingBar.value > 0);
        Assert.NotNull(World.Find<GameMenu>());
    }

    [Fact]
    public void EscapeQuitsAndEndsTheHostLoop()
    {
        World.Start();
        var input = Console.In;
        Console.SetIn(new StringReader("escape\npress GameMenu.PlayGame\n"));
        try
        {
            // Host.Main reads console lines until escape. Quit is the last log line, so the press
            // after escape logs nothing.
            Host.Main();
        }
        finally
        {
            Console.SetIn(input);
        }
        Assert.True(Engine.quit);
        Assert.Equal("quit", Engine.log[^1]);
    }
}
