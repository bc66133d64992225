/*
 * Runs one level's scoring and its skill buttons. Start gathers every AudioSource found except
 * AudioManager's music source and sets them to the effect volume, so SetEffectVolume can change
 * them all together later. It then resets the HUD score, the object pools and the character, and
 * picks the first skill button that has uses left. Each weapon use is charged through
 * ChangeButtonSkill. When a button runs out, it moves to the next one, and the game ends once none
 * is left while the Girl's wire is intact. DisplayNumberAddScore turns unused uses into score, and
 * GetNumberStarsLevel turns score into stars kept in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState
{
    Start,
    Play,
    Pause,
    Complete
}

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Static, so it outlives this object. Awake sets it back to Start whenever a new GameManager
    /// wakes.
    /// </summary>
    public static GameState gameState;

    [SerializeField]
    private ButtonSkill[] buttonSkills;

    public int indexLevel;

    public string nameLevelNext;

    [Header("Score of 2 and 3 stars")]
    [SerializeField]
    private int scoreTwoStars;
    [SerializeField]
    private int scoreThreeStars;

    [HideInInspector]
    public int score;
    [HideInInspector]
    public int numberStars;
    [HideInInspector]
    public bool isTextComplete;
    [HideInInspector]
    public List<AudioSource> listAudioSource = new List<AudioSource>();
    [HideInInspector]
    public ButtonSkill buttonSkillCurrent;

    /// <summary>
    /// Gate for ClickButtonSkill: false until ActivateAllButtonSkill runs, so clicks before then
    /// change nothing.
    /// </summary>
    private bool isActiveButtonSkill;

    void Awake()
    {
        gameState = GameState.Start;
    }

    void Start()
    {
        AudioSource[] listSource = FindObjectsOfType<AudioSource>();
        for (int i = 0; i < listSource.Length; i++)
        {
            // Skipping the music source leaves music at its own volume; only effect sources join
            // listAudioSource.
            if (listSource[i] == Singleton<AudioManager>.Instance.musicSource)
            {
                continue;
            }
            listSource[i].volume = Singleton<AudioManager>.Instance.GetEffectVolume();
            listAudioSource.Add(listSource[i]);
        }

        Singleton<Canvas2GameController>.Instance.InScenePlay();
        Singleton<Canvas2GameController>.Instance.textScore.text = "SCORE: " + score.ToString();
        Singleton<ObjectPools>.Instance.ResetObjectPools();
        Singleton<AdsManager>.Instance.ShowBanner();

        for (int i = 0; i < buttonSkills.Length; i++)
        {
            buttonSkills[i].SetTextNumberSkill();
        }
        // Null when no button has uses; ChangeButtonSkill then returns without charging anything.
        buttonSkillCurrent = GetButtonSkillNext();
        Singleton<Character>.Instance.Reset();
    }

    void Update()
    {
        if (isTextComplete)
        {
            Singleton<Canvas2GameController>.Instance.TextBaseScoreIncreaseAnimationSpeed();
        }
    }

    public void SetScore_NumberPower(int number)
    {
        score += number;
        Singleton<Canvas2GameController>.Instance.textScore.text = "SCORE: " + score.ToString();
        Singleton<Character>.Instance.AddPower(number);
    }

    public void DisplayNumberAddScore()
    {
        // A weapon still flying is charged first, so its use is not paid out below as leftover
        // score.
        if (Singleton<Character>.Instance.characterState == CharacterState.WeaponFlying)
        {
            ChangeButtonSkill();
        }
        for (int i = 0; i < buttonSkills.Length; i++)
        {
            if (buttonSkills[i].numberSkill > 0)
            {
                // Leftover uses times points per use, e.g. 2 uses at 100 points add 200 and show
                // that number at pointDisplayAddScore.
                int number = buttonSkills[i].numberSkill * buttonSkills[i].numberScore;
                score += number;
                Singleton<BackGround>.Instance.DisplayCanvasTextAdd(number, Singleton<BackGround>.Instance.pointDisplayAddScore);
            }
        }
        Singleton<Canvas2GameController>.Instance.textScore.text = "SCORE: " + score.ToString();
    }

    public void GetNumberStarsLevel()
    {
        // Checked from high to low. With scoreTwoStars 500 and scoreThreeStars 800, a score of 650
        // gives 2 stars, and any score under 500 still gives 1.
        if (score >= scoreThreeStars)
        {
            numberStars = 3;
        }
        else if (score >= scoreTwoStars)
        {
            numberStars = 2;
        }
        else
        {
            numberStars = 1;
        }

        string nameLevel = SceneManager.GetActiveScene().name;
        // GetInt gives 0 for a level never saved, so a first result is always stored; later
        // results replace it only when they earn more stars.
        if (PlayerPrefs.GetInt(nameLevel) < numberStars)
        {
            PlayerPrefs.SetInt(nameLevel, numberStars);
        }
        // The next level's key is created with 0 stars only when absent, so stars already earned
        // there are not overwritten.
        if (!string.IsNullOrEmpty(nameLevelNext) && !PlayerPrefs.HasKey(nameLevelNext))
        {
            PlayerPrefs.SetInt(nameLevelNext, 0);
        }
    }

    public void ActivateAllButtonSkill()
    {
        isActiveButtonSkill = true;
    }

    public void DeactivateAllButtonSkill()
    {
        isActiveButtonSkill = false;
    }

    public void ClickButtonSkill(ButtonSkill buttonSkill)
    {
        // A click while inactive, or on a button with no uses left, keeps the current button
        // unchanged.
        if (isActiveButtonSkill && buttonSkill.numberSkill > 0)
        {
            buttonSkillCurrent = buttonSkill;
            Singleton<Character>.Instance.TakeWeapon();
        }
    }

    public void ChangeButtonSkill()
    {
        if (buttonSkillCurrent == null)
        {
            return;
        }
        buttonSkillCurrent.numberSkill--;
        buttonSkillCurrent.SetTextNumberSkill();
        if (buttonSkillCurrent.numberSkill <= 0)
        {
            buttonSkillCurrent.SetSpriteOut();
            buttonSkillCurrent = GetButtonSkillNext();
            Singleton<Character>.Instance.TakeWeapon();
            // Game over needs both: no button with uses left and an unbroken wire. A wire already
            // broken by Cord avoids it.
            if (buttonSkillCurrent == null && !Singleton<Girl>.Instance.isBreakWire)
            {
                Singleton<Canvas2GameController>.Instance.GameOver();
            }
        }
    }

    private ButtonSkill GetButtonSkillNext()
    {
        for (int i = 0; i < buttonSkills.Length; i++)
        {
            if (buttonSkills[i].numberSkill > 0)
            {
                return buttonSkills[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reaches only the sources gathered in Start; AudioSources created after that keep their own
    /// volume.
    /// </summary>
    public void SetEffectVolume(float value)
    {
        for (int i = 0; i < listAudioSource.Count; i++)
        {
            listAudioSource[i].volume = value;
        }
    }
}
