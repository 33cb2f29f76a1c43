/*
 * Runs a timed event that lets the player start a special level once per cooldown. Its state, Free
 * or Wait, is saved in PlayerPrefs under "SpinState" plus the object name. Init reads that state,
 * wires the buttons and starts the timer, whose callback Ready sets the state back to Free.
 * PlayEvent launches a random level with winReward, moves the state to Wait, and routes the
 * level's win or lose to a reward panel. That panel's callback adds the reward, doubled when it
 * passes true.
 */
using UnityEngine;
using UnityEngine.UI;
using Dalsaza.Client.Sound;
using Dalsaza.system.Currency;
using RTLTMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using Dalsaza.Tool.Timer;
using Dalsaza.Helper.Singleton;
using System;
using UnityEngine.Events;
using Dalsaza.system.Language;

namespace Dalsaza.system.Spiner
{
    public class CustomEvent : StateBase
    {
        public GameObject root;
        [HideInInspector] public bool show;
        public State state;        
        public CurrencyManager.CurrencyNeeded winReward;
        public CurrencyManager.CurrencyNeeded loseReward;
        public GamePlay gamePlay;
        public LevelData[] levelData;
        public CurrencyGroupShower_Item rewardShower;


        [Header("-> UI")]
        public ButtonController play_btn;


        [Header("-> UI")]
        public ButtonController hide_btn;
        public RTLTextMeshPro spinBtn_txt;
        public RTLTextMeshPro timer_Reset_txt;

        [Header("-> Timer")]
        public Timer timer;

        [Header("-> Sfx")]
        public SpecialData.Sound.Sfx give_Reward;
        /// <summary>
        /// 0 and 2 are the numbers stored in PlayerPrefs, so they must stay stable; any other
        /// stored number falls to the default branch in SetInformation.
        /// </summary>
        public enum State { Free = 0, Wait = 2 }


        private void Awake()
        {
            // The panel starts hidden; Show opens it.
            Hide();
        }
        public override void UpdateAction(GameManager.State _state)
        {
            base.UpdateAction(_state);
            // Returning to the main menu closes the panel.
            if (_state == GameManager.State.MainMenu)
                Hide();
        }
        public void Init()
        {
            // A missing key reads as 0, which is Free, so the first run starts ready.
            state = (State)PlayerPrefs.GetInt("SpinState" + name);

            hide_btn.onClick = Hide;
            SetInformation();
            // Ready is the timer's callback, which frees the event when the countdown ends.
            timer.Init(Ready);

            // Calling Ready at once re-saves Free and refreshes the button.
            if (state == State.Free)
                Ready(0);

            if (state == State.Free)
                timer_Reset_txt.text = "آماده";
            else
                timer_Reset_txt.text = timer.TimeRemindStr;
            play_btn.onClick = PlayEvent;


        }






        public void Show()
        {


            root.SetActive(true);
            rewardShower.Show(winReward);
            show = true;

        }
        public void Hide()
        {
            show = false;
            root.SetActive(false);
        }


        private void SetInformation()
        {

            switch (state)
            {
                case State.Free:
                    play_btn.btn.interactable = true;
                    spinBtn_txt.text = "رایگان";
                    play_btn.gameObject.SetActive(true);

                    break;
                case State.Wait:
                    play_btn.btn.interactable = true;
                    spinBtn_txt.text = "تکمیل";
                    // In Wait the play button is hidden, so the event cannot start again until
                    // Ready runs.
                    play_btn.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        void Nextstate()
        {

            // Only Free advances; Wait stays Wait until the timer calls Ready.
            if (state == State.Free)
                state = State.Wait;


            PlayerPrefs.SetInt("SpinState" + name, (int)state);
            SetInformation();
            // Init re-reads the saved state, rewires the buttons and calls timer.Init again.
            Init();

        }

        public void LateUpdate()
        {



            // Refreshed every frame so the label follows the timer's remaining time.
            if (state == State.Free)
            {
                timer_Reset_txt.text = "آماده";
            }
            else
            {
                timer_Reset_txt.text = timer.TimeRemindStr;
            }


        }

        [System.Serializable]
        public class package
        {
            public string name;
            public CurrencyManager.CurrencyNeeded reward;
            public int Chance = 10;
        }

        public void PlayEvent()
        {
            gamePlay.reward = winReward;
            gamePlay.nameLevel = "رویداد بطری خانواده";
            gamePlay.gameObject.SetActive(true);
            gamePlay.isplaying = true;
            Time.timeScale = 1;
            // Integer Random.Range excludes its upper bound, so any index from 0 to
            // levelData.Length-1 can be drawn; levelData must not be empty.
            gamePlay.MakeNewLevel(levelData[UnityEngine.Random.Range(0, levelData.Length)].data);

            gamePlay.Play();


            GameManager.SetState(GameManager.State.EvenBig);
            Hide();
            // gamePlay reports the level's outcome back through these two callbacks.
            gamePlay.win = Win;
            gamePlay.lose = Lose;
            // The state is saved as Wait as soon as the level starts, before any result is known.
            Nextstate();

            gamePlay.hud.powerUp_01.Hide();
            gamePlay.hud.powerUp_02.Hide();
        }
        public void Win()
        {
            GameManager.win.Show(winReward, AddReward);
            GameManager.SetState(GameManager.State.MainMenu);
        }

        public void AddReward(bool _state)
        {
            // A true flag doubles the reward: a winReward count of 50 adds 100.
            CurrencyManager.Instance.AddCurrency(new CurrencyManager.CurrencyNeeded()
            {
                count = winReward.count * (_state ? 2 : 1),
                type = winReward.type
            }, transform.position, "Event", "Win");
            Hide();
            gamePlay.HideMain();
        }
        public void Lose()
        {

            GameManager.gameOver.Show(loseReward, AddLoseReward);

        }


        public void AddLoseReward(bool _state)
        {
            // The same doubling applies to the lose reward, after which the game returns to the
            // main menu.
            CurrencyManager.Instance.AddCurrency(new CurrencyManager.CurrencyNeeded()
            {
                count = loseReward.count * (_state ? 2 : 1),
                type = loseReward.type
            }, transform.position, "Event", "Lose");
            Hide();
            gamePlay.HideMain();
            GameManager.SetState(GameManager.State.MainMenu);
        }

        /// <summary>
        /// _value is not read; reaching Ready always frees the event and saves that state.
        /// </summary>
        public void Ready(int _value)
        {
            state = State.Free;
            PlayerPrefs.SetInt("SpinState" + name, (int)state);
            SetInformation();
        }
        void GiveReward()
        {
            // Adds winReward without doubling, then advances the state and plays the reward sound.
            CurrencyManager.Instance.AddCurrency(winReward, "Reward", "Spine");
            Nextstate();
            Singleton<SoundController>.Instance.Play(give_Reward);

        }


    }
}
