/*
 * Covers the main menu: the coin display, the timed free gift, the rewarded video, rating, the
 * other-apps list with its image cache, the update dialog and the promotion dialog. Restarts that
 * pass in the data folder returned by World.Start keep saved coins, countdowns and cached images,
 * which models a player reopening the game. Network behaviour is checked through request and URL
 * lines written to Engine.log. The server address is switched to make requests fail.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Parses the menu's coin text, so it throws if that text is not a plain integer.
    /// </summary>
    static int Coins() => int.Parse(GameMenu.Instance.textCoin.text);

    /// <summary>
    /// Makes a round trip to the map and then runs one simulated second back on the menu; tests use
    /// it to see whether the menu repeats its requests.
    /// </summary>
    static void VisitMapAndBack()
    {
        Host.Press("GameMenu.PlayGame");
        Host.Press("GameMap.BackHome");
        Engine.Run(1);
    }

    [Fact]
    public void MenuShowsTheSavedCoins()
    {
        string data = World.Start();
        Assert.Equal(0, Coins());
        PlayerPrefs.SetInt("Coin", 12);
        World.Start(data);
        Assert.Equal(12, Coins());
    }

    [Fact]
    public void FreeGiftPaysThenCountsDownAcrossARestart()
    {
        string data = World.Start();
        Host.Press("GameMenu.Reward");
        // The reward arrives over several frames, so World.Until waits for 10 coins. The countdown
        // then reads just under two hours and the button is hidden.
        Assert.True(World.Until(() => Coins() == 10));
        Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
        Assert.StartsWith("01:59:", World.Get<Text>(GameMenu.Instance, "textTimeReward").text);
        Assert.False(World.Get<GameObject>(GameMenu.Instance, "buttonReward").activeSelf);
        // After a restart on the same data the button stays hidden and the countdown carries on,
        // so the countdown survives in saved data.
        World.Start(data);
        Assert.False(World.Get<GameObject>(GameMenu.Instance, "buttonReward").activeSelf);
        Assert.StartsWith("01:59:", World.Get<Text>(GameMenu.Instance, "textTimeReward").text);
    }

    [Fact]
    public void FreeGiftIsRefusedDuringTheCountdown()
    {
        World.Start();
        Host.Press("GameMenu.Reward");
        World.Until(() => Coins() == 10);
        // Calling Reward directly gets past the hidden button, yet three seconds later the coins
        // are still 10.
        GameMenu.Instance.Reward();
        Engine.Run(3);
        Assert.Equal(10, Coins());
    }

    [Fact]
    public void WatchedVideoPaysItsCoins()
    {
        World.Start();
        Host.Press("GameMenu.ShowRewardBasedVideo");
        Assert.True(World.Until(() => Coins() == 20));
        // Either wording of the video-shown log line is accepted.
        Assert.Contains(Engine.log, l => l.EndsWith("shown rewardedVideo") || l.EndsWith("rewarded video shown"));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        World.Start();
        Host.Press("GameMenu.RateApp");
        Assert.True(World.Logged("open URL " + Config.LINK_APP));
    }

    [Fact]
    public void PlayClicksAndLoadsTheMap()
    {
        World.Start();
        Host.Press("GameMenu.PlayGame");
        Assert.True(World.Logged("sound ClickButton"));
        Assert.NotNull(World.Find<GameMap>());
    }

    [Fact]
    public void OtherAppsGetButtonsWithImagesCachedOnce()
    {
        World.Start();
        Assert.Equal(new[] { "Jungle Run", "Stone Puzzle" }, LevelGame.Instance.listApp.Select(a => a.name));
        var buttons = Object.FindObjectsOfType<ButtonGameOtherApp>();
        Assert.Equal(new[] { "Jungle Run", "Stone Puzzle" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
        // The icon sprite keeps the downloaded width of 128 pixels, and three files are expected
        // in the Images cache folder after start-up.
        Assert.Equal(128, buttons[0].GetComponent<Image>().sprite.rect.width);
        Assert.Equal(3, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Images")).Length);
        VisitMapAndBack();
        // After the revisit, the two icon URLs appear twice in the log in total, so going back to
        // the menu does not fetch them again. The second button still gets its sprite.
        Assert.Equal(2, Engine.log.Count(l => l.Contains("/images/jungle-run.png")) + Engine.log.Count(l => l.Contains("/images/stone-puzzle.png")));
        Assert.NotNull(Object.FindObjectsOfType<ButtonGameOtherApp>()[1].GetComponent<Image>().sprite);
        Host.Press("ButtonGameOtherApp.Onclick", "Stone Puzzle");
        Assert.True(World.Logged("open URL http://portal-two.example:7982/apps/stone-puzzle"));
    }

    [Fact]
    public void AServerErrorLeavesTheListEmptyAndALaterVisitAsksAgain()
    {
        // Nothing listens on port 9, so the app-list request fails. Pointing requests back at
        // World.Server and revisiting then fills both the list and the buttons.
        World.Start(server: "127.0.0.1:9");
        Assert.Empty(LevelGame.Instance.listApp);
        Assert.Empty(Object.FindObjectsOfType<ButtonGameOtherApp>());
        UnityEngine.Networking.UnityWebRequest.server = World.Server;
        VisitMapAndBack();
        Assert.Equal(2, LevelGame.Instance.listApp.Count);
        Assert.Equal(2, Object.FindObjectsOfType<ButtonGameOtherApp>().Length);
    }

    [Fact]
    public void AFailedImageRequestLeavesTheNextOneServed()
    {
        World.Start();
        string served = null, failed = null;
        var owner = GameMenu.Instance.gameObject;
        // The missing image is queued first. Its callback must never fire, and the second request
        // must still be served with its file written.
        ImageLoader.Instance.AddImage(new ImageLoaderModel("http://portal-two.example:7982/images/missing.png", f => failed = f, owner));
        ImageLoader.Instance.AddImage(new ImageLoaderModel("http://portal-one.example:7982/images/promotion.png?copy", f => served = f, owner));
        Engine.Run(0.5f);
        Assert.Null(failed);
        Assert.True(File.Exists(served));
    }

    [Fact]
    public void UpdateDialogShowsOnTheFirstVisitAndOpensTheLink()
    {
        World.Start();
        var dialogs = DialogManager.Instance;
        Assert.True(dialogs.dialogPBM.activeSelf);
        Assert.Equal("A new version is ready. Update now?", World.Get<Text>(dialogs, "textDialogPBM").text);
        Host.Press("DialogManager.UpdatePBM");
        Assert.True(World.Logged("open URL http://updates.example:7982/download/game"));
        Assert.False(dialogs.dialogPBM.activeSelf);
        VisitMapAndBack();
        Assert.False(DialogManager.Instance.dialogPBM.activeSelf);
        // The version check is requested once across both menu visits, and the dialog does not
        // come back.
        Assert.Single(Engine.log, l => l.Contains("getverupdate"));
    }

    [Fact]
    public void PromotionShowsOnTheNextStartSizedToTheScreen()
    {
        // No promotion appears on the first start. It appears on the next start with the same
        // data, with its 600-pixel image sized to 1080 by 720.
        string data = World.Start();
        Assert.False(DialogManager.Instance.dialogAds.activeSelf);
        World.Start(data);
        var dialogs = DialogManager.Instance;
        Assert.True(dialogs.dialogAds.activeSelf);
        var image = dialogs.dialogAds.GetComponentInChildren<Image>();
        Assert.Equal(600, image.sprite.rect.width);
        Assert.Equal(new Vector2(1080, 720), image.GetComponent<RectTransform>().sizeDelta);
        Host.Press("DialogManager.OpenUrlAds");
        Assert.True(World.Logged("open URL http://portal-one.example:7982/promotion"));
        Assert.False(dialogs.dialogAds.activeSelf);
    }
}
