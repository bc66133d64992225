/*
 * Checks game rules inside a running level: star thresholds and unlocking, running out of skill
 * buttons, the broken-rope exception to game over, and how far the event dispatcher reaches within
 * a scene.
 */
using System.Collections.Generic;
using EventFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void StarsFollowTheLevelThresholdsAndUnlockTheNextLevel()
    {
        World.Start();
        World.PlayLevel();
        var game = GameManager.Instance;
        // A score of 1000 gives 1 star, 2600 gives 3 and 1500 gives 2. ScenePlay stays at 3 after
        // the lower result, and a ScenePlay2 key at 0 opens the next level.
        foreach (var (score, stars) in new[] { (1000, 1), (2600, 3), (1500, 2) })
        {
            game.score = score;
            game.GetNumberStarsLevel();
            Assert.Equal(stars, game.numberStars);
        }
        Assert.Equal(3, PlayerPrefs.GetInt("ScenePlay"));
        Assert.True(PlayerPrefs.HasKey("ScenePlay2"));
        Assert.Equal(0, PlayerPrefs.GetInt("ScenePlay2"));
    }

    [Fact]
    public void ChangeButtonSkillCountsDownMovesOnAndLosesTheLevel()
    {
        World.Start();
        World.PlayLevel();
        var game = GameManager.Instance;
        // After the first call the bomb button shows 1. The second call switches it to spriteOut
        // and moves on to the button at index 1. The third call leaves no button and shows game
        // over.
        var bomb = game.buttonSkillCurrent;
        game.ChangeButtonSkill();
        Assert.Equal("1", bomb.GetComponentInChildren<Text>().text);
        game.ChangeButtonSkill();
        Assert.Equal(bomb.spriteOut, bomb.GetComponent<Image>().sprite);
        Assert.Equal(1, game.buttonSkillCurrent.indexWeapon);
        Assert.IsNotType<Boomb>(Character.Instance.weapon);
        game.ChangeButtonSkill();
        Assert.Null(game.buttonSkillCurrent);
        Assert.True(World.Panel("panelGameOver").activeSelf);
    }

    [Fact]
    public void NoGameOverOnceTheRopeBroke()
    {
        World.Start();
        World.PlayLevel();
        // A hit of 1000 breaks the rope, and after that the same three skill changes no longer end
        // the game.
        World.Find<Cord>().CollisionBoom(1000);
        Assert.True(Girl.Instance.isBreakWire);
        for (int i = 0; i < 3; i++)
        {
            GameManager.Instance.ChangeButtonSkill();
        }
        Assert.False(World.Panel("panelGameOver").activeSelf);
    }

    [Fact]
    public void DispatcherDeliversToEveryListenerOfTheSceneOnly()
    {
        World.Start();
        var got = new List<object>();
        var menu = World.Find<GameMenu>();
        menu.RegisterListener(EventID.OnPower, p => got.Add(p));
        menu.RegisterListener(EventID.OnPower, p => got.Add(p));
        menu.PostEvent(EventID.OnPower, 7);
        Assert.Equal(new object[] { 7, 7 }, got);
        Host.Press("GameMenu.PlayGame");
        // After the map loads, posting on it reaches neither menu listener, so the count stays at
        // 2.
        World.Find<GameMap>().PostEvent(EventID.OnPower, 8);
        Assert.Equal(2, got.Count);
    }
}
