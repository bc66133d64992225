/*
 * Xunit facts that play levels in the simulated world by tapping, touching and pressing buttons by
 * name, then step time with Engine.Frame or Engine.Run, or wait with World.Until. They assert on
 * the camera, the states of the hero and weapon, damage to items and monsters, scores, pooled
 * effects, panels and saved PlayerPrefs. Most start the world and play a level before acting.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// A tap point whose throw hits nothing; the game-over fact spends all three weapons on it.
    /// </summary>
    static readonly Vector3 Sky = new Vector3(-3, 5, 0);

    static ItemController Item() => World.Find<ItemController>();

    /// <summary>
    /// Name of the animation on track 0, or null when that track is empty.
    /// </summary>
    static string Animation(Component c) => c.GetComponent<SkeletonRenderer>().AnimationState.GetCurrent(0)?.ToString();

    [Fact]
    public void IntroZoomsToTheGirlPansToTheHeroAndStartsPlay()
    {
        World.Start();
        Host.Press("GameMenu.PlayGame");
        Host.Press("GameMap.LoadScenePlay", "1");
        // Starts above any size the intro reaches, so it ends as the tightest zoom seen. It must
        // dip below 3.2 on the girl before play begins back at 5.4, centred on the origin.
        float smallest = 9;
        Assert.True(World.Until(() =>
        {
            smallest = System.Math.Min(smallest, Camera.main.orthographicSize);
            return GameManager.gameState == GameState.Play;
        }));
        Assert.True(smallest < 3.2f);
        Assert.Equal(5.4f, Camera.main.orthographicSize, 3);
        // The cast through Vector2 drops z, so only x and y are compared.
        Assert.Equal(Vector3.zero, (Vector3)(Vector2)Camera.main.transform.position);
    }

    [Fact]
    public void TwoFingersZoomAndOneFingerPansWithinTheBackground()
    {
        World.Start();
        World.PlayLevel();
        // The touches started 440 and 840 apart (400 px) and are now 600 apart. The size therefore
        // goes from 5.4 to 5.4 * 400 / 600 = 3.6.
        Input.touches.Add(new Touch { position = new Vector2(340, 360), deltaPosition = new Vector2(-100, 0), phase = TouchPhase.Moved });
        Input.touches.Add(new Touch { position = new Vector2(940, 360), deltaPosition = new Vector2(100, 0), phase = TouchPhase.Moved });
        Engine.Frame();
        Assert.Equal(3.6f, Camera.main.orthographicSize, 2);
        // The drag pans right until the view's edge meets the background edge at 9.6. Half-width
        // is 3.6 * 16 / 9 = 6.4, so x stops at 3.2.
        Host.Do("drag 1200 360 100 360");
        float x = Camera.main.transform.position.x;
        Assert.Equal(9.6f - 3.6f * 16 / 9, x, 2);
        // Panning the camera does not throw the weapon.
        Assert.Equal(CharacterState.WeaponOnHand, Character.Instance.characterState);
    }

    [Fact]
    public void CameraFollowsTheWeaponAndShakesOnTheUltimate()
    {
        World.Start();
        World.PlayLevel();
        var camera = Camera.main;
        // Shrinking to size 3 and recomputing limits gives the camera room to follow the weapon.
        camera.orthographicSize = 3;
        CameraController.Instance.SetLimits();
        World.TapAt(Sky);
        Engine.Run(0.5f);
        // At size 3 the half-width is 3 * 16 / 9 ≈ 5.33, so x is clamped to ±(9.6 - 5.33) ≈ ±4.27.
        Assert.Equal(Mathf.Clamp(Character.Instance.weapon.transform.position.x, -4.27f, 4.27f), camera.transform.position.x, 1);
        Assert.True(World.Until(() => Character.Instance.characterState == CharacterState.WeaponOnHand));
        var before = camera.transform.position;
        // The ultimate is fired directly; one frame of shake is enough to move the camera.
        Character.OnUltimateDelegate();
        Engine.Frame();
        Assert.NotEqual(before, camera.transform.position);
    }

    [Fact]
    public void TapThrowsTheWeaponThenTheHeroTakesTheNextOne()
    {
        World.Start();
        World.PlayLevel();
        var hero = Character.Instance;
        var bomb = hero.weapon;
        World.TapAt(Sky);
        // A skill press while the bomb flies leaves the flight as it is.
        Host.Press("GameManager.ClickButtonSkill", "2");
        Assert.Equal(CharacterState.WeaponFlying, hero.characterState);
        Assert.Equal(WeaponState.Moving, bomb.weaponState);
        Assert.True(bomb.spriteRenderer.enabled);
        Assert.True(World.Logged("sound Nem"));
        Assert.Equal("anim_nem_bom", Animation(hero));
        // The bomb goes off (BomNo) and the hero is holding again within the limit.
        Assert.True(World.Until(() => hero.characterState == CharacterState.WeaponOnHand, 4));
        Assert.True(World.Logged("sound BomNo"));
        Assert.Equal(1, GameManager.Instance.buttonSkillCurrent.numberSkill);
        Assert.IsType<Boomb>(hero.weapon);
        Assert.Equal("anim_dung_im", Animation(hero));
        // Pressing skill 2 while holding swaps the Boomb for a plain Weapon.
        Host.Press("GameManager.ClickButtonSkill", "2");
        Assert.IsType<Weapon>(hero.weapon);
    }

    [Fact]
    public void ItemSpriteChangesAtItsThresholdsAndBreaksAtZero()
    {
        World.Start();
        World.PlayLevel();
        var item = Item();
        var sprite = item.GetComponent<SpriteRenderer>();
        // forceNeeded starts at 150: a hit of 60 leaves 90 and shows spriteChange2, then 50 more
        // leaves 40 and shows spriteChange1.
        item.CollisionBoom(60);
        Assert.Equal(World.Get<Sprite>(item, "spriteChange2"), sprite.sprite);
        item.CollisionBoom(50);
        Assert.Equal(World.Get<Sprite>(item, "spriteChange1"), sprite.sprite);
        // 40 more leaves 0: the item deactivates, plays VoGo, scores 100 and takes an effect from
        // pool 5.
        item.CollisionBoom(40);
        Assert.False(item.gameObject.activeSelf);
        Assert.True(World.Logged("sound VoGo"));
        Assert.Equal(100, GameManager.Instance.score);
        Assert.Contains(World.Pool(5), e => e.activeSelf);
    }

    [Fact]
    public void AHardHitBreaksTheItemWithTheHittersSoundAndSmoke()
    {
        World.Start();
        World.PlayLevel();
        // Selects skill 2, the stone, whose hit on the item at this point breaks it in one throw.
        Host.Press("GameManager.ClickButtonSkill", "2");
        var item = Item();
        World.TapAt(new Vector3(-0.5f, -1.3f, 0));
        Engine.Run(0.5f);
        Assert.False(item.gameObject.activeSelf);
        Assert.True(World.Logged("sound VaChamBom"));
        // Exactly one smoke from pool 10 is active, scaled to 1.5.
        var smoke = World.Pool(10).Single(e => e.activeSelf);
        Assert.Equal(1.5f, smoke.transform.localScale.x);
        Assert.Equal("SCORE: 100", Canvas2GameController.Instance.textScore.text);
    }

    [Fact]
    public void BombGoesOffASecondAfterItsFirstHitAndReturnsToThePool()
    {
        World.Start();
        World.PlayLevel();
        var bomb = Character.Instance.weapon;
        var monster = World.Find<Monsters>();
        World.TapAt(new Vector3(-0.5f, -1.3f, 0));
        // After 0.8 s the bomb has hit and shows its effect but has not exploded. It goes off
        // after another 0.8 s, about a second after the hit.
        Engine.Run(0.8f);
        Assert.True(bomb.GetComponent<Animator>().GetBool("IsEffectBoomb"));
        Assert.False(World.Logged("sound BomNo"));
        Engine.Run(0.8f);
        Assert.True(World.Logged("sound BomNo"));
        // The blast scores 300, returns the bomb to Idle, takes an effect from pool 9 and damages
        // the monster.
        Assert.Equal(300, GameManager.Instance.score);
        Assert.Equal(WeaponState.Idle, bomb.weaponState);
        Assert.Contains(World.Pool(9), e => e.activeSelf);
        Assert.True(monster.forceNeeded < 100);
    }

    [Fact]
    public void BombDamageFallsWithDistance()
    {
        World.Start();
        World.PlayLevel();
        var item = Item();
        float Damage(float distance)
        {
            // Each call resets the item to 150 and places the bomb the given distance to its left.
            item.Reset();
            var bomb = Character.Instance.weapon;
            bomb.transform.position = item.transform.position + new Vector3(-distance, 0, 0);
            bomb.weaponState = WeaponState.Moving;
            // Backdating the throw by four seconds makes the bomb due, so the single frame applies
            // its blast.
            Character.Instance.TimeSinceThrown = Time.time - 4;
            Engine.Frame();
            // Resetting the hero gives the next call a fresh weapon.
            Character.Instance.Reset();
            return 150 - item.forceNeeded;
        }
        // The blast at 2 units must take more than at 2.8, and both must take something.
        float near = Damage(2), far = Damage(2.8f);
        Assert.True(near > far && far > 0, near + " " + far);
    }

    [Fact]
    public void AKilledMonsterExplodesAndDamagesWhatIsNear()
    {
        World.Start();
        World.PlayLevel();
        Host.Press("GameManager.ClickButtonSkill", "2");
        var monster = World.Find<Monster1>();
        var item = Item();
        var stone = Character.Instance.weapon.GetComponent<Rigidbody2D>();
        // The stone is dropped from 2 units above the monster at 15 units/s, not thrown.
        stone.transform.position = monster.transform.position + new Vector3(0, 2, 0);
        stone.isKinematic = false;
        stone.velocity = new Vector2(0, -15);
        Engine.Run(0.6f);
        Assert.False(monster.gameObject.activeSelf);
        Assert.True(World.Logged("sound BomNo"));
        // The monster's blast damages the nearby item without breaking it.
        Assert.True(item.gameObject.activeSelf && item.forceNeeded < 150);
        Assert.True(GameManager.Instance.score >= 100);
    }

    [Fact]
    public void BrokenRopeDropsTheGirlWhoLandsScoresAndCompletesTheLevel()
    {
        World.Start();
        World.PlayLevel();
        // A tap at (5, 5) breaks the rope; the Cord is gone and the girl falls.
        World.TapAt(new Vector3(5, 5, 0));
        Assert.True(World.Until(() => Girl.Instance.isBreakWire, 2));
        Assert.False(World.Find<Cord>() != null);
        Assert.True(World.Until(() => GameManager.gameState == GameState.Complete, 5));
        Assert.True(World.Logged("sound RoiXuongDat"));
        // The platform shows anim_dung once the girl has landed.
        Assert.Equal("anim_dung", Animation(World.Find<PlatformNay>()));
        Assert.True(GameManager.Instance.score >= 1000);
    }

    [Fact]
    public void TheThrowThatCompletesTheLevelIsUsedAndEarnsNoBonus()
    {
        World.Start();
        World.PlayLevel();
        Host.Press("GameManager.ClickButtonSkill", "2");
        var stone = GameManager.Instance.buttonSkillCurrent;
        World.TapAt(new Vector3(5, 5, 0));
        Assert.True(World.Until(() => World.Panel("panelGameComplete").activeSelf, 12));
        // The stone that completed the level is counted as used, both in numberSkill and in its
        // label.
        Assert.Equal(0, stone.numberSkill);
        Assert.Equal("0", stone.GetComponentInChildren<Text>().text);
        Assert.Equal("+2000", BackGround.Instance.pointDisplayAddScore.GetChild(0).GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void FullPowerFiresTheUltimateThatShakesItemsAndMonsters()
    {
        World.Start();
        World.PlayLevel();
        var item = Item();
        var monster = World.Find<Monsters>();
        // Filling the power alone does not shake anything.
        GameManager.Instance.SetScore_NumberPower(200);
        Assert.Equal(0f, World.Get<float>(item, "timeShake"));
        // OnPower fires the ultimate, which empties power and sets a 0.1 s shake on the item and
        // the monster.
        EventFramework.EventDispatcherExtension.PostEvent(monster, EventFramework.EventID.OnPower, 100);
        Assert.Equal(0, Character.Instance.numberPower);
        Assert.Equal(0.1f, World.Get<float>(item, "timeShake"));
        Assert.Equal(0.1f, World.Get<float>(monster, "timeShake"));
    }

    [Fact]
    public void CompleteAddsTheBonusPaysTheStarsAndOpensTheNextLevel()
    {
        World.Start();
        World.PlayLevel();
        // A hit of 150 breaks the rope at once.
        World.Find<Cord>().CollisionBoom(150);
        Assert.True(World.Until(() => World.Panel("panelGameComplete").activeSelf, 12));
        Assert.Equal("+2000", BackGround.Instance.pointDisplayAddScore.GetChild(0).GetChild(0).GetComponent<Text>().text);
        // The count-up text must finish and 3 coins be saved before the totals are checked.
        Assert.True(World.Until(() => !GameManager.Instance.isTextComplete && PlayerPrefs.GetInt("Coin") == 3, 5));
        Assert.Equal(3, GameManager.Instance.numberStars);
        Assert.Equal("4000", World.Get<Text>(Canvas2GameController.Instance, "textScoreComplete").text);
        Assert.Equal(3, PlayerPrefs.GetInt("ScenePlay"));
        Assert.False(World.Find<AdsManager>().isShowBanner);
        // NextMap loads the next level's scene and saves ButtonKingKong as 1.
        Host.Press("Canvas2GameController.NextMap");
        Assert.Equal("ScenePlay2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("ButtonKingKong"));
    }

    [Fact]
    public void TheLastLevelShowsTheEndPanel()
    {
        World.Start();
        // Resets the saved entry for level 10 before that level is played.
        PlayerPrefs.SetInt("ScenePlay10", 0);
        World.PlayLevel("10");
        World.Find<Cord>().CollisionBoom(150);
        Assert.True(World.Until(() => World.Panel("panelGameComplete").activeSelf, 12));
        // On the last level NextMap shows panelEnd instead of loading a scene, and BackMap returns
        // to the map.
        Host.Press("Canvas2GameController.NextMap");
        Assert.True(World.Panel("panelEnd").activeSelf);
        Host.Press("Canvas2GameController.BackMap");
        Assert.Equal("SceneMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LastWeaponMissingShowsGameOverAndResetRetries()
    {
        World.Start();
        World.PlayLevel();
        // Each throw waits for the hero to hold a weapon again; the third miss ends the game.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(World.Until(() => Character.Instance.isBecame));
            World.TapAt(Sky);
        }
        Assert.True(World.Until(() => World.Panel("panelGameOver").activeSelf));
        Assert.True(World.Logged("sound GameOver"));
        Host.Press("Canvas2GameController.ResetLevelGame");
        Engine.Frame();
        Assert.False(World.Panel("panelGameOver").activeSelf);
        // Retrying restores the skill count to 2.
        Assert.Equal(2, GameManager.Instance.buttonSkillCurrent.numberSkill);
    }

    [Fact]
    public void PooledEffectsPlayOnceGrowWhenEmptyAndResetClearsThem()
    {
        World.Start();
        var pools = ObjectPools.Instance;
        // Three requests from pool 3 grow it to three entries.
        var effects = Enumerable.Range(0, 3).Select(_ => pools.GetPooledObject(3, Vector3.zero, Quaternion.identity)).ToList();
        Assert.Equal(3, World.Pool(3).Count);
        // Once its Spine animation completes, the effect deactivates itself.
        effects[0].GetComponent<AnimationSpineComplete>().PlayAnimation("animation");
        Engine.Run(0.6f);
        Assert.False(effects[0].activeSelf);
        // Resetting the pools deactivates every pooled effect.
        pools.ResetObjectPools();
        Assert.DoesNotContain(World.Pool(3), e => e.activeSelf);
    }

    [Fact]
    public void WaterSplashesWhatFallsInAndTheBackgroundScrolls()
    {
        World.Start();
        World.PlayLevel();
        var bg = World.Get<GameObject>(BackGround.Instance, "bg_1").transform;
        float x = bg.position.x;
        // Moving the item over the water makes it fall in, play NuocBan and take a splash from
        // pool 4.
        Item().transform.position = new Vector3(8, -4, 0);
        Assert.True(World.Until(() => World.Logged("sound NuocBan"), 2));
        Assert.Contains(World.Pool(4), e => e.activeSelf);
        // The background has scrolled left meanwhile.
        Assert.True(bg.position.x < x);
    }
}
