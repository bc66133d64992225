/*
 * Exercises standalone helpers and example components one at a time. Each test starts a fresh
 * world, builds what it needs on new GameObjects or finds it in the loaded scene, and advances
 * simulated time through Engine.Frame or Engine.Run. It then checks positions, animation tracks or
 * lines in the engine log. Tests that change process-wide settings put them back before returning.
 */
using System;
using System.Globalization;
using Spine.Unity;
using Spine.Unity.Examples;
using UnityEngine;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Creates a new GameObject with the given name and returns the added component, so a test can
    /// drive one behaviour outside any scene object.
    /// </summary>
    static T Make<T>(string name = "Helper") where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void GameHelperOpensUrlsKnowsTheLanguageAndAsksTheJavaHelper()
    {
        World.Start();
        GameHelper.OpenUrl("http://a.example/");
        Assert.True(World.Logged("open URL http://a.example/"));
        // The UI culture is shared by the whole thread, so the old value is kept here and restored
        // below; otherwise later tests would run under Vietnamese or US English.
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("vi-VN");
        Assert.Equal("VI", GameHelper.GetLanguage());
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Assert.Equal("EN", GameHelper.GetLanguage());
        CultureInfo.CurrentUICulture = culture;
        GameHelper.ShareApp(Config.LINK_APP);
        Assert.True(World.Logged("share " + Config.LINK_APP));
        Assert.Equal(72, GameHelper.GetHeightBanner());
        Assert.Equal(1280, GameHelper.GetWidthBanner());
        // MODE_TEST and the environment variable outlive this test, so the finally block resets
        // both even if the assertion fails. With MODE_TEST at 1, the AdMob request is expected to
        // log the id taken from ADMOB_TEST_DEVICE.
        Environment.SetEnvironmentVariable("ADMOB_TEST_DEVICE", "admob-7");
        Config.MODE_TEST = 1;
        try
        {
            new AdsAdMob().RequestInterstitial();
            Assert.True(World.Logged("=====IdTest Admob: admob-7"));
        }
        finally
        {
            Config.MODE_TEST = 0;
            Environment.SetEnvironmentVariable("ADMOB_TEST_DEVICE", null);
        }
    }

    [Fact]
    public void ExplosionForcePushesAwayWeakerWithDistanceAndLiftsInTheSecondForm()
    {
        World.Start();
        var body = Make<Rigidbody2D>();
        body.transform.position = new Vector3(2, 0, 0);
        body.AddExplosionForce(10, Vector3.zero, 5);
        // The expected 6 equals 10 × (1 − 2/5): the force shrinks with the body's distance of 2
        // inside the radius of 5, and the check scales it by Time.fixedDeltaTime.
        Assert.Equal(6 * Time.fixedDeltaTime, body.velocity.x, 4);
        // Velocity is cleared so that the next check sees only the call with an upwards modifier
        // of 1.
        body.velocity = Vector2.zero;
        body.AddExplosionForce(10, Vector3.zero, 5, 1);
        Assert.Equal(8 * Time.fixedDeltaTime, body.velocity.y, 4);
    }

    [Fact]
    public void KongEntranceSoundsOnItsEventThenRests()
    {
        World.Start();
        var kong = World.Find<ImageLoveKong>().GetComponent<SkeletonGraphic>();
        // One simulated second covers the entrance and its sound event; afterwards track 1 must
        // hold the looping anim_nghi.
        Engine.Run(1);
        Assert.True(World.Logged("sound KingKongXuatHien"));
        Assert.Equal("anim_nghi", kong.AnimationState.GetCurrent(1).ToString());
        Assert.True(kong.AnimationState.GetCurrent(1).Loop);
    }

    [Fact]
    public void TimeDeactivateHidesAndTheEventDestroys()
    {
        World.Start();
        World.PlayLevel();
        GameManager.Instance.DisplayNumberAddScore();
        var text = BackGround.Instance.pointDisplayAddScore.GetChild(0).gameObject;
        // The text is still shown at 0.9 s and hidden by 1.1 s, so its timed deactivation falls
        // between those two times.
        Engine.Run(0.9f);
        Assert.True(text.activeSelf);
        Engine.Run(0.2f);
        Assert.False(text.activeSelf);
        var sign = Make<TimeDeactivateEvent>();
        sign.Deactivate();
        // Unity destroys objects at the end of a frame, and a destroyed object compares equal to
        // null through Unity's overloaded equality. That is why the frame runs before the check.
        Engine.Frame();
        Assert.True(sign.gameObject == null);
    }

    [Fact]
    public void ConstrainedCameraEasesTowardTheClampedTarget()
    {
        World.Start();
        var camera = Make<ConstrainedCamera>();
        camera.target = new GameObject("Target").transform;
        camera.target.position = new Vector3(20, 1, 0);
        camera.offset = new Vector3(0, 1, 0);
        camera.max = new Vector3(10, 10, 0);
        // After one frame the camera has covered a tenth of the way from the origin to the goal
        // (10, 2). The x value of 20 is clamped by max to 10, and y is 1 plus the offset of 1.
        Engine.Frame();
        Assert.Equal(1, camera.transform.position.x, 3);
        Assert.Equal(0.2f, camera.transform.position.y, 3);
    }

    [Fact]
    public void DraggableTransformFollowsTheMouseWhileDragged()
    {
        World.Start();
        var box = Make<DraggableTransform>();
        // The first frame records the starting mouse point; only after that is the box marked as
        // dragged.
        Input.mousePosition = new Vector3(640, 360, 0);
        Engine.Frame();
        Input.dragged = box.gameObject;
        Input.mousePosition = new Vector3(640 + 64, 360, 0);
        Engine.Frame();
        // 64 pixels of mouse travel give 0.96 world units, which is 0.015 per pixel.
        Assert.Equal(0.96f, box.transform.position.x, 3);
    }

    [Fact]
    public void BlinkPlaysOnTrackOneAfterItsDelay()
    {
        World.Start();
        var go = new GameObject("Spineboy");
        var skeleton = go.AddComponent<SkeletonAnimation>();
        var blink = go.AddComponent<SpineBlinkPlayer>();
        blink.blinkAnimation = new AnimationReferenceAsset { name = "blink" };
        // Equal minimum and maximum set the delay to exactly 0.5 s, so at 0.45 s track 1 is empty
        // and at 0.55 s the blink is on it.
        blink.minimumDelay = blink.maximumDelay = 0.5f;
        Engine.Run(0.45f);
        Assert.Null(skeleton.state.GetCurrent(1));
        Engine.Run(0.1f);
        Assert.Equal("blink", skeleton.state.GetCurrent(1).ToString());
    }

    [Fact]
    public void BeginnerInputSendsAxisFireAndJumpToItsModel()
    {
        World.Start();
        var input = Make<SpineboyBeginnerInput>();
        input.model = input.gameObject.AddComponent<SpineboyBeginnerModel>();
        // Fire1 is held for the whole 0.06 s run. Jump is added to buttonsDown instead and needs
        // only one frame to switch the model to Jumping.
        Input.axes["Horizontal"] = -1;
        Input.buttons.Add("Fire1");
        Engine.Run(0.06f);
        Assert.Equal(SpineBeginnerBodyState.Running, input.model.state);
        Assert.True(input.model.facingLeft);
        Assert.Equal(3, input.model.shots);
        Input.buttonsDown.Add("Jump");
        Engine.Frame();
        Assert.Equal(SpineBeginnerBodyState.Jumping, input.model.state);
    }
}
