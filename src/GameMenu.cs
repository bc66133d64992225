/*
 * Runs the main menu. It loads the saved coin balance, shows a reward button on a two-hour
 * cooldown, spawns flying coin images for that reward and for rewarded videos, and builds buttons
 * for the entries in LevelGame.listApp. Coins are credited when each ImageCoin reaches imageCoin,
 * not when the coins are spawned. The cooldown end time is kept in ticks in PlayerPrefs so it
 * survives restarts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMenu : Singleton<GameMenu>
{
    [HideInInspector]
    public int coin;
    public Text textCoin;

    [SerializeField]
    private GameObject imageCoin;

    [SerializeField]
    private GameObject ScroviewGeneratorOtherApp;
    [SerializeField]
    private GameObject GeneratorOtherApp;
    [SerializeField]
    private GameObject ButtonOtherApp;

    [Header("Hop qua + xem video")]
    private long mTimeStart;

    [SerializeField]
    private Transform positionGeneratorCoinHopQua;
    [SerializeField]
    private int numberCoinHopQua;

    [SerializeField]
    private Transform positionGeneratorCoinBaseVideo;

    [SerializeField]
    private int numberCoinBaseVideo;

    [SerializeField]
    private Text textTimeReward;

    /// <summary>
    /// True while the cooldown is running, which blocks Reward.
    /// </summary>
    private bool isReward = false;

    [SerializeField]
    private GameObject buttonReward;
    [SerializeField]
    private GameObject imageRewardHide;
    [SerializeField]
    private GameObject objectCoin;


    // Use this for initialization
    void Awake()
    {
        if(PlayerPrefs.HasKey("TimeStartReward"))
        {
            // PlayerPrefs has no long type, so the tick count is stored as a string. Int64.Parse
            // throws if that string is not a number.
            mTimeStart = Int64.Parse(PlayerPrefs.GetString("TimeStartReward"));

        } else {
            mTimeStart = 0;
        }
    }

    void Start()
    {
        Camera.main.orthographicSize = Singleton<BackGround>.Instance.getSizeCamera();
        if (!PlayerPrefs.HasKey("Coin"))
        {
            coin = 0;

        } else
        {
            coin = PlayerPrefs.GetInt("Coin");
        }
        textCoin.text = coin.ToString();
        // These are plain assignments, so they replace any handlers set elsewhere, and the start
        // and close callbacks are cleared.
        AdsManager.OnRewardBasedVideo = OnRewardBasedVideo;
        AdsManager.OnStartBasedVideo = null;
        AdsManager.OnCloseBasedVideo = null;

        if (Singleton<Canvas2GameController>.Instance != null)
        {
            Singleton<Canvas2GameController>.Instance.InSceneNotPlay();
        }

        StartCoroutine(GeneratorOtherApps());
    }


    void Update()
    {
        long currentTime = System.DateTime.Now.Ticks;
        // This is the remaining cooldown in 100 ns ticks; zero or less means the reward is
        // available.
        long d = mTimeStart - currentTime;
        if (d > 0)
        {
            var timeSpan = new TimeSpan(d);

            // Example: 45,000,000,000 ticks is 4500 s, which shows "01:15:00". Hours fits here
            // because the cooldown never exceeds two hours.
            textTimeReward.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00")
                + ":" + timeSpan.Seconds.ToString("00");

            isReward = true;
            imageRewardHide.SetActive(true);
            buttonReward.SetActive(false);

        }

        if (d <= 0)
        {
            isReward = false;
            imageRewardHide.SetActive(false);
            buttonReward.SetActive(true);
        }

    }

    public void PlayGame()
    {
        Singleton<AudioManager>.Instance.Play("ClickButton");
        SceneManager.LoadScene("SceneMap");
    }

    public void RateApp()
    {
        Singleton<AudioManager>.Instance.Play("ClickButton");
        GameHelper.OpenUrl(Config.LINK_APP);
    }

    public IEnumerator GeneratorOtherApps()
    {
        if (Singleton<LevelGame>.Instance.listApp.Count > 0)
        {
            ScroviewGeneratorOtherApp.SetActive(true);
        }

        // Count is re-read each pass, so entries appended while this runs are also shown, one
        // button every 0.1 s.
        for (int i = 0; i < Singleton<LevelGame>.Instance.listApp.Count; i++)
        {
            yield return new WaitForSeconds(0.1f);
            ModelApp item = Singleton<LevelGame>.Instance.listApp[i];
            GameObject newObject = Instantiate(ButtonOtherApp, GeneratorOtherApp.transform);
            newObject.GetComponent<ButtonGameOtherApp>().SetParam(item.link, item.img);
            newObject.GetComponentInChildren<Text>().text = Singleton<LevelGame>.Instance.listApp[i].name;
            
        }
    }

    IEnumerator GeneratorImageCoin(int n, Transform theTransform)
    {
        // Spawns n coins 0.2 s apart under theTransform, each flying toward imageCoin; n of 0
        // spawns none.
        for (int i = 0; i < n; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject newObjectCoin = Instantiate(objectCoin, theTransform);
            newObjectCoin.GetComponent<ImageCoin>().target = imageCoin;
        }
    }

    public void Reward()
    {
        if (!isReward)
        {
            Singleton<AudioManager>.Instance.Play("ClickButton");
            // This refreshes the label with the current balance; the new coins are added as each
            // ImageCoin arrives.
            textCoin.text = coin.ToString();
            imageRewardHide.SetActive(true);
            buttonReward.SetActive(false);

            // Ticks are 100 ns, so this adds 7200 s. The value is saved at once so the cooldown
            // survives a restart.
            mTimeStart = System.DateTime.Now.Ticks + 72000000000L; // 2h
            PlayerPrefs.SetString("TimeStartReward", mTimeStart.ToString());

            StartCoroutine(GeneratorImageCoin(numberCoinHopQua, positionGeneratorCoinHopQua));
        }
    }

    public void ShowRewardBasedVideo()
    {
        Singleton<AudioManager>.Instance.Play("ClickButton");
        Singleton<AdsManager>.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// Called by AdsManager after a rewarded video; it spawns that reward's coins.
    /// </summary>
    void OnRewardBasedVideo()
    {
        StartCoroutine(GeneratorImageCoin(numberCoinBaseVideo, positionGeneratorCoinBaseVideo));
    }
}
