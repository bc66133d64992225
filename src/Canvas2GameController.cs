/*
 * Runs the in-game UI as one persistent singleton that survives scene loads. It loads and saves
 * the coin count, runs the pause panel with music and sound toggles, and plays the Spine
 * animations for game over and level complete. After the complete animation ends it sets
 * GameManager.isTextComplete, and the score count-up then adds the stars as coins. The scene
 * buttons call Reset before loading, so panels, animations and score texts start fresh in the next
 * scene.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Canvas2GameController : Singleton<Canvas2GameController>
{
  [SerializeField]
  private Text textCoin;

  [SerializeField]
  public Text textScore;

  [SerializeField]
  private GameObject imageCoin;

  [SerializeField]
  private GameObject panelPause;

  [SerializeField]
  private GameObject buttonPause;

  [SerializeField]
  private GameObject buttonMusic;

  [SerializeField]
  private GameObject buttonSound;

  [SerializeField]
  private Sprite[] spriteButtonMusic;

  [SerializeField]
  private Sprite[] spriteButtonSound;

  /// <summary>
  /// Mirrors whether music is on; PauseGame refreshes it from the volume, and the music toggle
  /// flips it.
  /// </summary>
  private bool isShowMusic;

  /// <summary>
  /// Mirrors whether effects are on, kept the same way as isShowMusic.
  /// </summary>
  private bool isShowSound;

  [Header("GameComplete")]
  [SerializeField]
  private GameObject panelGameComplete;
  
  [SerializeField]
  private GameObject anmGameComplete;

  [SerializeField]
  private string[] nameAnimationComplete;

  [SerializeField]
  private GameObject anmGameComplete2;

  /// <summary>
  /// Value shown by the complete score count-up, clamped to GameManager.score and set back to 0 by
  /// Reset.
  /// </summary>
  private float scoreComplete;

  /// <summary>
  /// Rough seconds the count-up takes to reach the full score.
  /// </summary>
  private float textBaseScoreIncreaseAnimationSpeed = 1f;

  [HideInInspector]
  public int numberStars;

  [SerializeField]
  private string[] nameSlotStars;

  [SerializeField]
  private Text textScoreComplete;
  
  /// <summary>
  /// PlayerPrefs key for the map button index where GameMap places its marker.
  /// </summary>
  [HideInInspector]
  public static string buttonKingKong = "ButtonKingKong";

  [Header("GameOver")]
  private float delayGameOver;

  private bool isGameOver;

  [SerializeField]
  private GameObject anmGameOver;
  
  [SerializeField]
  private GameObject anmGameOver2;

  [SerializeField]
  private GameObject panelGameOver;
  
  [SerializeField]
  private GameObject panelEnd;
  
  /// <summary>
  /// Level index that counts as the last one; NextMap shows the end panel there and loads nothing.
  /// </summary>
  [SerializeField]
  private int indexButtonMax = 9;

  private int coin;

  private void Awake()
  {
    // The first instance is kept across scene loads; a later copy in a new scene destroys itself,
    // so the saved references stay on the original.
    if (Singleton<Canvas2GameController>.instance == null)
    {
      Singleton<Canvas2GameController>.instance = this;
      DontDestroyOnLoad(gameObject);
    }
    else if (Singleton<Canvas2GameController>.instance != null)
      Destroy(gameObject);
  }

  private void Start()
  {
    if (!PlayerPrefs.HasKey("Coin"))
      coin = 0;
    else
      coin = PlayerPrefs.GetInt("Coin");
    textCoin.text = coin.ToString();
  }

  public void PauseGame()
  {
    GameManager.gameState = GameState.Pause;
    Singleton<AudioManager>.Instance.Play("ClickButton");
    panelPause.SetActive(true);
    // Button sprites follow the current volumes: index 0 marks on and index 1 marks off.
    if (Singleton<AudioManager>.Instance.GetMusicVolume() > 0f)
    {
      buttonMusic.GetComponent<Image>().sprite = spriteButtonMusic[0];
      isShowMusic = true;
    }
    else
    {
      buttonMusic.GetComponent<Image>().sprite = spriteButtonMusic[1];
      isShowMusic = false;
    }
    if (Singleton<AudioManager>.Instance.GetEffectVolume() > 0f)
    {
      buttonSound.GetComponent<Image>().sprite = spriteButtonSound[0];
      isShowSound = true;
    }
    else
    {
      buttonSound.GetComponent<Image>().sprite = spriteButtonSound[1];
      isShowSound = false;
    }
  }

  public void ContinueGame()
  {
    GameManager.gameState = GameState.Play;
    Singleton<AudioManager>.Instance.Play("ClickButton");
    panelPause.SetActive(false);
  }

  public void ClickButtonMusic()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    if (isShowMusic)
    {
      isShowMusic = false;
      buttonMusic.GetComponent<Image>().sprite = spriteButtonMusic[1];
      Singleton<AudioManager>.Instance.SetMusicVolume(0f);
    }
    else
    {
      isShowMusic = true;
      buttonMusic.GetComponent<Image>().sprite = spriteButtonMusic[0];
      // Turning music back on restores AudioManager.musicVolumeDefault, not the last volume used.
      Singleton<AudioManager>.Instance.SetMusicVolume(AudioManager.musicVolumeDefault);
    }
  }

  public void ClickButtonSound()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    if (isShowSound)
    {
      isShowSound = false;
      buttonSound.GetComponent<Image>().sprite = spriteButtonSound[1];
      Singleton<AudioManager>.Instance.SetEffectVolume(0f);
    }
    else
    {
      isShowSound = true;
      buttonSound.GetComponent<Image>().sprite = spriteButtonSound[0];
      // Turning effects back on always sets them to full volume 1.
      Singleton<AudioManager>.Instance.SetEffectVolume(1f);
    }
  }

  public void GameOver()
  {
    Singleton<AdsManager>.Instance.HideBanner();
    Singleton<AdsManager>.Instance.ShowInterstitialAds();
    Singleton<AudioManager>.Instance.Play("GameOver");
    panelGameOver.SetActive(true);
    SkeletonGraphic skeletonGraphic = anmGameOver.GetComponent<SkeletonGraphic>();
    skeletonGraphic.AnimationState.SetAnimation(0, "game_over", false);
    SkeletonGraphic ske2 = anmGameOver2.GetComponent<SkeletonGraphic>();
    ske2.AnimationState.SetAnimation(0, "anim_game_over", false);
    // When the one-shot intro ends, the track switches to a looping idle animation.
    ske2.AnimationState.Complete += (a) =>
    {
      ske2.AnimationState.SetAnimation(0, "anim_game_over_dung_im", true);
    }; 
  }

  public void Complete()
  {
    Singleton<AdsManager>.Instance.HideBanner();
    Singleton<AdsManager>.Instance.ShowInterstitialAds();
    Singleton<AudioManager>.Instance.Play("Complete");
    // Must come before numberStars is read below, which picks the star animation: 2 stars plays
    // nameAnimationComplete[1].
    Singleton<GameManager>.Instance.GetNumberStarsLevel();
    panelGameComplete.SetActive(true);
    SkeletonGraphic skeletonGraphic = anmGameComplete.GetComponent<SkeletonGraphic>();
    skeletonGraphic.AnimationState.SetAnimation(0, nameAnimationComplete[Singleton<GameManager>.Instance.numberStars - 1], false);
    SkeletonGraphic ske2 = anmGameComplete2.GetComponent<SkeletonGraphic>();
    ske2.AnimationState.SetAnimation(0, "anim_complete", false);
    // When the star animation ends, the flag starts the score count-up.
    skeletonGraphic.AnimationState.Complete += (a) =>
    {
      if (Singleton<GameManager>.Instance != null)
      {
        Singleton<GameManager>.Instance.isTextComplete = true;
      }
    }; 
    ske2.AnimationState.Complete += (a) =>
    {
      ske2.AnimationState.SetAnimation(0, "anim_complete_dung_im", true);
    }; 
  }

  public void TextBaseScoreIncreaseAnimationSpeed()
  {
    // Adds one frame's share of the score, rounded up: score 500 at 0.016 s per frame adds 8 per
    // call, so it reaches 500 after about 63 calls.
    float increase = Mathf.Ceil(Singleton<GameManager>.Instance.score * Time.deltaTime / textBaseScoreIncreaseAnimationSpeed);
    scoreComplete = Mathf.Clamp(scoreComplete + increase, 0.0f, Singleton<GameManager>.Instance.score);
    textScoreComplete.text = scoreComplete.ToString();
    // Coins are awarded once, and clearing the flag stops further count-up calls.
    if (scoreComplete >= Singleton<GameManager>.Instance.score)
    {
      SetCoin();
      Singleton<GameManager>.Instance.isTextComplete = false;
    }
  }

  public void ResetLevelGame()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    Reset();
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
  }

  public void BackMap()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    Reset();
    SceneManager.LoadScene("SceneMap");
  }

  public void BackHome()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    Reset();
    SceneManager.LoadScene("SceneMenu");
  }

  public void InScenePlay()
  {
    buttonPause.SetActive(true);
    imageCoin.SetActive(true);
    textScore.gameObject.SetActive(true);
  }

  public void InSceneNotPlay()
  {
    buttonPause.SetActive(false);
    imageCoin.SetActive(false);
    textScore.gameObject.SetActive(false);
  }

  public void NextMap()
  {
    if(Singleton<GameManager>.Instance.indexLevel == indexButtonMax)
    {
      Singleton<AudioManager>.Instance.Play("ClickButton");
      panelEnd.SetActive(true);
    }
    else if (Singleton<GameManager>.Instance.nameLevelNext != null)
    {
      Singleton<AudioManager>.Instance.Play("ClickButton");
      // Saves the next level's map index, so GameMap places its marker there on return.
      PlayerPrefs.SetInt(buttonKingKong, Singleton<GameManager>.Instance.indexLevel + 1);
      Reset();
      SceneManager.LoadScene(Singleton<GameManager>.Instance.nameLevelNext);
    }
  }

  private void Reset()
  {
    // Clearing tracks and restoring the setup pose makes the animations start from their first
    // frame when shown again.
    if(panelGameComplete.activeInHierarchy)
    {
      panelGameComplete.SetActive(false);
      SkeletonGraphic skeletonGraphic = anmGameComplete.GetComponent<SkeletonGraphic>();
      skeletonGraphic.AnimationState.ClearTracks();
      skeletonGraphic.Skeleton.SetToSetupPose();

      SkeletonGraphic ske2 = anmGameComplete2.GetComponent<SkeletonGraphic>();
      ske2.AnimationState.ClearTracks();
      ske2.Skeleton.SetToSetupPose();
    }
    if(panelGameOver.activeInHierarchy)
    {
      panelGameOver.SetActive(false);
      SkeletonGraphic skeletonGraphic = anmGameOver.GetComponent<SkeletonGraphic>();
      skeletonGraphic.AnimationState.ClearTracks();
      skeletonGraphic.Skeleton.SetToSetupPose();

      SkeletonGraphic ske2 = anmGameOver2.GetComponent<SkeletonGraphic>();
      ske2.AnimationState.ClearTracks();
      ske2.Skeleton.SetToSetupPose();
    }
    if(panelPause.activeInHierarchy)
    {
      panelPause.SetActive(false);
    }
    if(panelEnd.activeInHierarchy)
    {
      panelEnd.SetActive(false);
    }
    scoreComplete = 0f;
    textScore.text = "SCORE: 0";
    textScoreComplete.text = " ";
  }

  public void SetCoin()
  {
    // Each star earned adds one coin, saved right away under "Coin".
    coin += Singleton<GameManager>.Instance.numberStars;
    textCoin.text = coin.ToString();
    PlayerPrefs.SetInt("Coin", coin);
  }
}
