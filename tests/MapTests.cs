/*
 * Drives the level map and the in-game pause menu through Host.Press, the way a player's taps
 * would. The tests check the active scene, saved PlayerPrefs keys, the hero's position and audio
 * volumes. Saved keys are written before PlayGame opens the map so that the level buttons reflect
 * them. World.Get uses reflection to reach private fields such as the button array, the hero
 * object and the pause button.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Reads the map's private buttonScenePlay array and returns the ButtonScenePlay on each entry
    /// in array order; index 1 is the button for level 2.
    /// </summary>
    static ButtonScenePlay[] Buttons() => World.Get<GameObject[]>(GameMap.Instance, "buttonScenePlay").Select(b => b.GetComponent<ButtonScenePlay>()).ToArray();

    static string Scene() => SceneManager.GetActiveScene().name;

    [Fact]
    public void MapOpensSavedLevelsShowsStarsAndPlacesTheHero()
    {
        World.Start();
        // With ScenePlay at 2 and a ScenePlay2 key at 0, the first two buttons are expected open
        // and the third closed. The first button shows anim_2_sao and the second shows no stars.
        // ButtonKingKong 1 puts the hero on the second button, whose level text is then hidden.
        PlayerPrefs.SetInt("ScenePlay", 2);
        PlayerPrefs.SetInt("ScenePlay2", 0);
        PlayerPrefs.SetInt("ButtonKingKong", 1);
        Host.Press("GameMenu.PlayGame");
        Engine.Frame();
        var buttons = Buttons();
        var map = GameMap.Instance;
        Assert.Equal(new[] { map.spriteOpen, map.spriteOpen, map.spriteClose }, buttons.Take(3).Select(b => b.transform.GetChild(0).GetComponent<Image>().sprite));
        Assert.Equal("anim_2_sao", buttons[0].transform.GetChild(1).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).ToString());
        Assert.False(buttons[1].transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(buttons[1].transform.position, World.Get<GameObject>(map, "kingKong").transform.position);
        Assert.False(buttons[1].textLevel.activeSelf);
    }

    [Fact]
    public void OpenLevelMovesTheHeroAndLoadsItAClosedOneRefuses()
    {
        World.Start();
        PlayerPrefs.SetInt("ScenePlay2", 0);
        Host.Press("GameMenu.PlayGame");
        // Level 3 has no saved key here, so pressing it keeps the map open and writes no hero
        // position.
        Host.Press("GameMap.LoadScenePlay", "3");
        Assert.Equal("SceneMap", Scene());
        Assert.False(PlayerPrefs.HasKey("ButtonKingKong"));
        var kong = World.Get<GameObject>(GameMap.Instance, "kingKong");
        var target = Buttons()[1].transform.position;
        // Opening level 2 stores the zero-based button index 1 and moves the hero onto that
        // button, then ScenePlay2 loads.
        Host.Press("GameMap.LoadScenePlay", "2");
        Assert.Equal(target, kong.transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("ButtonKingKong"));
        Assert.Equal("ScenePlay2", Scene());
    }

    [Fact]
    public void MapDragPansWithinItsEndsAndBackHomeLoadsTheMenu()
    {
        World.Start();
        Host.Press("GameMenu.PlayGame");
        Engine.Frame();
        var camera = Camera.main.transform;
        Assert.Equal(0, camera.position.x, 3);
        // Dragging from right to left pans the camera right, to somewhere between 1 and 20.4.
        // Dragging back stops at x 0, the left end.
        Host.Do("drag 1200 360 100 360");
        Assert.InRange(camera.position.x, 1, 20.4f);
        Host.Do("drag 100 360 1200 360");
        Assert.Equal(0, camera.position.x, 3);
        Host.Press("GameMap.BackHome");
        Assert.Equal("SceneMenu", Scene());
    }

    [Fact]
    public void SoundsPlayByNameAndTheEffectVolumeReachesEverySource()
    {
        World.Start();
        var audio = AudioManager.Instance;
        // Music starts at 0.4 and effects at full volume. The name passed to Play differs in
        // spelling from the clip name that shows up in the log.
        Assert.Equal(0.4f, audio.musicSource.volume);
        Assert.Equal(1f, audio.audioSources[0].volume);
        audio.Play("clickBUTTON");
        Assert.True(World.Logged("sound ClickButton"));
        Host.Press("GameMenu.PlayGame");
        Engine.Run(1.1f);
        // The new effect volume reaches every source the map lists and is saved as EFFECT_VOLUME,
        // so the level loaded afterwards also starts at 0.5. Music stays at 0.4 throughout.
        audio.SetEffectVolume(0.5f);
        Assert.NotEmpty(GameMap.Instance.listAudioSource);
        Assert.All(GameMap.Instance.listAudioSource, s => Assert.Equal(0.5f, s.volume));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("EFFECT_VOLUME"));
        Host.Press("GameMap.LoadScenePlay", "1");
        Engine.Frame();
        Assert.All(GameManager.Instance.listAudioSource, s => Assert.Equal(0.5f, s.volume));
        audio.SetEffectVolume(0.2f);
        Assert.Equal(0.2f, World.Find<Girl>().GetComponent<AudioSource>().volume);
        Assert.Equal(0.4f, audio.musicSource.volume);
    }

    [Fact]
    public void MusicOffThenOnLandsOnItsDefaultAcrossRestarts()
    {
        // Reusing the returned data folder keeps PlayerPrefs across restarts. One toggle leaves
        // music at 0 after a restart, and a second toggle brings back the default of 0.4.
        string data = World.Start();
        World.PlayLevel();
        Host.Press("Canvas2GameController.PauseGame");
        Host.Press("Canvas2GameController.ClickButtonMusic");
        World.Start(data);
        Assert.Equal(0f, AudioManager.Instance.musicSource.volume);
        World.PlayLevel();
        Host.Press("Canvas2GameController.PauseGame");
        Host.Press("Canvas2GameController.ClickButtonMusic");
        World.Start(data);
        Assert.Equal(0.4f, AudioManager.Instance.musicSource.volume);
    }

    [Fact]
    public void PauseMenuPausesSwitchesSoundAndLeaves()
    {
        World.Start();
        World.PlayLevel();
        // The canvas captured here is read again after BackMap, so the same controller outlives
        // the scene changes.
        var canvas = Canvas2GameController.Instance;
        Assert.True(World.Get<GameObject>(canvas, "buttonPause").activeSelf);
        Host.Press("Canvas2GameController.PauseGame");
        Assert.Equal(GameState.Pause, GameManager.gameState);
        Assert.True(World.Panel("panelPause").activeSelf);
        // Sprite 0 of spriteButtonSound is shown while effects are on. Each ClickButtonSound flips
        // effectVolume between 1 and 0.
        Assert.Equal(World.Get<Sprite[]>(canvas, "spriteButtonSound")[0], World.Get<GameObject>(canvas, "buttonSound").GetComponent<Image>().sprite);
        Host.Press("Canvas2GameController.ClickButtonSound");
        Assert.Equal(0f, AudioManager.Instance.effectVolume);
        Host.Press("Canvas2GameController.ClickButtonSound");
        Assert.Equal(1f, AudioManager.Instance.effectVolume);
        Host.Press("Canvas2GameController.ContinueGame");
        Assert.Equal(GameState.Play, GameManager.gameState);
        Assert.False(World.Panel("panelPause").activeSelf);
        Host.Press("Canvas2GameController.PauseGame");
        // Reset reloads ScenePlay, the scene for level 1, with the pause panel closed again.
        Host.Press("Canvas2GameController.ResetLevelGame");
        Assert.Equal("ScenePlay", Scene());
        Assert.False(World.Panel("panelPause").activeSelf);
        Host.Press("Canvas2GameController.PauseGame");
        Host.Press("Canvas2GameController.BackMap");
        Assert.Equal("SceneMap", Scene());
        // The pause button is checked as hidden only after one frame on the map.
        Engine.Frame();
        Assert.False(World.Get<GameObject>(canvas, "buttonPause").activeSelf);
        Host.Press("GameMap.LoadScenePlay", "1");
        Host.Press("Canvas2GameController.PauseGame");
        Host.Press("Canvas2GameController.BackHome");
        Assert.Equal("SceneMenu", Scene());
    }
}
