/*
 * Runs one round of a bottle color-sorting puzzle. It builds or restores a level's bottles, turns
 * two clicks into a pour, counts down a timer, tracks targets and a progress bar, and keeps undo
 * snapshots. MakeNewLevel or LoadSavedLevel must run before Play, because Play reads nowLevel and
 * snapshots the bottles those methods fill. SetBooster must come before both, since booster_02
 * changes how many empty bottles are built. The length field limits which bottles input can hit,
 * so each path that adds or rebuilds bottles updates it. Results leave only through the win and
 * lose callbacks the caller assigns.
 */
using CandyCoded.HapticFeedback.Android;
using Dalsaza.Client.Sound;
using static Dalsaza.SpecialData;
using Dalsaza.system.Currency;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Idle means no source bottle is chosen. Select means the first click picked a source and the
    /// next click picks where to pour.
    /// </summary>
    public enum State { Idle, Select }     // مودل های بازی

    /// <summary>
    /// Items a full bottle holds. Level generation puts this many items of a color in each of that
    /// color's bottles, and the progress bar expects capecity - 1 equal neighbours per sorted
    /// bottle.
    /// </summary>
    public int capecity = 5;
    /// <summary>
    /// Number of bottles FindStack scans. MakeNewLevel and LoadSavedLevel set it to the sum of
    /// collors (plus one for a tutorial), AddEmptyBottle adds one, and LoadBack resets it to
    /// bottles.Count.
    /// </summary>
    private int length = 10;
    public bool isTimer = true;
    /// <summary>
    /// Undo history. AddSave appends a snapshot, the first one is taken in Play, and LoadBack drops
    /// the newest and restores the one before it.
    /// </summary>
    [Header("-> Save")]
    public List<SaveClass> savedClass = new List<SaveClass>();

    /// <summary>
    /// Pairs a level target (a sprite and a remaining count of bottles) with its HUD shower.
    /// AddRewardBottle matches a finished bottle with Chek first and counts it with Use later, when
    /// its reward animation arrives.
    /// </summary>
    [System.Serializable]
    public class Target
    {
        public bool isDone;
        public LevelData.Target target;
        public TargetShower shower;

        /// <summary>
        /// Counts one matching bottle. It decrements and returns true only when the target is not
        /// done and the sprite is the same object as the target's. At zero it marks the target done
        /// and tells the shower; for example, a count of 2 needs two matching Use calls to
        /// complete.
        /// </summary>
        internal bool Use(Sprite _clr)
        {
            if (isDone == true) return false;
            if (_clr == target.spr)
            {
                target.count--;
                shower.UpdateValue(target);
                if (target.count == 0)
                {
                    isDone = true;
                    shower.Complete();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches without consuming, so the caller can decide to fly an icon before the count
        /// changes. It only sets isDone if the count is already zero.
        /// </summary>
        internal bool Chek(Sprite _clr)
        {
            if (isDone == true) return false;
            if (_clr == target.spr)
            {
                if (target.count == 0) isDone = true;
                return true;
            }
            return false;
        }
    }


    [System.Serializable]
    public class SaveClass
    {
        /// <summary>
        /// One list per bottle, each a copy of that bottle's stack at snapshot time.
        /// </summary>
        public List<int>[] bottles;
    }



    public GameObject obj;      // عالمتمام اجزای بازی
    public State state;
    [HideInInspector] public bool isplaying; // چک های حالت بازی

    public HUD hud;     // پرفابی برای رابط گرافیکی بازی

    public float timer;
    public Config config;  // فایل دیتای اطلاعات بازی

    public bool pause;  // حالت پایز


    public List<Bottle> bottles = new List<Bottle>();

    public SortingItem sorting;

    public Bottle selected;
    public Bottle selected2;

    public Dalsaza.Tool.ObjectPool.ObjectPool<Bottle> poolBottle;

    //-> Level
    public LevelData.Data nowLevel;
    internal string nameLevel;

    [Header("-> Reward")]
    public CurrencyManager.CurrencyNeeded reward;

    [Header("-> Target")]
    public Dalsaza.Tool.ObjectPool.ObjectPool<TargetShower> poolTargetShower;
    public Target[] targets;

    [Header("-> ")]
    public CurrencyManager.CurrencyName typeRewardedPowerUp;

    /// <summary>
    /// Set by PowerUp_02_FreezeTime. While it is true, FixedUpdate adds time to timerFreez instead
    /// of counting down timer.
    /// </summary>
    private bool freezeTime;
    private float timerFreez;


    /// <summary>
    /// LevelManager.Play assigns these callbacks; Win and GameOver invoke them only when they are
    /// set.
    /// </summary>
    public UnityAction win;
    public UnityAction lose;

    [Header("-> Door")]
    public Animator doorAni;

    /// <summary>
    /// The pools are set up when the object first becomes active. MakeNewLevel activates the object
    /// before it touches the pools.
    /// </summary>
    private void Awake()
    {
        poolBottle.Init();
        poolTargetShower.Init();
    }

    private void OnEnable()
    {
        // Registers this instance each time it is enabled, so other code reaches the active
        // gameplay through GameManager.gamePlay.
        GameManager.gamePlay = this;
    }

    public void Start()
    {

    }

    /// <summary>
    /// Turns mouse clicks into pours with a two-state machine. Nothing happens while isplaying is
    /// false, for example during the door opening, a pause or after game over.
    /// </summary>
    private void LateUpdate()
    {
        if (isplaying == false) return;
        switch (state)
        {
            case State.Idle:
                if (Input.GetMouseButtonDown(0))
                {
                    // A first click only takes a bottle whose pop area contains the pointer and
                    // whose Select() agrees; otherwise the state stays Idle.
                    selected = FindStack(true);
                    if (selected != null)
                    {
                        if (selected.Select())
                            state = State.Select;
                        else
                            selected = null;
                    }
                }
                break;
            case State.Select:
                if (Input.GetMouseButtonDown(0))     // در صورت کلیک ماوس
                {
                    // A click on no bottle leaves the source selected and waits for another click.
                    selected2 = FindStack(false);
                    if (!selected2)  //  چک انتخاب لیوان
                    {
                        selected2 = null;
                        return;
                    }
                    // Clicking the source again cancels the selection.
                    if (selected2 == null || selected == selected2)
                    {
                        state = State.Idle;
                        selected.Select(false);

                        selected2 = null;
                        selected = null;
                        return;
                    }

                    // Push is offered the source's top item and returns how many items it took.
                    // Exactly that count is then popped from the source, so the two bottles stay
                    // in step.
                    int countPoured = selected2.Push(selected.Peek(), selected);

                    if (countPoured != 0)
                    {
                        selected.Select(false);
                        selected.Pop(countPoured, selected2);
                        state = State.Idle;
                        selected2 = null;
                        selected = null;
                    }
                    else
                    {
                        // Nothing was poured, so the selection is dropped and wrong-move feedback
                        // follows: a short vibration and a sound.
                        selected.Select(false);
                        selected = null;

                        state = State.Idle;
                        selected2.FalseClick();

                        selected2 = null;
                        Vibrate(1);
                        SoundController.Instance.Play(Sound.Sfx.FalseSelect);
                        return;
                    }

                }
                break;
        }

    }

    /// <summary>
    /// Advances the progress-bar animation and the level timer on fixed steps, only while playing.
    /// </summary>
    private void FixedUpdate()
    {
        if (isplaying == false) return;
        UpdateShowProgesBar();
        void timerOn()
        {
            if (isTimer == false) return;       // در صورت وزود زمان
            // During a freeze the countdown pauses until timerFreez passes
            // config.freezeTimePowerUp_02, then it resumes and the HUD is told.
            if (freezeTime)
            {
                timerFreez += Time.fixedDeltaTime;
                if (timerFreez > config.freezeTimePowerUp_02)
                {
                    freezeTime = false;
                    hud.SetFreezTime(freezeTime);
                }
            }
            else
            {
                timer -= Time.fixedDeltaTime;
                // The HUD gets whole seconds and the remaining fraction; for example, 30.7 of 60
                // shows 30 and about 0.51.
                hud.SetTimer((int)timer, timer / nowLevel.time);
                // GameOver clears isplaying, so this fires once and the timer stops.
                if (timer <= 0) GameOver();
            }

        }
        timerOn();

    }

    /// <summary>
    /// Starts a built level. It sets up the timer, shows the extra-time reward, resets the progress
    /// bar and undo history, and opens the door.
    /// </summary>
    public void Play()
    {
        state = State.Idle;
        isplaying = true;


        hud.poolTarget.HideAll();

        // A level time of zero means an untimed level, and FixedUpdate then skips the countdown.
        if (nowLevel.time == 0)
        {
            isTimer = false;
            hud.SetStateTimer(false);
        }
        else
        {
            hud.SetStateTimer(true);
            isTimer = true;
            // With booster_01 the bonus is added once, when the reward animation below lands.
            timer = nowLevel.time;
        }

        // The reward icon starts at the bottom centre of the view and flies to the timer text.
        if (booster_01)
        {
            GameManager.rewardShower.Show
                (
                config.srExtraTime,
                "",
                "",
                Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f)),
                hud.timer_txt.transform.position,
                4,
                () =>
                {
                    timer += config.timeExtraBooster;
                }
            );
        }

        SoundController.Instance.Play(Sound.Sfx.StartLevel);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level:Play:" + nowLevel.name);

        InitProgresBar();
        // ClearSave followed by AddSave leaves exactly one snapshot, the starting layout, so undo
        // stays disabled until another snapshot is added.
        ClearSave();
        AddSave();

        // Rebind resets the door animator so that Opening can play again on each level.
        doorAni.Rebind();
        obj.SetActive(true);
        // Runs on GameManager's object, so the coroutine keeps going even if this object is
        // deactivated.
        GameManager.Instance.StartCoroutine(StartLevel());
    }

    /// <summary>
    /// Blocks input for one second while the door stays shut, then plays Opening and re-enables
    /// play. The assignment before the yield takes effect at once, because StartCoroutine runs up
    /// to the first yield immediately.
    /// </summary>
    private IEnumerator StartLevel()
    {
        isplaying = false;
        yield return new WaitForSeconds(1);
        doorAni.Play("Opening");
        isplaying = true;

    }




    //-> Event
    public void GameOver()
    {
        // Called from FixedUpdate when the timer runs out. Clearing isplaying stops input and the
        // timer before lose runs.
        Debug.Log("Game Over - Time");
        isplaying = false;
        if (lose != null) lose();
    }




    /// <summary>
    /// Converts the pointer to world space and returns the first of the first length bottles whose
    /// pop area (when _pop is true) or push area contains it. It returns null when no bottle does.
    /// </summary>
    public Bottle FindStack(bool _pop)  // پیدا کردن لیوان رنگی در صورت کلیک کردن
    {
        Vector2 pos;
        pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < length; i++)
        {
            if (_pop == true)
            {
                if (bottles[i].ChekPop(pos)) return bottles[i];
                continue;
            }
            else
            {
                if (bottles[i].ChekPush(pos)) return bottles[i];
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// For a bottle that has just completed a color, flies an icon from the bottle to each matching
    /// unfinished target and hides the bottle. The target is counted only when the icon arrives.
    /// Without targets, nothing happens.
    /// </summary>
    internal void AddRewardBottle(Bottle _bottle)  // چک کردن اضافه کردن لیوان به ماموریت در صورت زودن لیوان کانپلیت
    {

        if (nowLevel.haveTarget)
        {
            for (int i = 0, length = targets.Length; i < length; i++)
            {
                if (targets[i].Chek(_bottle.CompletedColor))
                {
                    // Copy of i for the callback. A for loop shares one i variable, so without the
                    // copy the lambda would read i after the loop had ended.
                    int _i = i;
                    GameManager.rewardShower.Show
                        (
                        config.srBottle[_bottle.CompletedIndexColor],
                        "",
                        "",
                        Camera.main.WorldToScreenPoint(_bottle.transform.position),
                        targets[i].shower.transform.position,
                        1,
                        () =>
                        {
                            targets[_i].Use(_bottle.CompletedColor);
                        }
                    );
                    _bottle.Hide();
                    Vibrate(1);
                }

            }

        }

    }
    #region -> Public
    /// <summary>
    /// Maps a color index from level data to its sprite in config.sprites.
    /// </summary>
    public Sprite GetSprite(int _value) // قرار دادن رنگ بر اساس نوع آن
    {
        return config.sprites[_value];
    }

    /// <summary>
    /// Lays out the active bottles with SortingItem, then lets each bottle move to its new place;
    /// _fast is passed on to ResetPos.
    /// </summary>
    public void Sort(bool _fast)
    {
        sorting.Sort();
        for (int i = 0; i < bottles.Count; i++)
        {
            bottles[i].ResetPos(_fast);
        }
    }

    /// <summary>
    /// Generates a fresh random layout for _level, saves it to PlayerPrefs under LevelData plus
    /// this object's name, and builds the bottles. collors[i] is how many full bottles of color i
    /// the level has. For example, collors {2,1} with capecity 5 gives length 3 and fifteen items,
    /// ten of color 0 and five of color 1, dealt randomly five per bottle.
    /// </summary>
    public void MakeNewLevel(LevelData.Data _level)
    {
        this.gameObject.SetActive(true);
        obj.SetActive(true);
        nowLevel = _level;

        // تغییر طول
        length = 0;
        for (int i = nowLevel.collors.Length - 1; i > -1; i--)
        {
            length += nowLevel.collors[i];
        }
        // A tutorial level gets one extra bottle.
        if (nowLevel.toutorial) length++;

        poolTargetShower.HideAll();
        // Each target names a color index, and its count starts at the number of bottles of that
        // color. An entry is created only when that index is within collors.
        if (nowLevel.haveTarget == true)
        {
            targets = new Target[nowLevel.targets.Length];
            for (int i = 0; i < nowLevel.targets.Length; i++)
            {
                for (int j = 0; j < nowLevel.collors.Length; j++)  // پیدا کردن رنگ ما موریت زندگی ها
                    if (nowLevel.targets[i] == j)
                    {
                        targets[i] = new Target()
                        {
                            isDone = false,
                            shower = poolTargetShower.EmptyObject,
                            target = new LevelData.Target()
                            {
                                spr = config.sprites[j],
                                count = nowLevel.collors[j],
                            },
                        };
                        targets[i].shower.Show(targets[i].target);
                    }
            }
        }
        // تغییر طول آرایه لوپر تفک آن
        nowLevel.bottles = new List<int>[length];
        // Pool of all items: capecity copies of color i for each bottle of that color.
        List<int> temp = new List<int>();


        for (int i = 0; i < nowLevel.collors.Length; i++)        //تفدیل مقدار رنگ ها در آرایه این به آن
        {
            for (int j = 0; j < nowLevel.collors[i]; j++)
            {
                for (int k = 0; k < capecity; k++)
                {
                    temp.Add(i);
                }
            }
        }

        // The tutorial uses a fixed layout: one item of color 0 in the first bottle and three in
        // the second.
        if (nowLevel.toutorial)
        {
            nowLevel.bottles[0] = new List<int>();
            nowLevel.bottles[1] = new List<int>();

            nowLevel.bottles[0].Add(0);

            nowLevel.bottles[1].Add(0);

            nowLevel.bottles[1].Add(0);
            nowLevel.bottles[1].Add(0);
        }
        else
            for (int i = 0; i < length; i++)    // ساخت یک لیزت جدید برای هر لیوان
            {
                nowLevel.bottles[i] = new List<int>();
                for (int j = 0; j < capecity; j++)
                {
                    // Items are drawn without replacement. temp holds exactly length × capecity
                    // items, so every bottle is filled and the break only guards an empty pool.
                    if (temp.Count <= 0) break;
                    int value = Random.Range(0, temp.Count);
                    nowLevel.bottles[i].Add(temp[value]);
                    temp.RemoveAt(value);
                }
            }

        // Rejects any layout where a bottle is a single color. A bottle with zero or one item also
        // counts as single-colored, because the inner loop compares nothing. The tutorial's
        // one-item first bottle therefore sets _isMixed to false, but the tutorial is exempt
        // below.
        bool _isMixed = true;
        for (int i = 0; i < length && _isMixed == true; i++)       //همه لیوان هارو چک میکنه تا مطمئن بشیم هیچکدوم یکرنگ نباشن
        {
            bool _isOneColor = true;

            for (int j = 1; j < nowLevel.bottles[i].Count && _isOneColor == true; j++)
            {
                if (nowLevel.bottles[i][j - 1] != nowLevel.bottles[i][j]) _isOneColor = false;
            }
            if (_isOneColor) _isMixed = false;
        }

        Debug.Log("MakedLevel --- " + _isMixed);
        // Regenerates by calling itself until a mixed layout appears; the whole method runs again,
        // targets included.
        if (nowLevel.toutorial == false && _isMixed == false)      // چک نبودن لیوان اچمیز
        {
            MakeNewLevel(nowLevel);
            return;
        }

        poolBottle.HideAll();
        bottles.Clear();

        for (int i = 0; i < length; i++)     //فرواخوانی لیوان ها با اطلاعاتشان
        {
            // Bottles are taken from the pool after HideAll, and each one is given its stored list
            // as an array.
            bottles.Add(poolBottle.EmptyObject);
            bottles[i].Init(this, nowLevel.bottles[i].ToArray(), nowLevel.hideSecenderyItem);
        }
        // Extra empty bottles: the level's countFree, plus one with booster_02. Each call also
        // raises length.
        int add = nowLevel.countFree + (booster_02 ? 1 : 0);
        // فراخوانی ظرف های خالی به مقدار مورد نیاز
        for (int i = 0; i < add; i++)
            AddEmptyBottle();


        Sort(true);  // مرتب سازیی لیوانها
        // The saved JSON holds the generated bottles, so LoadSavedLevel and Restart return to this
        // starting layout.
        PlayerPrefs.SetString("LevelData" + this.name, JsonConvert.SerializeObject(nowLevel));
    }

    /// <summary>
    /// Adds an empty pooled bottle at the end and raises length so FindStack can reach it. The
    /// caller re-sorts.
    /// </summary>
    public void AddEmptyBottle()    // ساخت یک لیوان خالی
    {
        int[] _values = new int[0];
        // نلیت خالی
        bottles.Add(poolBottle.EmptyObject);
        bottles[bottles.Count - 1].Init(this, _values, nowLevel.hideSecenderyItem);
        length++;
    }

    /// <summary>
    /// Restores the layout saved by MakeNewLevel, or generates one when nothing is stored. When a
    /// save exists, the stored level replaces _level entirely.
    /// </summary>
    public void LoadSavedLevel(LevelData.Data _level)
    {
        if (PlayerPrefs.GetString("LevelData" + this.name) == "")
        {
            MakeNewLevel(_level);
            nowLevel = _level;
            return;
        }

        this.gameObject.SetActive(true);
        obj.SetActive(true);

        nowLevel = JsonConvert.DeserializeObject<LevelData.Data>(PlayerPrefs.GetString("LevelData" + this.name));

        length = 0;
        for (int i = nowLevel.collors.Length - 1; i > -1; i--)
        {
            length += nowLevel.collors[i];
        }
        if (nowLevel.toutorial) length++;


        List<int> temp = new List<int>();

        bottles.Clear();
        poolBottle.HideAll();
        // Only the filled bottles come from the save. Empty bottles are added again from countFree
        // and booster_02, as in MakeNewLevel.
        for (int i = 0; i < length; i++)
        {
            bottles.Add(poolBottle.EmptyObject);
            bottles[i].Init(this, nowLevel.bottles[i].ToArray(), nowLevel.hideSecenderyItem);
        }


        var add = nowLevel.countFree + (booster_02 ? 1 : 0);

        for (int i = 0; i < add; i++)
            AddEmptyBottle();

        poolTargetShower.HideAll();
        if (nowLevel.haveTarget == true)
        {
            targets = new Target[nowLevel.targets.Length];
            for (int i = 0; i < nowLevel.targets.Length; i++)
            {
                for (int j = 0; j < nowLevel.collors.Length; j++)  // پیدا کردن رنگ ما موریت زندگی ها
                    if (nowLevel.targets[i] == j)
                    {
                        targets[i] = new Target()
                        {
                            isDone = false,
                            shower = poolTargetShower.EmptyObject,
                            target = new LevelData.Target()
                            {
                                spr = config.sprites[j],
                                count = nowLevel.collors[j],
                            },
                        };
                        targets[i].shower.Show(targets[i].target);
                        // temp collects the color index of each target for the check below.
                        temp.Add(j);
                    }
            }
        }


        Sort(true);


        // Each item in the saved bottles removes one matching entry from temp. If a target color
        // is missing from the save, temp stays non-empty and the level is generated afresh; for
        // example, targets {2} with no item 2 in the save leave temp = {2}.
        for (int i = 0; i < nowLevel.bottles.Length; i++)
        {
            for (int j = 0; j < nowLevel.bottles[i].Count && temp.Count > 0; j++)
            {
                var index = temp.IndexOf(nowLevel.bottles[i][j]);
                if (index != -1) temp.RemoveAt(index);
            }
        }

        if (temp.Count == 0) Debug.Log("----------True Load-------------");
        else
        {
            Debug.Log("----------False Load------------");
            MakeNewLevel(nowLevel);
        }
        // Progress is reset from whichever layout ended up in nowLevel.
        InitProgresBar();
    }

    /// <summary>
    /// Drops the undo history, reloads the saved starting layout and takes a new first snapshot.
    /// </summary>
    public void Restart()
    {
        ClearSave();
        LoadSavedLevel(this.nowLevel);
        AddSave();
    }
    #endregion
    // -> رویداد اصلی در زمان زودن لیوان

    public IEnumerator ChekEndLevel()  // چک کردن رنگ هایی که انپلیت شده بودند
    {
        // After 0.75 s, decides whether the level is won. With targets, every target must be done;
        // without them, every bottle must be empty or flagged isEnd. A win starts Win, which waits
        // another 0.75 s before the callback.
        yield return new WaitForSeconds(0.75f);
        bool _isWin = true;
        if (nowLevel.haveTarget == true)
        {
            for (int i = 0, length = targets.Length; i < length; i++)
            {
                if (targets[i].isDone == false)
                {
                    _isWin = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < bottles.Count; i++)
            {
                if (!bottles[i].isEmpty && !bottles[i].isEnd) _isWin = false;
            }
        }
        if (_isWin) StartCoroutine(Win());
    }

    public IEnumerator Win() // برده 
    {
        yield return new WaitForSeconds(0.75f);
        if (win != null) win();
    }

    /// <summary>
    /// Hide only hides the play field. HideMain also returns all bottles to the pool and
    /// deactivates this object.
    /// </summary>
    public void Hide()
    {
        obj.SetActive(false);
    }
    public void HideMain()
    {
        Hide();
        poolBottle.HideAll();
        this.gameObject.SetActive(false);
    }

    #region -> Bar Progres
    /// <summary>
    /// Progress counts pairs of equal adjacent items. nowProges and targetproges are the start and
    /// end scores of the animation, firstValue is the number of pairs at the start, and
    /// fullProgress is the number of pairs on a fully sorted board.
    /// </summary>
    int nowProges;
    int targetproges;
    int firstValue;
    int fullProgress;

    public void InitProgresBar()
    {
        nowProges = 0;
        targetproges = 0;
        firstValue = 0;
        // Filled bottles are length minus the empty ones (countFree and the booster_02 bottle), so
        // this must run after the level is built. A sorted bottle has capecity - 1 equal pairs;
        // for example, capecity 5 and 3 filled bottles give 12.
        fullProgress = (capecity - 1) * (length - nowLevel.countFree - (booster_02 ? 1 : 0));
        for (int i = 0; i < nowLevel.bottles.Length; i++)
        {
            for (int j = 0; j < nowLevel.bottles[i].Count - 1; j++)
            {
                if (nowLevel.bottles[i][j] == nowLevel.bottles[i][j + 1])
                {
                    firstValue++;
                }
            }
        }

        // The tutorial uses fixed values for its hand-made layout.
        if (nowLevel.toutorial)
        {
            fullProgress = 3;
            firstValue = 2;
        }

        hud.progressBar.Init(reward);
        hud.progressBar.UpdateValue(0);
    }

    /// <summary>
    /// Recounts equal neighbours across all bottles, minus the starting pairs. It then restarts the
    /// one-second animation from the previous target to the new score.
    /// </summary>
    public void UpdateProgresBar()
    {

        int score = -firstValue;
        for (int i = 0; i < bottles.Count; i++)
        {
            for (int j = 0; j < bottles[i].stack.Count - 1; j++)
            {
                if (bottles[i].stack[j] == bottles[i].stack[j + 1])
                    score++;
            }
        }
        nowProges = targetproges;
        targetproges = score;
        timerShower = 0;
    }

    float timerShower;
    /// <summary>
    /// Animates from nowProges to targetproges over one second of fixed steps. Percent is measured
    /// from the start: with fullProgress 12 and firstValue 4, a score of 4 shows 50 and a score of
    /// 8 shows 100, which starts the end-of-level check.
    /// </summary>
    public void UpdateShowProgesBar()
    {
        if (timerShower > 1) return;
        timerShower += Time.fixedDeltaTime;
        float percent = Mathf.Lerp(nowProges, targetproges, timerShower) * 100 / (fullProgress - firstValue);
        hud.progressBar.UpdateValue(percent);
        if (percent == 100)
        {
            StartCoroutine(ChekEndLevel());
        }
    }

    #endregion

    #region -> PowerUp
    /// <summary>
    /// booster_01 adds time at Play. booster_02 adds one empty bottle when the level is built, and
    /// InitProgresBar subtracts that bottle again.
    /// </summary>
    bool booster_01, booster_02;

    public void SetBooster(bool _booster_01, bool _booster_02)
    {
        booster_01 = _booster_01;
        booster_02 = _booster_02;
        if (booster_01) GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Booster:Booster_01:" + nowLevel.name);
        if (booster_02) GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Booster:Booster_02:" + nowLevel.name);
    }

    /// <summary>
    /// Adds an empty bottle, re-lays out the board and snapshots, so the history includes the new
    /// bottle.
    /// </summary>
    public void PowerUp_01_AddBottle()
    {
        AddEmptyBottle();
        Sort(true);
        AddSave();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PowerUp:AddBottle:" + nowLevel.name);
    }

    /// <summary>
    /// Starts or restarts a freeze. timerFreez is zeroed, so a second use during a freeze gives the
    /// full duration again.
    /// </summary>
    public void PowerUp_02_FreezeTime()
    {
        freezeTime = true;
        timerFreez = 0;
        hud.SetFreezTime(freezeTime);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PowerUp:FreezeTime:" + nowLevel.name);
    }

    /// <summary>
    /// Empties the undo history. The powerUp_02 HUD control is enabled only when more than one
    /// snapshot exists.
    /// </summary>
    public void ClearSave()
    {
        savedClass.Clear();
        hud.powerUp_02.SetState(false);
        hud.powerUp_02.SetState(savedClass.Count > 1);
    }

    /// <summary>
    /// Appends a copy of every bottle's current stack, one snapshot per call.
    /// </summary>
    public void AddSave()
    {
        SaveClass temp = new SaveClass();
        temp.bottles = new List<int>[bottles.Count];
        for (int i = 0, length = bottles.Count; i < length; i++)
        {
            temp.bottles[i] = new List<int>();
            temp.bottles[i].AddRange(bottles[i].stack);
        }
        savedClass.Add(temp);


        hud.powerUp_02.SetState(savedClass.Count > 1);
    }

    /// <summary>
    /// Undo. The newest snapshot is the current state, so it is dropped and the one before it is
    /// rebuilt; this needs at least two snapshots, which is when the HUD control is enabled. length
    /// is reset to the restored count, so bottles added after that snapshot are removed too.
    /// </summary>
    public void LoadBack()
    {
        Debug.Log("Load Back ");

        savedClass.RemoveAt(savedClass.Count - 1);

        SaveClass temp = savedClass[savedClass.Count - 1];
        bottles.Clear();
        poolBottle.HideAll();
        for (int i = 0; i < temp.bottles.Length; i++)
        {
            bottles.Add(poolBottle.EmptyObject);
            bottles[i].Init(this, temp.bottles[i].ToArray(), nowLevel.hideSecenderyItem);
        }
        length = bottles.Count;
        Sort(true);
        UpdateProgresBar();
        hud.powerUp_02.SetState(savedClass.Count > 1);


        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("PowerUp:Back:" + nowLevel.name);
    }

    #endregion


    /// <summary>
    /// Maps 1, 2 and 3 to three Android haptic constants; other values do nothing.
    /// </summary>
    public void Vibrate(int _value)
    {
        switch (_value)
        {
            case 1:
                CandyCoded.HapticFeedback.HapticFeedback.PerformHapticFeedback(HapticFeedbackConstants.CLOCK_TICK);
                break;
            case 2:
                CandyCoded.HapticFeedback.HapticFeedback.PerformHapticFeedback(HapticFeedbackConstants.CONFIRM);
                break;
            case 3:
                CandyCoded.HapticFeedback.HapticFeedback.PerformHapticFeedback(HapticFeedbackConstants.VIRTUAL_KEY);
                break;
        }
    }

}
