/*
 * Connects game-state changes to a GamePlay instance and stores progress: the current level index
 * in ObscuredPrefs, and a flag in PlayerPrefs that decides whether the next Play generates a fresh
 * layout or restores the saved one. Play configures GamePlay, builds the level, starts it and
 * wires its win and lose callbacks to Win and GameOver here. Win sets the flag and advances the
 * index, so the next Play builds the following level from scratch.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using Dalsaza.Client.Sound;
using Dalsaza.Helper.Singleton;
using static Dalsaza.SpecialData;
using Dalsaza.system.Currency;
using UnityEngine;

public class LevelManager : StateBase
{
    public GamePlay gamePlay;     // پرفایب بازی
    public Config config; //--> فایل اطلاعات اصلی بازی

    [Header("-> Reward")]
    public CurrencyManager.CurrencyNeeded reward;

    public int indexLevel       // به صورت ارامز کدو استیج برای سیو
    {
        get
        {
            return ObscuredPrefs.GetInt("Level", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("Level", value);
        }
    }
    /// <summary>
    /// Defaults to true when unset, so the first launch generates a layout. Win and ResetLevel set
    /// it, and LoadLevel clears it after generating.
    /// </summary>
    public bool ResetGame
    {
        get
        {
            return PlayerPrefs.GetInt("ResetGame2", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ResetGame2", value ? 1 : 0);
        }
    }


    /// <summary>
    /// One-based name: index 0 is level 1.
    /// </summary>
    public string nameLevel
    {
        get
        {
            return (indexLevel + 1).ToString();
        }
    }

    bool booster_01, booster_02;

    #region -> Manager Game - مدیریت استیج بازی


    /// <summary>
    /// MainMenu hides the board and clears pause. GamePlay either resumes a paused game without
    /// rebuilding it or starts Play. Pause stops input and sets timeScale to 0.
    /// </summary>
    public override void UpdateAction(GameManager.State _state)
    {
        base.UpdateAction(_state);
        void actionOn()
        {
            switch (_state)
            {
                case GameManager.State.MainMenu:
                    Hide();
                    gamePlay.pause = false;

                    GameManager.ads.ShowBanner();
                    break;
                case GameManager.State.GamePlay:
                    if (gamePlay.pause)
                    {
                        gamePlay.pause = false;
                        gamePlay.isplaying = true;
                        Time.timeScale = 1;
                        break;
                    }
                    Play();
                    break;
                case GameManager.State.Pause:
                    gamePlay.isplaying = false;
                    Time.timeScale = 0;
                    gamePlay.pause = true;
                    break;
            }
        }
        actionOn();
    }


    /// <summary>
    /// SetBooster runs before LoadLevel because booster_02 changes how many empty bottles the level
    /// gets. LoadLevel runs before gamePlay.Play because Play reads the built level.
    /// </summary>
    public void Play()
    {
        gamePlay.reward = config.firstReward;
        gamePlay.nameLevel = nameLevel;
        gamePlay.SetBooster(booster_01, booster_02);
        LoadLevel();

        gamePlay.isplaying = true;
        Time.timeScale = 1;
        gamePlay.Play();
        TutorialManager.Instance.Next(Tutorial.Idle);
        TutorialManager.Instance.Next(Tutorial.Wait);


        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, indexLevel.ToString());

        gamePlay.win = Win;
        gamePlay.lose = GameOver;

        // The tutorial ends from the fourth level on (index 3).
        if (indexLevel > 2)
        {
            TutorialManager.Instance.End();
        }
    }

    /// <summary>
    /// Uses startetLevel in order, then cycles through levels. For example, with 3 starters and 10
    /// levels, index 15 gives levels[(15 - 3) % 10], which is levels[2].
    /// </summary>
    public LevelData.Data LastLevel()       // دریافت اخرین استیجی که تکمیل شده است و یا مشخصه ی که از بین لیست کل استیج ها است
    {

        if (indexLevel >= config.startetLevel.Length)
        {
            return config.levels[(indexLevel - config.startetLevel.Length) % config.levels.Length].data;
        }
        else
        {
            return config.startetLevel[indexLevel].data;
        }
    }

    public void GameOver()
    {
        Debug.Log("Game Over - Time");
        // GameManager.ExtraChanceTime gets the reward; Continue is the method that adds
        // config.timeExtraChance to the timer.
        GameManager.ExtraChanceTime(reward);

        gamePlay.isplaying = false;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, indexLevel.ToString());
    }

    public void Start()
    {
        SoundController.Instance.Play(Sound.Audio.Audio);

    }

    public void LoadLevel() // لود هر لول در هنگام شروع لول جدید
    {
        // When ResetGame is true, a new layout is generated and the flag is cleared. Otherwise the
        // saved layout is restored, and GamePlay generates one if none is stored.
        StopAllCoroutines();
        if (ResetGame)
        {
            gamePlay.MakeNewLevel(LastLevel());
            ResetGame = false;
            return;
        }
        gamePlay.LoadSavedLevel(LastLevel());
    }

    public void Restart()
    {
        gamePlay.LoadSavedLevel(LastLevel());
    }

    /// <summary>
    /// Forces a new layout for the current level and starts it again.
    /// </summary>
    public void ResetLevel()
    {
        ResetGame = true;
        Play();
    }

    public void Win()
    {
        // The next Play builds a fresh layout instead of restoring this level's save.
        ResetGame = true;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, indexLevel.ToString());

        // LevelUp runs after the Complete event, so the event reports the finished level's index.
        LevelUp();

        GameManager.Win(config.firstReward);

        GameManager.energySystem.AddHp(1, false);

        SoundController.Instance.Play(Sound.Sfx.Win);

        TutorialManager.Instance.Next(Tutorial.Push_Color);

        TutorialManager.Instance.Next(Tutorial.Second_Level);

    }

    public void LevelUp()
    {
        indexLevel++;
    }

    public void Hide()
    {
        gamePlay.HideMain();
    }

    public void Continue()
    {
        gamePlay.timer += config.timeExtraChance;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Extrachnace:" + LastLevel().name);
    }

    /// <summary>
    /// Stored until the next Play, which passes them to GamePlay.
    /// </summary>
    public void SetBooster(bool _booster_01, bool _booster_02)
    {
        booster_01 = _booster_01;
        booster_02 = _booster_02;
        if (booster_01) GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Booster:Booster_01:" + LastLevel().name);
        if (booster_02) GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Booster:Booster_02:" + LastLevel().name);
    }
    #endregion

}
