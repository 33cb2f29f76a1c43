using System.Collections;
using Dalsaza.system.Currency;
using Dalsaza.system.Server;
using Dalsaza.system.Shop;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The scene's root script and the game's start: it hands each state to every StateBase of the scene and
/// opens the win, extra-chance and game-over panels.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum State { MainMenu, GamePlay, Pause, EvenBig }

    public static GameManager Instance;
    public static GamePlay gamePlay;
    public static RewardShower rewardShower;
    public static EffectPlayer effect;
    public static Ads ads = new Ads();
    public static EnergySystem energySystem;
    public static ShopManager shop;
    public static RewardPanel win;
    public static RewardPanel gameOver;

    public State state;
    public StateBase[] states;
    public GameObject mainMenu;
    public LevelManager levelManager;
    public UserController user;

    [Header("-> Extra Chance")]
    public GameObject extraChance;
    public ButtonController takeTime_btn;
    public ButtonController giveUp_btn;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SetState(State.MainMenu);
        user.Init();
    }

    public static void SetState(State _state)
    {
        Instance.state = _state;
        Instance.mainMenu.SetActive(_state == State.MainMenu);
        foreach (StateBase item in Instance.states) item.UpdateAction(_state);
    }

    public static void DelayCall(float _seconds, UnityAction _action)
    {
        Instance.StartCoroutine(Delay(_seconds, _action));
    }

    static IEnumerator Delay(float _seconds, UnityAction _action)
    {
        yield return new WaitForSeconds(_seconds);
        _action();
    }

    /// <summary>
    /// Stops the level in play and opens the win panel; closing it adds the reward and returns to the main menu.
    /// </summary>
    public static void Win(CurrencyManager.CurrencyNeeded _reward)
    {
        gamePlay.isplaying = false;
        win.Show(_reward, _double => AddReward(_reward, "Win"));
    }

    static void AddReward(CurrencyManager.CurrencyNeeded _reward, string _item)
    {
        CurrencyManager.Instance.AddCurrency(_reward, "Level", _item);
        SetState(State.MainMenu);
    }

    /// <summary>
    /// Pauses and offers more time: taking it continues the level, refusing it opens the game-over panel.
    /// </summary>
    public static void ExtraChanceTime(CurrencyManager.CurrencyNeeded _reward)
    {
        SetState(State.Pause);
        Instance.extraChance.SetActive(true);
        Instance.takeTime_btn.onClick = () =>
        {
            Instance.extraChance.SetActive(false);
            Instance.levelManager.Continue();
            SetState(State.GamePlay);
        };
        Instance.giveUp_btn.onClick = () =>
        {
            Instance.extraChance.SetActive(false);
            gameOver.Show(_reward, _double => AddReward(_reward, "Lose"));
        };
    }
}
