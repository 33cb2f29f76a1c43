// The host's part: builds in code the scene that the engine would load (its objects, components and
// references), reads the data files into the assets, and hands the player's taps and presses to the engine.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalsaza;
using Dalsaza.Client.Sound;
using Dalsaza.system.Currency;
using Dalsaza.system.Language;
using Dalsaza.system.Shop;
using Dalsaza.system.Spiner;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Word = Dalsaza.SpecialData.Language.Default;

/// <summary>
/// Keeps the main parts that Build creates, so the host can reach them after the root is active.
/// </summary>
public class Scene
{
    public GameManager game;
    public LevelManager levelManager;
    public GamePlay gamePlay;
    public GamePlay eventGamePlay;
    public CustomEvent customEvent;
    public BigEventManager bigEvent;
    public ShopManager shop;
    public Config config;
    /// <summary>
    /// The pages that Show lists, in this order, whenever they are active in the hierarchy.
    /// </summary>
    public GameObject[] panels;

    #region -> Building
    static GameObject Make(string _name, GameObject _parent)
    {
        GameObject item = new GameObject(_name);
        // A null parent leaves the object at the top level. Build uses that for its root.
        if (_parent) item.transform.parent = _parent.transform;
        return item;
    }

    /// <summary>
    /// Returns the same object, so the call can wrap a Make inline.
    /// </summary>
    static GameObject Hidden(GameObject _object)
    {
        _object.SetActive(false);
        return _object;
    }

    /// <summary>
    /// Each component gets a fresh object of its own, named for its role, which is the name Press,
    /// Show and GameObject.Find use.
    /// </summary>
    static T Add<T>(string _name, GameObject _parent) where T : Component => Make(_name, _parent).AddComponent<T>();

    static RTLTextMeshPro Text(string _name, GameObject _parent) => Add<RTLTextMeshPro>(_name, _parent);

    static Image Img(string _name, GameObject _parent) => Add<Image>(_name, _parent);

    /// <summary>
    /// Sprites carry only a name, which is what Show prints for images and colours.
    /// </summary>
    static Sprite Art(string _name) => new Sprite { name = _name };

    static CurrencyManager.CurrencyNeeded Reward(CurrencyManager.CurrencyName _type, int _count) =>
        new CurrencyManager.CurrencyNeeded { type = _type, count = _count };

    static Button MakeButton(string _name, GameObject _parent, UnityAction _onClick)
    {
        Button button = Add<Button>(_name, _parent);
        // The listener goes straight onto the button, so it works even before the object is
        // activated.
        button.onClick.AddListener(_onClick);
        return button;
    }

    /// <summary>
    /// Unlike MakeButton, no listener is added here. ButtonController's Awake links btn to onClick,
    /// so the click works only once the object has been active, and onClick may stay null or be set
    /// later.
    /// </summary>
    static ButtonController Btn(string _name, GameObject _parent, UnityAction _onClick = null)
    {
        Button button = Add<Button>(_name, _parent);
        ButtonController controller = button.gameObject.AddComponent<ButtonController>();
        controller.btn = button;
        controller.onClick = _onClick;
        return controller;
    }

    static void Label(string _name, GameObject _parent, Word _word, SpecialData.MaterialLanguage _material = SpecialData.MaterialLanguage.Normal)
    {
        LanguageShower shower = Add<LanguageShower>(_name, _parent);
        shower.type = _word;
        shower.material = _material;
        // The text component sits on the same object as the shower, so Walk prints the label under
        // the label's own name.
        shower.text = shower.gameObject.AddComponent<RTLTextMeshPro>();
    }

    static T Line<T>(string _name, GameObject _parent) where T : ItemSubShowerShop
    {
        T line = Add<T>(_name, _parent);
        line.icon = Img("Icon", line.gameObject);
        line.count_txt = Text("Count", line.gameObject);
        return line;
    }

    static ProgressBar Bar(string _name, GameObject _parent)
    {
        ProgressBar bar = Add<ProgressBar>(_name, _parent);
        bar.value_txt = bar.gameObject.AddComponent<RTLTextMeshPro>();
        return bar;
    }

    /// <summary>
    /// Four layers give a bottle of capacity four, matching capecity in MakeGamePlay. Layer i sits
    /// at y = -0.9 + 0.6 i, so at -0.9, -0.3, 0.3 and 0.9. Its pour pivot y is 1.6 - 0.1 i and its
    /// angle is 80 - 10 i, giving 80, 70, 60 and 50.
    /// </summary>
    static Bottle MakeBottle(GameObject _parent)
    {
        Bottle bottle = Add<Bottle>("Bottle", _parent);
        // A 1 by 2.5 box around the bottle's centre, so a tap at the bottle's position, as Tap
        // makes, lands on it.
        bottle.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2.5f);
        bottle.sorting = bottle.gameObject.AddComponent<SortingGroup>();
        bottle.ani = bottle.gameObject.AddComponent<Animator>();
        bottle.child = Make("Body", bottle.gameObject).transform;
        bottle.showers = new ColorShower[4];
        bottle.configs = new Bottle.Config[4];
        for (int i = 0; i < 4; i++)
        {
            ColorShower layer = bottle.showers[i] = Add<ColorShower>("Layer" + i, bottle.child.gameObject);
            layer.transform.localPosition = new Vector3(0, -0.9f + i * 0.6f);
            layer.ani = layer.gameObject.AddComponent<Animator>();
            layer.sr = layer.gameObject.AddComponent<SpriteRenderer>();
            layer.hideItem = Make("Cover", layer.gameObject);
            bottle.configs[i] = new Bottle.Config { privot = new Vector2(0.7f, 1.6f - i * 0.1f), degree = 80 - i * 10 };
        }
        bottle.droperShower = Add<SpriteRenderer>("Drop", bottle.child.gameObject);
        // Short enough that every pour, the one-second delay and the flight to a target end before the win
        // check, 1.75 s after the last pour.
        bottle.timeMove = bottle.timeFill = 0.04f;
        return bottle;
    }

    /// <summary>
    /// Restart and Reset are returned without listeners, since the handlers differ: the main board
    /// uses its own Restart and the level manager's reset, while the event board uses the big
    /// event's.
    /// </summary>
    static (GamePlay, Button, Button) MakeGamePlay(string _name, GameObject _root, Config _config, Bottle _bottle, TargetShower _target, GameObject _pause)
    {
        GamePlay play = Add<GamePlay>(_name, _root);
        play.capecity = 4;
        play.config = _config;
        play.obj = Make("Board", play.gameObject);
        play.doorAni = Add<Animator>("Door", play.obj);
        play.sorting = Add<SortingItem>("Bottles", play.obj);
        play.sorting.countRow = 4;
        play.sorting.Pivot = new Vector2(-1.8f, 1.5f);
        play.sorting.Space = new Vector2(1.2f, -3);
        // Clones come from the inactive prefab bottle and are placed under the bottle grid.
        play.poolBottle.prefab = _bottle;
        play.poolBottle.parent = play.sorting.transform;
        HUD hud = play.hud = Add<HUD>("HUD", play.obj);
        GameObject targets = Make("Targets", hud.gameObject);
        targets.transform.localPosition = new Vector3(0, 3.8f);
        // The HUD and the board share one prefab and one parent for targets, so both pools fill
        // the same Targets object. Show reads them from there.
        hud.poolTarget.prefab = play.poolTargetShower.prefab = _target;
        hud.poolTarget.parent = play.poolTargetShower.parent = targets.transform;
        hud.timer = Make("Timer", hud.gameObject);
        hud.timer_txt = Text("TimerText", hud.timer);
        hud.timerBar = Bar("TimerBar", hud.timer);
        // Starts hidden. Show prints "frozen" while it is active.
        hud.freez = Hidden(Make("Frozen", hud.gameObject));
        hud.progressBar = Bar("Progress", hud.gameObject);
        hud.progressBar.rewardShower = Line<CurrencyGroupShower_Item>("ProgressReward", hud.progressBar.gameObject);
        hud.powerUp_01 = Btn("AddBottle", hud.gameObject, play.PowerUp_01_AddBottle);
        // Undo is powerUp_02, whose interactable state Show prints as on or off.
        hud.powerUp_02 = Btn("Undo", hud.gameObject, play.LoadBack);
        MakeButton("FreezeTime", hud.gameObject, play.PowerUp_02_FreezeTime);
        // Pause stops the main level alone, so the event's HUD has no Pause button.
        if (_pause != null)
            MakeButton("Pause", hud.gameObject, () =>
            {
                _pause.SetActive(true);
                GameManager.SetState(GameManager.State.Pause);
            });
        return (play, Add<Button>("Restart", hud.gameObject), Add<Button>("Reset", hud.gameObject));
    }

    /// <summary>
    /// Returns the panel's root, not the RewardPanel's object, because the root is what goes into
    /// panels.
    /// </summary>
    static GameObject MakePanel(string _name, GameObject _parent, bool _lose, Word _word)
    {
        RewardPanel panel = Add<RewardPanel>(_name, _parent);
        panel.lose = _lose;
        panel.root = Make(_name + "Panel", panel.gameObject);
        panel.rewardShower = Line<CurrencyGroupShower_Item>(_name + "Reward", panel.root);
        panel.claim_btn = Btn(_name + "Claim", panel.root);
        Label(_name + "Label", panel.root, _word);
        return panel.root;
    }

    static ShopManager.Item MakeItem(int _index, string _name, float _price, bool _best, GameObject _page, params CurrencyManager.CurrencyNeeded[] _reward)
    {
        ItemShopController view = Add<ItemShopController>("Item" + _index, _page);
        view.buyBtn = Btn("Buy" + _index, view.gameObject);
        view.priceTxt = Text("Price", view.gameObject);
        // Two reward lines per shop item, the most that any item here carries. coins_big uses
        // both.
        view.countRewardTxt = new[] { Line<ItemSubShowerShop>("Reward1", view.gameObject), Line<ItemSubShowerShop>("Reward2", view.gameObject) };
        view.icon = Img("Icon", view.gameObject);
        view.iconMoney_img = Img("Money", view.gameObject);
        view.bestselling = Img("BestSelling", view.gameObject).gameObject;
        view.bestselling.GetComponent<Image>().sprite = Art("BestSelling");
        // The data item links to its view and gets a sprite named after the item.
        return new ShopManager.Item { name = _name, icon = Art(_name), price = _price, reward = _reward, item = view, Bestselling = _best };
    }

    /// <summary>
    /// Builds the game's scene under an inactive root, sets its references, then activates it, as the engine
    /// loads a scene's fields before Awake. _data is the folder of config.json and language.json.
    /// </summary>
    public static Scene Build(string _data)
    {
        PlayerLoop.Clear();
        Scene scene = new Scene();
        GameObject root = Hidden(new GameObject("Scene"));
        Config config = scene.config = ScriptableObject.CreateInstance<Config>();
        // Overwrites the fields of the new instance, so fields missing from the JSON keep their
        // defaults.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(_data, "config.json")), config);

        Camera camera = Add<Camera>("Main Camera", root);
        // The MainCamera tag is what Camera.main looks for, and Tap depends on it.
        camera.gameObject.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);

        // Prefabs lie under an inactive holder, as assets outside the scene.
        GameObject prefabs = Hidden(Make("Prefabs", root));
        Bottle bottle = MakeBottle(prefabs);
        TargetShower target = Add<TargetShower>("Target", prefabs);
        target.icon = Img("Icon", target.gameObject);
        target.count_txt = Text("Count", target.gameObject);
        target.done = Make("Done", target.gameObject);
        FlyIcon fly = Add<FlyIcon>("FlyIcon", prefabs);
        fly.img = fly.gameObject.AddComponent<Image>();

        CurrencyManager currency = Add<CurrencyManager>("Currency", root);
        // Icons and counters are in the same order, coin then gem.
        currency.icons = new[] { Art("Coin"), Art("Gem") };
        currency.counters = new[] { Text("Coins", currency.gameObject), Text("Gems", currency.gameObject) };
        currency.counters[0].transform.localPosition = new Vector3(-2, 4.6f);
        currency.counters[1].transform.localPosition = new Vector3(0, 4.6f);
        EnergySystem energy = Add<EnergySystem>("EnergySystem", root);
        energy.count_txt = Text("Energy", energy.gameObject);
        Add<EffectPlayer>("Effects", root).effects = new[] { Add<Animator>("FillBottle", root) };
        RewardShower flights = Add<RewardShower>("RewardShower", root);
        flights.pool.prefab = fly;
        flights.pool.parent = flights.transform;
        SoundController sound = Add<SoundController>("Sound", root);
        sound.sfxSource = sound.gameObject.AddComponent<AudioSource>();
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // One clip per Sfx name, in enum order, so SoundController's sfx[(int)_sfx] finds the
        // matching clip. For example, Sfx.Pop is 3, and sfx[3] is named "Pop".
        sound.sfx = Enum.GetNames(typeof(SpecialData.Sound.Sfx)).Select(n => new AudioClip { name = n }).ToArray();
        sound.audios = new[] { new AudioClip { name = "Music" } };
        TutorialManager tutorial = Add<TutorialManager>("Tutorial", root);
        // One hidden object per Tutorial value, such as "Hint_Idle" and "Hint_Wait". Show prints
        // the first one that is active.
        tutorial.hints = Enum.GetNames(typeof(SpecialData.Tutorial)).Select(n => Hidden(Make("Hint_" + n, tutorial.gameObject))).ToArray();
        LanguageController language = Add<LanguageController>("Language", root);
        language.data = ScriptableObject.CreateInstance<LanguageMainData>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(_data, "language.json")), language.data);

        GameManager game = scene.game = Add<GameManager>("Game", root);
        game.user = game.gameObject.AddComponent<Dalsaza.system.Server.UserController>();
        GameObject pause = Hidden(Make("PausePanel", root));
        // Resume and Menu each hide the pause panel before changing state, so it never stays open
        // over another state.
        MakeButton("Resume", pause, () =>
        {
            pause.SetActive(false);
            GameManager.SetState(GameManager.State.GamePlay);
        });
        MakeButton("Menu", pause, () =>
        {
            pause.SetActive(false);
            GameManager.SetState(GameManager.State.MainMenu);
        });
        // The extra-chance page starts hidden and holds the take-time and give-up buttons.
        game.extraChance = Hidden(Make("ExtraChance", root));
        game.takeTime_btn = Btn("TakeTime", game.extraChance);
        game.giveUp_btn = Btn("GiveUp", game.extraChance);
        GameObject winPanel = MakePanel("Win", root, false, Word.Win);
        GameObject losePanel = MakePanel("Lose", root, true, Word.Lose);

        // The same LevelManager is set on both the Scene and the GameManager.
        LevelManager level = scene.levelManager = game.levelManager = Add<LevelManager>("Level", root);
        level.config = config;
        level.reward = Reward(CurrencyManager.CurrencyName.Coin, 2);
        (GamePlay main, Button restart, Button reset) = MakeGamePlay("GamePlay", root, config, bottle, target, pause);
        level.gamePlay = scene.gamePlay = main;
        restart.onClick.AddListener(main.Restart);
        reset.onClick.AddListener(level.ResetLevel);

        // The event's levels race the clock, so that they can be lost on time.
        (GamePlay eventPlay, Button eventRestart, Button eventReset) = MakeGamePlay("EventGamePlay", root, config, bottle, target, null);
        scene.eventGamePlay = eventPlay;
        BigEventManager big = scene.bigEvent = Add<BigEventManager>("BigEvent", root);
        big.gamePlay = eventPlay;
        big.config = config;
        // Takes the second level of config.json, so the file must list at least two levels.
        big.level = config.levels[1];
        eventRestart.onClick.AddListener(big.Restart);
        eventReset.onClick.AddListener(big.ResetLevel);

        CustomEvent custom = scene.customEvent = Add<CustomEvent>("CustomEvent", root);
        custom.root = Make("EventPage", custom.gameObject);
        custom.winReward = Reward(CurrencyManager.CurrencyName.Gem, 5);
        custom.loseReward = Reward(CurrencyManager.CurrencyName.Coin, 3);
        // The custom event plays on the same board as the big event.
        custom.gamePlay = eventPlay;
        custom.levelData = new[] { config.levels[1] };
        custom.rewardShower = Line<CurrencyGroupShower_Item>("EventReward", custom.root);
        custom.play_btn = Btn("EventPlay", custom.root);
        custom.spinBtn_txt = Text("EventPlayText", custom.play_btn.gameObject);
        custom.hide_btn = Btn("EventClose", custom.root);
        custom.timer_Reset_txt = Text("EventTimer", custom.root);
        // With this name, the timer's end time is saved under the prefs key "TimerEvent".
        custom.timer.name = "Event";
        custom.give_Reward = SpecialData.Sound.Sfx.Win;
        ItemSpiner package = Add<ItemSpiner>("EventPackage", custom.root);
        package.compeleted_img = Img("PackageDone", package.gameObject);
        package.icon_img = Img("PackageIcon", package.gameObject);
        package.txt_shower = Text("PackageCount", package.gameObject);
        package.package.name = "Gems";
        package.package.reward = Reward(CurrencyManager.CurrencyName.Gem, 5);
        // Listeners run in the order they were added, so the package first claims and then shows
        // its new state. ResetPackage works the same way.
        MakeButton("ClaimPackage", custom.root, package.Claim).onClick.AddListener(package.Show);
        MakeButton("ResetPackage", custom.root, package.ResetData).onClick.AddListener(package.Show);

        ShopManager shop = scene.shop = Add<ShopManager>("ShopManager", root);
        // The shop page starts hidden. The shop manager object itself stays active.
        shop.page = Hidden(Make("ShopPage", shop.gameObject));
        shop.rialIcon = Art("Rial");
        shop.back_btn = Btn("ShopBack", shop.page);
        // Prices and rewards per item. Only the second is marked best-selling.
        shop.items = new[]
        {
            MakeItem(1, "coins_small", 150000, false, shop.page, Reward(CurrencyManager.CurrencyName.Coin, 100)),
            MakeItem(2, "coins_big", 450000, true, shop.page, Reward(CurrencyManager.CurrencyName.Coin, 2000), Reward(CurrencyManager.CurrencyName.Gem, 8)),
            MakeItem(3, "gems", 990000, false, shop.page, Reward(CurrencyManager.CurrencyName.Gem, 50)),
        };

        // The main menu is the only page here that is not built hidden.
        GameObject menu = game.mainMenu = Make("MainMenu", root);
        // The chosen boosters hold for the level that starts, not for later ones.
        MakeButton("Play", menu, () =>
        {
            GameManager.SetState(GameManager.State.GamePlay);
            level.SetBooster(false, false);
        });
        Label("PlayLabel", menu, Word.Play, SpecialData.MaterialLanguage.Outline);
        MakeButton("Shop", menu, shop.Show);
        Label("ShopLabel", menu, Word.Shop);
        MakeButton("Booster1", menu, () => level.SetBooster(true, false));
        MakeButton("Booster2", menu, () => level.SetBooster(false, true));
        EventBtnShower eventButton = Add<EventBtnShower>("EventButton", menu);
        eventButton.spiner_btn = eventButton.gameObject.AddComponent<Button>();
        eventButton.timer_txt = Text("EventButtonTimer", eventButton.gameObject);
        eventButton.customEvent = custom;
        Label("EventLabel", eventButton.gameObject, Word.Event);

        // The four state handlers handed to the GameManager.
        game.states = new StateBase[] { level, big, custom, shop };
        scene.panels = new[] { menu, pause, game.extraChance, winPanel, losePanel, custom.root, shop.page };
        root.SetActive(true);
        // The package shows a saved claim from the start, as a page set up in a scene would.
        package.Show();
        return scene;
    }

    /// <summary>
    /// The screenshot tool's scene: two cameras, a render texture with a pattern of black and coloured pixels
    /// (there is no renderer to draw it), and the targets with their meshes.
    /// </summary>
    public static ScreenShoot BuildShots()
    {
        PlayerLoop.Clear();
        GameObject root = Hidden(new GameObject("Shots"));
        ScreenShoot shoot = Add<ScreenShoot>("ScreenShoot", root);
        shoot.state = ScreenShoot.State.Group;
        shoot.namePhoto = "Single";
        shoot.renderCamera = Add<Camera>("Main Camera", root);
        shoot.camera2 = Add<Camera>("Camera2", root);
        // A 32 by 32 pattern with x and y taken from the centre, each from -16 to 15. Pixels with
        // x² + y² < 100 form an orange disc, rows with y above 12 are dark blue, and the rest are
        // black. For example, i = 0 gives (-16, -16), which is black, and i = 528 gives (0, 0), in
        // the disc.
        RenderTexture texture = shoot.renderTexture = new RenderTexture(32, 32);
        for (int i = 0; i < texture.pixels.Length; i++)
        {
            int x = i % 32 - 16, y = i / 32 - 16;
            texture.pixels[i] = x * x + y * y < 100 ? new Color(0.9f, 0.3f, 0.1f) : y > 12 ? new Color(0.02f, 0.02f, 0.3f) : Color.black;
        }
        shoot.targets = new[] { "Cube", "Bottle" }.Select((name, i) =>
        {
            MeshFilter filter = Add<MeshFilter>(name, root);
            filter.gameObject.AddComponent<MeshRenderer>();
            // Each mesh holds just two corner vertices. Target i spans x from -1 to 1 and y from
            // -1 - i to 1 + i, so Cube is 2 tall and Bottle is 4.
            filter.mesh = new Mesh { vertices = new[] { new Vector3(-1, -1 - i), new Vector3(1, 1 + i) } };
            return filter.transform;
        }).ToArray();
        // The output folder exists before the root activates.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "ScreenShots", "Icon"));
        root.SetActive(true);
        return shoot;
    }
    #endregion

    #region -> Input
    /// <summary>Clicks an active button of the scene by its object's name.</summary>
    public static void Press(string _name)
    {
        // GameObject.Find finds only active objects, so a button on a hidden page counts as
        // missing.
        Button button = GameObject.Find(_name)?.GetComponent<Button>();
        // A button that is present but not interactable is reported the same way as a missing one.
        if (button == null || !button.interactable) Console.WriteLine("no button to press: " + _name);
        else button.onClick.Invoke();
    }

    /// <summary>Taps a screen point and runs the frame that sees it.</summary>
    public static void Point(Vector3 _screen)
    {
        Input.Press(_screen);
        PlayerLoop.Run(PlayerLoop.Step);
    }

    /// <summary>Taps where a bottle of the level in play stands.</summary>
    public static void Tap(int _bottle)
    {
        // Converts the bottle's world position through the tagged main camera, then taps there.
        Point(Camera.main.WorldToScreenPoint(GameManager.gamePlay.bottles[_bottle].transform.position));
    }

    /// <summary>Runs an object's [ContextMenu] item by name, as the editor does.</summary>
    public static void Menu(string _object, string _item)
    {
        // A missing or inactive object gives an empty list and falls through to the message.
        // Non-public methods are searched as well.
        foreach (MonoBehaviour item in GameObject.Find(_object)?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0])
            foreach (MethodInfo method in item.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.GetCustomAttribute<ContextMenu>()?.menuItem == _item)
                {
                    // Invokes the first matching method, in component order, with no arguments,
                    // and stops there.
                    method.Invoke(item, null);
                    return;
                }
        Console.WriteLine("no menu item: " + _object + " " + _item);
    }
    #endregion
}
