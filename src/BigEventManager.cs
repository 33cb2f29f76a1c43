/*
 * Runs one game mode as a state: when the game manager enters the EvenBig state it builds a fresh
 * level from the assigned level data and starts play, and on MainMenu it hides the board. Awake
 * hands Win and GameOver to the GamePlay object as its win and lose hooks. GamePlay decides when a
 * round ends, and this class handles the result.
 */
using Dalsaza;
using Dalsaza.Helper.Singleton;
using Dalsaza.Tool.ObjectPool;
using UnityEngine;

public class BigEventManager : StateBase
{
    //--------------------------------------------------
    public GamePlay gamePlay;
    public Config config;

    //--------------------------------------------------

    public LevelData level;

    //--------------------------------------------------
    private void Awake()
    {
        // The hooks are set in Awake, so they are in place before UpdateAction can call Play.
        gamePlay.win = Win;
        gamePlay.lose = GameOver;
    }

    //--------------------------------------------------
    public void Start()
    {
    }


    public override void UpdateAction(GameManager.State _state)
    {
        // The base handling runs first, then the board is shown or hidden for the new state.
        base.UpdateAction(_state);
        switch (_state)
        {
            case GameManager.State.MainMenu:
                Hide();
                break;
           case GameManager.State.EvenBig:
                Play();
                break;
            default:
                break;
        }
    }

    public void Play()
    {
        // The level is rebuilt before isplaying is set and time scale goes back to 1, so play
        // always starts on a new board at normal speed.
        LoadLevel();
        gamePlay.isplaying = true;
        Time.timeScale = 1;
        gamePlay.Play();
    }
    //--------------------------------------------------
    public void GameOver()
    {
        print("Game Over - Time");
        gamePlay.isplaying = false;
    }
    //--------------------------------------------------
    public void LoadLevel()
    {
        // Stops the coroutines started on this component before the new board is built, so none
        // from the previous round keep running.
        StopAllCoroutines();

        gamePlay.MakeNewLevel(level.data);

    }
    //--------------------------------------------------
    public void Restart()
    {
        // Unlike LoadLevel, this restores GamePlay's saved board for the level data. It leaves
        // isplaying and the time scale as they are.
        gamePlay.LoadSavedLevel(level.data);

    }

    public void ResetLevel()
    {
        // Takes the same path as entering the mode, so the player gets a newly made board rather
        // than the saved one.
        Play();
    }

    //--------------------------------------------------
    public void Win()
    {
        Hide();
        // Pays config.firstReward and adds one energy point, then plays the win sound and advances
        // two tutorial steps.
        GameManager.Win(config.firstReward);
        GameManager.energySystem.AddHp(1, false);

        Singleton<Dalsaza.Client.Sound.SoundController>.Instance.Play(SpecialData.Sound.Sfx.Win);
        Singleton<TutorialManager>.Instance.Next(SpecialData.Tutorial.Push_Color);
        Singleton<TutorialManager>.Instance.Next(SpecialData.Tutorial.Second_Level);
    }

    //--------------------------------------------------
    public void Hide()
    {
        gamePlay.HideMain();
    }
}
