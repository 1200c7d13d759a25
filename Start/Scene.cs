/*
 * Builds the game's object tree in code and then starts it. Build creates the root objects through
 * Node, which records each parentless object in Roots: the inactive prefab root, the managers, the
 * camera, the EventSystem, PanelManager with one panel per PanelType name, ADManager and the four
 * screen roots. It then fills the scripts' fields with child objects made by the small helpers at
 * the end. Btn and Click resolve each handler by reflection when Build runs, so a misspelled
 * handler stops Build with MissingMethodException. They record the exact delegate in Wired, which
 * Program uses to map a button's listeners back to a component, method and argument. BuildPlay
 * takes the Play root, and Host.Load runs once every field is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// The scene a Unity project would hold, built in code: the objects the game's scripts look up by
/// name, their components and public fields, blank placeholder art, and the buttons' OnClick
/// handlers (recorded in Wired, so the start presses a button the way a finger would). Build ends
/// with the scene load. The Main screen starts active, Level, Play and Feed inactive; panels start
/// hidden under PanelManager, one child per PanelType name; prefabs sit under an inactive root.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// A button's OnClick as the scene wires it: the handler's component, method and fixed argument,
    /// and the listener that calls it.
    /// </summary>
    public class Wire
    {
        /// <summary>
        /// The Button whose onClick holds call.
        /// </summary>
        public Button button;
        /// <summary>
        /// The component the handler runs on. Program.Calls also builds wires for listeners found
        /// outside Wired, where this can be the component that holds the button in a field.
        /// </summary>
        public Component target;
        /// <summary>
        /// The handler's name as given to Click, for example EnterPanel. In wires that
        /// Program.Holder builds, it is a field name instead.
        /// </summary>
        public string method;
        /// <summary>
        /// The fixed argument as text, or null for a handler without parameters. Program.Press
        /// compares it to the typed argument ignoring case, so the SaleOff icon's wire answers to
        /// "PanelManager.EnterPanel saleoff".
        /// </summary>
        public string arg;
        /// <summary>
        /// The same delegate instance that was passed to AddListener. Program.Calls matches
        /// listeners to wires with ReferenceEquals, so a fresh lambda stored here would never
        /// match.
        /// </summary>
        public UnityAction call;
    }

    /// <summary>
    /// Every object that Node creates with a null parent, in creation order, including the inactive
    /// Prefabs root. Program's searches (Press, Holder, Scroll, Show) start from these roots, so an
    /// object reachable from none of them cannot be pressed or shown.
    /// </summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();
    /// <summary>
    /// One entry per Click call, in build order.
    /// </summary>
    public static readonly List<Wire> Wired = new List<Wire>();
    /// <summary>
    /// A bare object with no components. Program refuses Press and Scroll while it is inactive, and
    /// LevelButtonManager receives the same object.
    /// </summary>
    public static GameObject EventSystem;
    /// <summary>
    /// Inactive root, so every template parented here is inactive in the hierarchy and no button on
    /// it passes Program.Shown.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Indexed by the animal type 0 to 6 in AnimalPrefab; its seven entries match the seven farm
    /// slots. Types 0, 1 and 4 get the base Animal class.
    /// </summary>
    static readonly Type[] animalClass = { typeof(Animal), typeof(Animal), typeof(Animal_sheep), typeof(Animal_cow), typeof(Animal), typeof(Animal_Horse), typeof(Animal_Panda) };
    // Treasure boxes on the map: level, then the bonus (gold, tools 0 to 2, 1-based animal type).
    static readonly int[][] boxes = { new[] { 3, 10, 1, 0, 0, 0 }, new[] { 10, 20, 0, 1, 0, 1 }, new[] { 20, 30, 0, 0, 1, 3 } };

    /// <summary>
    /// The steps depend on each other in order. BuildPanels runs before the screens because the
    /// Main and Level screens take panels out of its dictionary, and the screens exist before
    /// SceneManager's arrays are filled. Host.Load comes last, after all fields are assigned.
    /// </summary>
    public static void Build()
    {
        // Emptying both lists first means a second Build does not keep the previous build's roots
        // and wires in Program's searches.
        Roots.Clear();
        Wired.Clear();
        // Created first, so it is Roots[0] and is ready to parent the effect and ad templates.
        prefabs = Node("Prefabs", null, false);

        GameObject manager = Node("Manager", null);
        Add<DataManager>(manager, "DataManager");
        AudioManager audio = Add<AudioManager>(manager, "AudioManager");
        // Sound and Music are child objects of AudioManager, each with its own AudioSource; only
        // Music loops.
        Add<AudioSource>(audio.gameObject, "Sound");
        Add<AudioSource>(audio.gameObject, "Music").loop = true;
        SceneManager scenes = Add<SceneManager>(manager, "SceneManager");
        EffectManager effect = Add<EffectManager>(manager, "EffectManager");
        BuildEffects(effect);

        GameObject camera = Node("Main Camera", null);
        // The tag makes Camera.main return this camera, which Program.Tap uses to turn card
        // positions into screen points.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<SetSize>();
        EventSystem = Node("EventSystem", null);

        PanelManager panels = Add<PanelManager>(null, "PanelManager");
        // Sort order 10 places panels above the screen canvases (default order) and below the
        // ADManager canvas at 20.
        panels.gameObject.AddComponent<Canvas>().sortingOrder = 10;
        // Keyed by PanelType name, for example "Pause" or "LevelHard"; the screens below pick
        // panels out by these keys.
        Dictionary<string, PanelBase> panel = BuildPanels(panels);

        SystemNotify notify = Add<SystemNotify>(null, "SystemNotify");
        ADManager ad = Add<ADManager>(null, "ADManager");
        ad.gameObject.AddComponent<Canvas>().sortingOrder = 20;
        // Ad templates sit under the inactive prefab root.
        ad.ADLeftPrefab = Img(prefabs, "ADLeft").gameObject;
        ad.ADMidPrefab = Img(prefabs, "ADMid").gameObject;
        ad.ADSmallPrefab = Img(prefabs, "ADSmall").gameObject;

        GameObject main = Root("Main", true);
        GameObject level = Root("Level", false);
        GameObject play = Root("Play", false);
        GameObject feed = Root("Feed", false);

        // Main: title, Play and More buttons, the cross-promo icon, the menu.
        MainScene mainScene = main.AddComponent<MainScene>();
        // The casts below throw during Build if BuildPanels gave that name a different panel
        // class.
        UI_MainSceneAni mainAni = main.AddComponent<UI_MainSceneAni>();
        mainAni.download = (PanelDownload)panel["Download"];
        mainAni.moreGame = (PanelMoreGame)panel["MoreGame"];
        mainAni.pause = (PanelPause)panel["Pause"];
        mainAni.logo = Img(main, "Logo").gameObject;
        Img(mainAni.logo, "Background").gameObject.AddComponent<ShowBG>();
        mainAni.playButton = Btn(main, "Play", mainScene, "PlayGame");
        // ChangePosByLanguage gets one zero position per language, matching the 12 values that
        // Lang splits.
        Lang(mainAni.playButton, "Text", "Play|Jugar|Jogar|العب|Jouer|プレイ|Spielen|플레이|開始|खेलें|Играть|Gioca").gameObject.AddComponent<ChangePosByLanguage>().pos = Enumerable.Repeat(Vector3.zero, 12).ToArray();
        mainAni.moreButton = Btn(main, "More", mainScene, "MoreGame");
        // The badge and its count sit inside the More button.
        mainScene.moreGameGo = Node("Badge", mainAni.moreButton);
        mainScene.moreGameText = Txt(mainScene.moreGameGo, "Count");
        LoadIcon loadIcon = Img(main, "LoadIcon").gameObject.AddComponent<LoadIcon>();
        // No listener is wired to this Button here, so it appears in Wired with no entry.
        loadIcon.gameObject.AddComponent<Button>();
        loadIcon.image = new[] { Img(loadIcon.gameObject, "Icon") };
        loadIcon.tool = new GameObject[0];
        loadIcon.tip = Node("Tip", loadIcon.gameObject);
        // The slot is the icon object itself, and tool is empty.
        loadIcon.slot = loadIcon.gameObject;
        // Adds the Pause menu button to the Main screen.
        Menu(main, panels);

        // Level: the map (a scroll view whose content holds three recycled sections of 22 levels, one
        // 66-level page, and the boxes), the top bar.
        GameObject map = Node("Map", level);
        // The map content is 720 by 5884.49 units and carries the LevelButtonManager.
        LevelButtonManager levels = Rect(map, "Content", 720, 5884.49f).AddComponent<LevelButtonManager>();
        levels.transform.localPosition = new Vector3(0, 31260, 0);
        levels.eventSystem = EventSystem;
        ScrollRect scroll = map.AddComponent<ScrollRect>();
        // Program.Scroll only picks a ScrollRect whose content is set, so this assignment is what
        // makes the map scrollable by command.
        scroll.content = (RectTransform)levels.transform;
        // The scrolled value is ignored; each change just calls OnMove. A Program scroll of 250
        // makes three drags of about 83.3 units and triggers at least that many calls.
        scroll.onValueChanged.AddListener(v => levels.OnMove());
        // One Light object, shared by all three sections through MapSliced.light.
        GameObject light = Img(levels.gameObject, "Light").gameObject;
        Img(light, "Effect");
        levels.mapSliced = new GameObject[3];
        for (int s = 0; s < 3; s++)
        {
            // Each section is a third of the content height, about 1961.5 units.
            GameObject section = levels.mapSliced[s] = Rect(levels.gameObject, "Section" + s, 720, 5884.49f / 3);
            MapSliced sliced = section.AddComponent<MapSliced>();
            // The section's first level offset: 0, 22 and 44.
            sliced.buttonCount = s * 22;
            sliced.light = light;
            for (int i = 0; i < 22; i++)
                LevelButtonNode(section, i);
            LevelBox box = Node("Box", section).AddComponent<LevelBox>();
            box.level = boxes[s][0];
            // For example, section 1 gets level 10 and bonus {20, 0, 1, 0, 1}.
            box.bonus = boxes[s].Skip(1).ToArray();
        }
        // Gold counter on the Level screen; the Feed screen gets its own at 452.
        Gold(level);
        Strength strength = Img(level, "Strength").gameObject.AddComponent<Strength>();
        // Click adds the Button to the Strength object itself, so a touch anywhere on the counter
        // calls ButtonAdd.
        Click(strength.gameObject, strength, "ButtonAdd");
        strength.strengthText = Txt(strength.gameObject, "Count");
        // icon[0] is the heart and icon[1] the unlimited icon; the countdown below is placed on
        // icon[1].
        strength.icon = new[] { Img(strength.gameObject, "Heart").gameObject, Img(strength.gameObject, "Unlimited").gameObject };
        strength.timerText = Txt(strength.gameObject, "Timer");
        strength.fullText = Txt(strength.gameObject, "Full", "Full").gameObject;
        // The countdown sits on the unlimited icon, which Strength shows within the unlimited day.
        ShowUnlimitedTime unlimited = strength.icon[1].AddComponent<ShowUnlimitedTime>();
        unlimited.time = Txt(strength.icon[1], "Time");
        // The Icons container holds the piggy bank, sale and gift icons, and FeedIcon receives it
        // as its only entry.
        GameObject icons = Rect(level, "Icons", 100, 600);
        PiggyBankIcon piggy = Img(icons, "PiggyBank").gameObject.AddComponent<PiggyBankIcon>();
        Click(piggy.gameObject, piggy, "Enter");
        piggy.iconSelf = Img(piggy.gameObject, "Icon").gameObject;
        piggy.slotImage = Img(piggy.gameObject, "Slot");
        piggy.countText = Txt(piggy.gameObject, "Count");
        piggy.gold = Img(piggy.gameObject, "Gold").gameObject;
        piggy.collect = Img(piggy.gameObject, "Collect").gameObject;
        // EnterPanel("SaleOff"): Method tries non-string overloads first, "SaleOff" does not
        // convert to a number or a bool, so the string overload is chosen.
        SaleOff sale = Btn(icons, "SaleOff", panels, "EnterPanel", "SaleOff").AddComponent<SaleOff>();
        // The sale icon's image is the button's own Image.
        sale.image = new[] { sale.GetComponent<Image>() };
        sale.timer = new[] { Txt(sale.gameObject, "Timer") };
        sale.text = new[] { sale.timer[0], Txt(sale.gameObject, "Label", "Sale") };
        GameObject gift = Btn(icons, "Gift", panels, "EnterPanel", "Gift");
        ButtonAni giftAni = gift.AddComponent<ButtonAni>();
        giftAni.targetScale = Vector3.one * 1.1f;
        giftAni.time = 0.5f;
        giftAni.ease = Ease.Linear;
        // The gift icon is handed to SystemNotify as its only entry.
        notify.gift = new[] { gift };
        FeedIcon feedIcon = Img(level, "FeedIcon").gameObject.AddComponent<FeedIcon>();
        Click(feedIcon.gameObject, feedIcon, "EnterFeedScene");
        feedIcon.icons = new[] { icons };
        feedIcon.icon = Img(feedIcon.gameObject, "Tip").gameObject;
        // The mask is a sibling on the Level screen, not a child of the feed icon.
        feedIcon.mask = Img(level, "FeedMask").gameObject;
        ((PanelBoxBonusPanel)panel["BoxBonus"]).feedIcon = feedIcon;
        Menu(level, panels);

        // Feed: the farm with its shop menus (animals, food), capacity and the way back.
        FeedController farm = Add<FeedController>(feed, "FeedController");
        Node("Farm", farm.gameObject);
        GameObject tabs = Node("Tabs", farm.gameObject);
        // The second slot is filled after the Line node, so the children stay in the order
        // AnimalTab, Line, FoodTab.
        farm.buttonImage = new[] { Btn(tabs, "AnimalTab", farm, "AnimalButton").GetComponent<Image>(), null };
        Node("Line", tabs);
        farm.buttonImage[1] = Btn(tabs, "FoodTab", farm, "FoodButton").GetComponent<Image>();
        farm.buttonText = new[] { Lang(farm.buttonImage[0].gameObject, "Text", "Animals|Animales|Animais|حيوانات|Animaux|動物|Tiere|동물|動物|जानवर|Животные|Animali"), Lang(farm.buttonImage[1].gameObject, "Text", "Food|Comida|Comida|طعام|Nourriture|エサ|Futter|먹이|食物|खाना|Корм|Cibo") };
        // menuSlot[0] holds the animal slots and menuSlot[1] the food slots, as the loop below
        // fills them.
        farm.menuSlot = new[] { Node("Animals", farm.gameObject), Node("Foods", farm.gameObject) };
        farm.animalImage = new Image[7];
        farm.animalPrice = new Text[7];
        farm.animalPriceGo = new GameObject[7];
        farm.animalLock = new GameObject[7];
        farm.foodImage = new Image[7];
        farm.foodPrice = new Text[7];
        farm.foodPriceGo = new GameObject[7];
        farm.foodLock = new GameObject[7];
        farm.animalPrefab = new GameObject[7];
        // One coin template under the prefab root, shared by all seven animal templates.
        GameObject coin = Img(prefabs, "AnimalGold").gameObject;
        coin.AddComponent<AnimalGoldAni>();
        for (int i = 0; i < 7; i++)
        {
            // The price is the buy button, so a locked animal (price hidden) cannot be bought.
            GameObject slot = Img(farm.menuSlot[0], "Animal" + i).gameObject;
            // i is passed as text; for an int parameter, Parse turns "3" into 3 once, when Build
            // runs.
            Btn(slot, "Info", farm, "ShowAnimalPanel", i.ToString());
            farm.animalImage[i] = slot.GetComponent<Image>();
            // animalPriceGo[i] is the buy button object itself.
            farm.animalPriceGo[i] = Btn(slot, "Price", farm, "BuyAnimal", i.ToString());
            farm.animalPrice[i] = Txt(farm.animalPriceGo[i], "Text");
            farm.animalLock[i] = Img(slot, "Lock").gameObject;
            // For food the whole slot is the buy button, and its price is a plain node inside it.
            slot = Btn(farm.menuSlot[1], "Food" + i, farm, "BuyFood", i.ToString());
            farm.foodImage[i] = slot.GetComponent<Image>();
            farm.foodPriceGo[i] = Node("Price", slot);
            farm.foodPrice[i] = Txt(farm.foodPriceGo[i], "Text");
            farm.foodLock[i] = Img(slot, "Lock").gameObject;
            farm.animalPrefab[i] = AnimalPrefab(i, coin);
        }
        // Fourteen blank sprites each for animals and foods.
        farm.animalSprite = Sprites(14);
        farm.foodSprite = Sprites(14);
        farm.collectButton = Btn(farm.gameObject, "Collect", farm, "Collect");
        Capacity capacity = Img(feed, "Capacity").gameObject.AddComponent<Capacity>();
        Click(capacity.gameObject, capacity, "Add");
        capacity.capacityText = Txt(capacity.gameObject, "Text");
        BackLevel back = Img(feed, "BackLevel").gameObject.AddComponent<BackLevel>();
        Click(back.gameObject, back, "BackToLevelScene");
        Gold(feed);
        Sliver sliver = Img(feed, "Sliver").gameObject.AddComponent<Sliver>();
        Click(sliver.gameObject, sliver, "ButtonAdd");
        sliver.sliverText = Txt(sliver.gameObject, "Count");

        scenes.mainGo = new[] { main };
        // The Level entry holds both the screen root and the map content. Program.Show reads only
        // element [0] of each array for the screen name.
        scenes.levelGo = new[] { level, levels.gameObject };
        scenes.playGo = new[] { play };
        scenes.feedGo = new[] { feed };
        // Play is filled before Host.Load, like the other screens.
        BuildPlay(play);
        Host.Load();
    }

    /// <summary>
    /// Screen roots are parentless, so they land in Roots, and each gets its own Canvas.
    /// </summary>
    static GameObject Root(string name, bool active)
    {
        GameObject go = Node(name, null, active);
        go.AddComponent<Canvas>();
        return go;
    }

    /// <summary>
    /// The effect templates all sit under the inactive prefab root. Some are SpriteRenderers and
    /// some are Images, as EffectManager's fields expect.
    /// </summary>
    static void BuildEffects(EffectManager effect)
    {
        effect.scorePrefab = ScorePrefab("Score");
        effect.scoreBluePrefab = ScorePrefab("ScoreBlue");
        effect.tool2AniPrefab = Add<SpriteRenderer>(prefabs, "Tool2Ani").gameObject;
        effect.toolUnLockPrefab = Img(prefabs, "ToolUnLock").gameObject;
        effect.toolSprite = Sprites(6);
        effect.jokerLightPrefab = Add<SpriteRenderer>(prefabs, "JokerLight").gameObject;
        effect.levelTool1Prefab = Add<SpriteRenderer>(prefabs, "LevelTool1").gameObject;
        effect.passGameHandEffect = Node("PassGameHand", prefabs);
        effect.passGameBossEffect = Node("PassGameBoss", prefabs);
        effect.goldAddEffect = Node("GoldAdd", prefabs);
    }

    /// <summary>
    /// A score template with five digit Images named Num0 to Num4, plus 11 blank sprites.
    /// </summary>
    static GameObject ScorePrefab(string name)
    {
        Num_ShowScore score = Add<Num_ShowScore>(prefabs, name);
        score.image = new Image[5];
        for (int i = 0; i < 5; i++)
            score.image[i] = Img(score.gameObject, "Num" + i);
        score.numSprite = Sprites(11);
        return score.gameObject;
    }

    /// <summary>
    /// Places button i alternately left and right, 80 units apart and centred on the section. For i
    /// = 0 the position is (-150, -840); for i = 21 it is (150, 840).
    /// </summary>
    static void LevelButtonNode(GameObject section, int i)
    {
        LevelButton button = Img(section, "Level" + i).gameObject.AddComponent<LevelButton>();
        // The Button gets no listener here. The names Level0 to Level21 repeat in each section, so
        // Program.Picks matching by name can hit three buttons, and Press takes the first one
        // shown.
        button.gameObject.AddComponent<Button>();
        button.transform.localPosition = new Vector3(i % 2 == 0 ? -150 : 150, (i - 10.5f) * 80, 0);
        GameObject stars = Node("Stars", button.gameObject);
        button.star = new[] { Img(stars, "Star0").gameObject, Img(stars, "Star1").gameObject, Img(stars, "Star2").gameObject };
        button.numText = Txt(button.gameObject, "Num");
        button.numText.gameObject.AddComponent<Outline>();
        button.buttonSprite = Sprites(4);
        button.color = new[] { Color.white, Color.gray, Color.red };
        button.width = 100;
    }

    /// <summary>
    /// Each call makes a separate Gold counter, with its own button and text, on the given screen.
    /// </summary>
    static void Gold(GameObject screen)
    {
        Gold gold = Img(screen, "Gold").gameObject.AddComponent<Gold>();
        Click(gold.gameObject, gold, "ButtonAdd");
        gold.goldText = Txt(gold.gameObject, "Count");
    }

    /// <summary>
    /// The menu button opens the Pause panel through EnterPanel("Pause"); its badge and count sit
    /// inside it.
    /// </summary>
    static void Menu(GameObject screen, PanelManager panels)
    {
        GameObject go = Btn(screen, "MenuButton", panels, "EnterPanel", "Pause");
        MenuButton menu = go.AddComponent<MenuButton>();
        menu.count = Img(go, "Badge").gameObject;
        menu.countValue = Txt(menu.count, "Count");
    }

    /// <summary>
    /// Builds one inactive animal template. AddComponent(Type) adds the class from animalClass, and
    /// the result is cast to Animal. The touch listener added below is a method group and is not
    /// recorded in Wired. Program.Calls still maps it, as a Component target with a plain method
    /// name, to a command like Animal_cow.EnterPanel.
    /// </summary>
    static GameObject AnimalPrefab(int type, GameObject coin)
    {
        GameObject go = Node("Animal" + type, prefabs);
        go.AddComponent<SkeletonGraphic>();
        Animal animal = (Animal)go.AddComponent(animalClass[type]);
        animal.canvas = go.AddComponent<Canvas>();
        animal.hungryTip = Img(go, "HungryTip").gameObject;
        animal.collectTip = Img(go, "CollectTip").gameObject;
        animal.hungerSlider = Img(go, "HungerSlider").gameObject;
        animal.slider = Img(animal.hungerSlider, "Fill");
        animal.feedGo = Img(go, "Feed").gameObject;
        animal.animalGold = coin;
        // A touch on the animal opens its panel; the listener's target follows the animal's clones.
        go.AddComponent<Button>().onClick.AddListener(animal.EnterPanel);
        return go;
    }

    /// <summary>
    /// Chooses the class for each PanelType name. Names starting with Level become PanelLevel,
    /// BoxBonus becomes PanelBoxBonusPanel, and BoxBonusPanel becomes PanelBase; others get "Panel"
    /// plus the name, so Pause becomes PanelPause.
    /// </summary>
    static Dictionary<string, PanelBase> BuildPanels(PanelManager manager)
    {
        Dictionary<string, PanelBase> list = new Dictionary<string, PanelBase>();
        foreach (string name in Enum.GetNames(typeof(PanelType)))
        {
            string type = name.StartsWith("Level") ? "PanelLevel" : name == "BoxBonus" ? "PanelBoxBonusPanel" : name == "BoxBonusPanel" ? "PanelBase" : "Panel" + name;
            // Each panel starts inactive under PanelManager, which Program.Touchable treats as the
            // panel layer.
            GameObject go = Node(name, manager.gameObject, false);
            // Assembly.GetType takes a full type name; if no class matches, the panel is a
            // PanelBase and SetPanel's default case gives it only a Close button.
            PanelBase p = (PanelBase)go.AddComponent(typeof(PanelBase).Assembly.GetType(type) ?? typeof(PanelBase));
            // Program.Touchable refuses buttons under a CanvasGroup whose blocksRaycasts is off.
            p.canvas = go.AddComponent<CanvasGroup>();
            GameObject body = Img(go, "Panel").gameObject;
            p.panel = body.transform;
            // Empty arrays by default; SetPanel replaces them for the panels that have buttons or
            // particles.
            p.button = new GameObject[0];
            p.particle = new GameObject[0];
            list[name] = p;
            SetPanel(p, body, manager);
        }
        return list;
    }

    /// <summary>
    /// The type patterns are tested top to bottom, and the first match wins. A class with no case,
    /// including the PanelBase fallback, reaches the default case, where Close calls
    /// PanelManager.ExitPanel.
    /// </summary>
    static void SetPanel(PanelBase p, GameObject body, PanelManager manager)
    {
        switch (p)
        {
            case PanelPause pause:
                pause.buttonResume = Btn(body, "Resume", pause, "Resume");
                // Three texts sit inside the Resume button.
                pause.backToMap = Txt(pause.buttonResume, "BackToMap", "Back to map").gameObject;
                pause.backToGame = Txt(pause.buttonResume, "BackToGame", "Back to game").gameObject;
                pause.backToMain = Txt(pause.buttonResume, "BackToMain", "Back to menu").gameObject;
                pause.buttonMainMenu = Btn(body, "MainMenu", pause, "MainMenu");
                pause.buttonQiutLevel = Btn(body, "QuitLevel", pause, "QiutLevel");
                pause.buttonQiutGame = Btn(body, "QuitGame", pause, "QiutGame");
                pause.buttonMoreGame = Btn(body, "MoreGame", pause, "MoreGame");
                pause.moreGameGo = Img(pause.buttonMoreGame, "Badge").gameObject;
                pause.moreGameText = Txt(pause.moreGameGo, "Count");
                GameObject language = Btn(body, "Language", pause, "Language");
                pause.languageImag = language.GetComponent<Image>();
                pause.languageSprite = Sprites(12);
                // Help and Language appear only in this array and the Wired list, not in named
                // fields.
                pause.button = new[] { pause.buttonResume, Btn(body, "Help", pause, "HelpHints"), language, pause.buttonMainMenu, pause.buttonQiutLevel, pause.buttonQiutGame, pause.buttonMoreGame };
                // "false" and "true" become bools through Parse when the handler takes a bool,
                // since Method tries non-string overloads first.
                pause.musicOn = Btn(body, "MusicOn", pause, "ChangeMusicVolume", "false");
                pause.musicOff = Btn(body, "MusicOff", pause, "ChangeMusicVolume", "true");
                pause.soundOn = Btn(body, "SoundOn", pause, "ChangeSoundVolume", "false");
                pause.soundOff = Btn(body, "SoundOff", pause, "ChangeSoundVolume", "true");
                pause.AdGo = Btn(body, "AD", pause, "OpenAD");
                pause.adImage = pause.AdGo.GetComponent<Image>();
                Lang(body, "Title", "Pause|Pausa|Pausa|إيقاف|Pause|ポーズ|Pause|일시 정지|暫停|विराम|Пауза|Pausa");
                break;
            // Every panel whose name starts with Level lands here; only LevelHard gets the Hard
            // badge.
            case PanelLevel level:
                level.font = Fonts(2);
                level.levelText = Txt(body, "Level");
                level.toolLock = new GameObject[3];
                level.toolCount = new Text[3];
                level.toolChoose = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    GameObject tool = Btn(body, "Tool" + i, level, "ChooseTool", i.ToString());
                    level.toolLock[i] = Img(tool, "Lock").gameObject;
                    level.toolCount[i] = Txt(tool, "Count");
                    level.toolChoose[i] = Img(tool, "Choose").gameObject;
                }
                level.button = new[] { Btn(body, "Play", level, "Play") };
                // Exit is wired but left out of the button array.
                Btn(body, "Exit", level, "Exit");
                if (p.name == "LevelHard")
                {
                    HardAni hard = Img(body, "Hard").gameObject.AddComponent<HardAni>();
                    hard.image = hard.GetComponent<Image>();
                    hard.text = Txt(hard.gameObject, "Text", "Hard");
                }
                break;
            case PanelHelp help:
                help.tipImage = Img(body, "Tip");
                help.tipSprite = Sprites(3);
                // Select's index names the texts Text0 to Text2.
                help.text = new[] { "Pick a card one above or below the open card.", "Clear the gold cards to win.", "Chain cards in a row for a combo." }.Select((s, i) => Txt(body, "Text" + i, s).gameObject).ToArray();
                help.lastButton = Btn(body, "Last", help, "Last");
                help.nextButton = Btn(body, "Next", help, "Next");
                Btn(body, "Exit", help, "Exit");
                break;
            case PanelGift gift:
                gift.button = new[] { Btn(body, "Watch", gift, "Watch") };
                Btn(body, "Exit", gift, "Exit");
                break;
            case PanelGiftBonus bonus:
                bonus.goldPos = Node("GoldPos", body);
                bonus.goldPosLevel = Node("GoldPosLevel", body);
                bonus.goldPosLevel.transform.localPosition = new Vector3(-250, 600, 0);
                bonus.goldPosPlay = Node("GoldPosPlay", body);
                bonus.goldPosPlay.transform.localPosition = new Vector3(-250, 560, 0);
                bonus.goldPrefab = Img(prefabs, "GiftGold").gameObject;
                bonus.button = new[] { Btn(body, "Collect", bonus, "Collect") };
                break;
            case PanelRate rate:
                rate.exitButton = Btn(body, "Exit", rate, "Exit");
                // Star1 to Star4 all call Star1_4 with no argument. Press takes the first shown of
                // the four, and Program.Show lists the handler once because of Distinct.
                for (int i = 1; i < 5; i++)
                    Btn(body, "Star" + i, rate, "Star1_4");
                Btn(body, "Star5", rate, "Star5");
                break;
            case PanelFail fail:
                fail.heartCount = Txt(body, "Heart");
                fail.font = Fonts(2);
                fail.levelText = Txt(body, "Level");
                fail.comboCard = Img(body, "ComboCard").gameObject;
                fail.comboMark = Img(fail.comboCard, "Mark").gameObject;
                fail.normalCard = new GameObject[8];
                fail.noramlMark = new GameObject[8];
                for (int i = 0; i < 8; i++)
                {
                    fail.normalCard[i] = Img(body, "Card" + i).gameObject;
                    fail.noramlMark[i] = Img(fail.normalCard[i], "Mark").gameObject;
                }
                fail.markSprite = Sprites(2);
                fail.cardSprite = Sprites(2);
                // Retry is the only entry in the button array, and Exit stays out of it.
                fail.button = new[] { Btn(body, "Retry", fail, "Retry") };
                Btn(body, "Exit", fail, "Exit");
                break;
            case PanelPass pass:
                pass.button = new[] { Btn(body, "Next", pass, "Next"), Btn(body, "Share", pass, "Share") };
                pass.exit = Btn(body, "Exit", pass, "Exit");
                pass.cantClickPanel = Node("CantClick", body);
                pass.girl = Add<SkeletonGraphic>(body, "Girl");
                pass.normalGo = Node("Normal", body);
                pass.piggyBankGo = Node("PiggyBank", body);
                pass.piggyBankImage = Img(pass.piggyBankGo, "Image").gameObject;
                pass.piggyBankGoldCountText = Txt(pass.piggyBankGo, "Count");
                // The gold effect and its text are templates under the prefab root, not under the
                // panel.
                pass.goldEffect = Img(prefabs, "PassGold").gameObject;
                pass.goldText = Txt(prefabs, "PassGoldText").gameObject;
                pass.star = Nodes(body, "Star", 3);
                // Particle0 to Particle2 start inactive.
                pass.particle = Nodes(body, "Particle", 3, false);
                pass.font = Fonts(2);
                pass.levelText = Txt(body, "Level");
                pass.scoreText = Txt(body, "Score");
                break;
            case PanelQuitLevel quit:
                quit.button = new[] { Btn(body, "OK", quit, "OK"), Btn(body, "Cancel", quit, "Cancel") };
                break;
            case PanelGoldShop shop:
                shop.scroll = Add<ScrollRect>(body, "Scroll");
                shop.piggyBankGo = Node("PiggyBank", shop.scroll.gameObject);
                shop.piggyBankGoldCountText = Txt(shop.piggyBankGo, "Count");
                shop.piggyBankButtonImage = Btn(shop.piggyBankGo, "Buy", shop, "BuyPiggyBank").GetComponent<Image>();
                Btn(shop.piggyBankGo, "Open", shop, "OpenPiggyBank");
                shop.piggyBankButtonSprite = Sprites(2);
                shop.gift = Img(shop.scroll.gameObject, "Gift").gameObject;
                // No listener is wired here. A handler the game's code adds is reached through
                // Program.Holder, which finds this button in the giftButton field.
                shop.giftButton = shop.gift.AddComponent<Button>();
                shop.giftToolCountText = Enumerable.Range(0, 6).Select(i => Txt(shop.gift, "Tool" + i)).ToArray();
                shop.giftGoldText = Txt(shop.gift, "Gold");
                shop.giftPriceText = Txt(shop.gift, "Price");
                shop.goodsSlot = Node("Goods", shop.scroll.gameObject);
                shop.goldValue = new Text[6];
                shop.goldPrice = new Text[6];
                shop.buttonAni = new GameObject[6];
                for (int i = 0; i < 6; i++)
                {
                    // The argument is one-based: Gold0 passes "1" and Gold5 passes "6".
                    shop.buttonAni[i] = Btn(shop.goodsSlot, "Gold" + i, shop, "Buy", (i + 1).ToString());
                    shop.goldValue[i] = Txt(shop.buttonAni[i], "Value");
                    shop.goldPrice[i] = Txt(shop.buttonAni[i], "Price");
                }
                shop.particle = Nodes(body, "Particle", 2, false);
                Btn(body, "Exit", shop, "Exit");
                break;
            case PanelGoldGet get:
                get.goldValueText = Txt(body, "Gold");
                Btn(body, "Exit", get, "Exit");
                break;
            case PanelSaleOff saleOff:
                saleOff.goldText = Txt(body, "Gold");
                saleOff.button = new[] { Btn(body, "Buy", saleOff, "Buy") };
                Btn(body, "Exit", saleOff, "Exit");
                break;
            case PanelBoxBonusPanel box:
                box.goldPrefab = Img(prefabs, "BoxGold").gameObject;
                box.goldPos = Node("GoldPos", body);
                box.goldPos.transform.localPosition = new Vector3(-250, 600, 0);
                box.farmPos = Node("FarmPos", body);
                // Bonus0 to Bonus3, each with a Count text.
                box.bonusGo = Nodes(body, "Bonus", 4);
                box.count = box.bonusGo.Select(go => Txt(go, "Count")).ToArray();
                break;
            case PanelContinue cont:
                cont.toolGo = Nodes(body, "Tool", 3);
                cont.toolCount = cont.toolGo.Select(go => Txt(go, "Count")).ToArray();
                cont.priceText = Txt(body, "Price");
                cont.use = Btn(body, "Use", cont, "Use");
                cont.buy = Btn(body, "Buy", cont, "Buy");
                cont.button = new[] { cont.use, cont.buy };
                cont.spinSlot = Btn(body, "Spin", cont, "Spin");
                cont.spinImage = new[] { cont.spinSlot.GetComponent<Image>() };
                cont.spinText = new[] { Txt(cont.spinSlot, "Text", "Spin") };
                cont.timeText = Txt(cont.spinSlot, "Time");
                // Close calls Fail, not an exit handler.
                Btn(body, "Close", cont, "Fail");
                cont.tipMask = Img(body, "TipMask").gameObject;
                cont.tipSlot = Node("TipSlot", cont.tipMask);
                cont.tipText = Txt(cont.tipSlot, "Text");
                cont.font = Fonts(2);
                break;
            case PanelFarmCapacity capacity:
                capacity.star = Nodes(body, "Star", 5);
                capacity.capacityText = new[] { Txt(body, "Now"), Txt(body, "Next") };
                capacity.priceText = Txt(body, "Price");
                capacity.button = new[] { Btn(body, "Expand", capacity, "Expand") };
                Btn(body, "Exit", capacity, "Exit");
                break;
            case PanelAnimal animal:
                animal.animalImage = Img(body, "Animal");
                animal.animalSprite = Sprites(7);
                animal.animalCountText = Txt(body, "Count");
                animal.producingText = Txt(body, "Producing");
                // The price text sits inside its Buy or Sell button.
                animal.buyPrice = Txt(Btn(body, "Buy", animal, "Buy"), "Price");
                animal.sellPrice = Txt(Btn(body, "Sell", animal, "Sell"), "Price");
                Btn(body, "Exit", animal, "Exit");
                break;
            case PanelRetry retry:
                retry.font = Fonts(2);
                retry.levelText = Txt(body, "Level");
                retry.button = new[] { Btn(body, "Retry", retry, "Retry") };
                Btn(body, "Exit", retry, "Exit");
                break;
            case PanelDownload download:
                download.adImage = Img(body, "AD");
                // The AD image's Button gets no listener here.
                download.adbutton = new[] { download.adImage.gameObject.AddComponent<Button>() };
                download.cancel = Btn(body, "Cancel", download, "Cancel");
                download.exit = Btn(body, "Quit", download, "ExitButton");
                Btn(body, "Exit", download, "Exit");
                break;
            case PanelMoreGame more:
                // Game0 to Game4 pass "0" to "4" to DownLoad, each with a Mark inside.
                more.iconImage = Enumerable.Range(0, 5).Select(i => Btn(body, "Game" + i, more, "DownLoad", i.ToString()).GetComponent<Image>()).ToArray();
                more.mark = more.iconImage.Select(image => Img(image.gameObject, "Mark").gameObject).ToArray();
                more.count = Txt(Img(body, "Badge").gameObject, "Count");
                Btn(body, "Exit", more, "Exit");
                break;
            case PanelSaleOffBonus saleBonus:
                Btn(body, "Exit", saleBonus, "Exit");
                break;
            case PanelSkin skin:
                Btn(body, "Exit", skin, "Exit");
                break;
            case PanelPiggyBank bank:
                bank.TextGo = new[] { "Collect gold in the piggy bank as you pass levels.", "The piggy bank can be opened.", "The piggy bank is full!" }.Select((s, i) => Txt(body, "Text" + i, s).gameObject).ToArray();
                bank.goldCountText = Txt(body, "Count");
                bank.buttonImage = Btn(body, "Buy", bank, "Buy").GetComponent<Image>();
                bank.buttonSprite = Sprites(2);
                bank.fullText = Txt(body, "Full", "Full").gameObject;
                Btn(body, "Exit", bank, "Exit");
                break;
            case PanelLanguage choice:
                // The languages PanelRetry.ShowLevel knows.
                foreach (string name in new[] { "English", "Spanish", "Portuguese", "Arabic", "French", "Japanese", "German", "Korean", "Chinese", "Indian", "Russian", "Italian" })
                    Btn(body, name, choice, "ChooseLanguage", name);
                // Close targets PanelManager.ExitPanel rather than the language panel.
                Btn(body, "Close", manager, "ExitPanel");
                break;
            case PanelPiggyBankBonus bankBonus:
                bankBonus.button = new[] { Btn(body, "Collect", bankBonus, "GetBonus") };
                break;
            default:
                Btn(body, "Close", manager, "ExitPanel");
                break;
        }
    }

    /// <summary>
    /// Parentless objects go to Roots. SetParent with false keeps the local position values, which
    /// LevelButtonNode and the panels set afterwards. A child set active still stays inactive in
    /// the hierarchy under an inactive parent.
    /// </summary>
    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
            Roots.Add(go);
        else
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Names the nodes name0 to name(count-1).
    /// </summary>
    static GameObject[] Nodes(GameObject parent, string name, int count, bool active = true)
    {
        return Enumerable.Range(0, count).Select(i => Node(name + i, parent, active)).ToArray();
    }

    static GameObject Rect(GameObject parent, string name, float width, float height)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// Texts default to empty, and Program.Show skips empty texts.
    /// </summary>
    static Text Txt(GameObject parent, string name, string text = "")
    {
        Text t = Add<Text>(parent, name);
        t.font = new Font();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A text that follows the language: values are the 12 languages' texts, '|'-separated.
    /// </summary>
    static Text Lang(GameObject parent, string name, string values)
    {
        Text t = Txt(parent, name);
        Language language = t.gameObject.AddComponent<Language>();
        language.textValue = values.Split('|');
        // Twelve fonts, one per language, as with the values.
        language.textFont = Fonts(12);
        return t;
    }

    /// <summary>
    /// Each image gets its own new blank sprite.
    /// </summary>
    static Image Img(GameObject parent, string name)
    {
        Image image = Add<Image>(parent, name);
        image.sprite = new Sprite();
        return image;
    }

    static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();
    }

    static Font[] Fonts(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Font()).ToArray();
    }

    /// <summary>
    /// A new button (an Image with a Button) whose OnClick calls target.method(arg).
    /// </summary>
    static GameObject Btn(GameObject parent, string name, Component target, string method, string arg = null)
    {
        // The Button goes on the same object as the Image.
        GameObject go = Img(parent, name).gameObject;
        Click(go, target, method, arg);
        return go;
    }

    /// <summary>
    /// Adds a Button to go whose OnClick calls target.method(arg), as a scene's persistent call would.
    /// </summary>
    static void Click(GameObject go, Component target, string method, string arg = null)
    {
        MethodInfo m = Method(target.GetType(), method, arg);
        // Stops Build when no handler fits the name and argument.
        if (m == null)
            throw new MissingMethodException(target.GetType().Name, method);
        // The argument is parsed once, here; args stays null for a handler without parameters, so
        // Invoke passes none.
        object[] args = arg == null ? null : new[] { Parse(arg, m.GetParameters()[0].ParameterType) };
        Button button = go.AddComponent<Button>();
        // MethodInfo.Invoke wraps a handler's exception in TargetInvocationException, and
        // Program.Execute reports its InnerException.
        UnityAction call = () => m.Invoke(target, args);
        button.onClick.AddListener(call);
        Wired.Add(new Wire { button = button, target = target, method = method, arg = arg, call = call });
    }

    /// <summary>
    /// The handler named name: without arg one taking no parameter, with arg one taking a
    /// parameter arg parses to (other types before string); null if there is none. A scene's
    /// persistent call (inspector) takes no enum, so an enum overload is skipped.
    /// </summary>
    static MethodInfo Method(Type type, string name, string arg)
    {
        // Non-public handlers count. OrderBy sorts false before true, so non-string parameters are
        // tried first. For "1" with Buy(int) and Buy(string), Buy(int) wins; the string overload
        // is used only when no other conversion succeeds.
        return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || !m.GetParameters()[0].ParameterType.IsEnum))
            .OrderBy(m => arg != null && m.GetParameters()[0].ParameterType == typeof(string))
            .FirstOrDefault(m => arg == null || Parse(arg, m.GetParameters()[0].ParameterType) != null);
    }

    /// <summary>
    /// arg as a value of type t (string, int, bool, float); null if it is not one.
    /// </summary>
    static object Parse(string arg, Type t)
    {
        // Any conversion error gives null, for example "yes" to bool or "1.5" to int. "1.5" to
        // float gives 1.5 under the invariant culture.
        try
        {
            if (t == typeof(string))
                return arg;
            return Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
