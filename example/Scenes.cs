/*
 * Describes the three scenes as builder methods that the host calls by build index. Register puts
 * Splash, Menu and Gameplay under indices 0, 1 and 2 of Engine.scenes, and a scene load runs the
 * matching builder. Each builder creates its object tree through the helpers Obj, Add, Bar,
 * Filled, Label, Craft and Gun, then writes the new objects and components into the public fields
 * of the scene's scripts. While a builder runs, AddComponent wakes nothing. Once it returns, the
 * host activates the new root objects in creation order, so every field set here is in place
 * before any Awake or Start reads it. Objects carry plain names because the host's commands look
 * them up by name.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the three scenes in code, as Unity loads them from the build: the objects that the scripts
/// reference, plainly named, with blank placeholders for art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before the first frame after SceneManager.LoadScene, because that load calls the
    /// builder stored under the index. An index with no builder makes the dictionary lookup in the
    /// load throw.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Splash;
        Engine.scenes[1] = Menu;
        Engine.scenes[2] = Gameplay;
    }

    /// <summary>
    /// Parents the object before setting its active flag, so activeInHierarchy already sees the
    /// parent. With active false, the object and everything under it stay out of the Awake, Start
    /// and Update passes until something activates it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent.transform);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Creates a new child object for each component, so every Add gives its own named object
    /// rather than a second component on the parent.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Sets fillAmount at once. The menu's feature bars start at 0 and the gameplay bars at 1.
    /// </summary>
    static Image Bar(string name, GameObject parent, float fill)
    {
        Image image = Add<Image>(name, parent);
        image.fillAmount = fill;
        return image;
    }

    // A bar or button whose child 0 is its fill image.
    static GameObject Filled(string name, GameObject parent, float fill)
    {
        // The Button sits on the returned parent and the Image on its child, named with Fill
        // appended. For example, Filled("Boost", ...) gives Boost with a child BoostFill.
        GameObject o = Obj(name, parent);
        o.AddComponent<Button>();
        Bar(name + "Fill", o, fill);
        return o;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void Splash()
    {
        Obj("Splash").AddComponent<SplashVideo>();
        // The sound object is a root, so SoundManager_Script can keep it across loads. Its Awake
        // takes the music source from child 0, which is MusicSource, and the effects source from
        // the first AudioSource on the object itself.
        GameObject sound = Obj("SoundManager");
        sound.AddComponent<AudioListener>();
        sound.AddComponent<AudioSource>();
        Add<AudioSource>("MusicSource", sound);
        // The clips are assigned after AddComponent but before Awake, which runs only once the
        // builder has returned. Each clip is a blank object that carries only a name.
        SoundManager_Script manager = sound.AddComponent<SoundManager_Script>();
        manager.mmSound = new AudioClip { name = "MenuMusic" };
        manager.gpSound = new AudioClip { name = "GameplayMusic" };
        manager.levelFail = new AudioClip { name = "LevelFail" };
        manager.levelComplete = new AudioClip { name = "LevelComplete" };
        manager.buttonClick = new AudioClip { name = "Click" };
        manager.ding = new AudioClip { name = "Ding" };
    }

    static void Menu()
    {
        // Every menu screen hangs under the one Menu root and starts inactive. At load, only the
        // script on the root wakes, while Loading and the other screens stay out of the frame
        // loop.
        GameObject root = Obj("Menu");
        Menus_Script_Handler menu = root.AddComponent<Menus_Script_Handler>();
        menu.loadingScreenObject = Obj("Loading", root, false);
        menu.main_menu_screen = Obj("MainMenu", root, false);
        // The buttons are stored as their GameObjects, since these script fields hold objects
        // rather than Button components.
        menu.PlayButton = Add<Button>("Play", menu.main_menu_screen).gameObject;
        menu.aboutUsButton = Add<Button>("AboutUsButton", menu.main_menu_screen).gameObject;
        menu.removeAds = Add<Button>("RemoveAds", menu.main_menu_screen).gameObject;
        menu.totalCoinsEarned_text = Label("Coins", menu.main_menu_screen);
        menu.aboutUs_Dialoug = Obj("AboutUs", root, false);
        menu.aboutUs_text = "A flight-combat game: ten levels, five planes.";
        menu.aboutUs_Text_UI = Label("AboutText", menu.aboutUs_Dialoug);
        menu.settings_Dialoug = Obj("Settings", root, false);
        menu.volumeSilder_ref = Add<Slider>("VolumeSlider", menu.settings_Dialoug);
        menu.musicSilder_ref = Add<Slider>("MusicSlider", menu.settings_Dialoug);
        menu.level_selection = Obj("LevelSelection", root, false);
        menu.level = new GameObject[10];
        // Ten level buttons, Level1 to Level10 in index order, are each built non-interactable;
        // level[i] is the button for level i + 1.
        for (int i = 0; i < 10; i++)
            (menu.level[i] = Obj("Level" + (i + 1), menu.level_selection)).AddComponent<Button>().interactable = false;
        menu.unlockAllButton = Add<Button>("UnlockAll", menu.level_selection).gameObject;
        menu.rewardedAdsButton = Add<Button>("RewardedAd", menu.level_selection).gameObject;
        menu.planeSelection = Obj("PlaneSelection", root, false);
        menu.allPlanes = new GameObject[5];
        // Plane0 is the only plane shown at first; Plane1 to Plane4 start inactive.
        for (int i = 0; i < 5; i++)
            menu.allPlanes[i] = Obj("Plane" + i, menu.planeSelection, i == 0);
        menu.planeLocked = new GameObject[4];
        // Builds four lock objects, Lock1 to Lock4, each with its own child named LockIcon, so a
        // lookup of LockIcon by name finds only the one under Lock1.
        for (int i = 0; i < 4; i++)
            Obj("LockIcon", menu.planeLocked[i] = Obj("Lock" + (i + 1), menu.planeSelection));
        // One entry per plane, in the order of allPlanes; for example, index 4 has speed 95, fuel
        // 250, fire rate 2 and health 150.
        menu.allPlaneFeatures = new[]
        {
            new Menus_Script_Handler.PlaneFeatures { speed = 50, fuel = 100, fireRate = 1, health = 100 },
            new Menus_Script_Handler.PlaneFeatures { speed = 60, fuel = 125, fireRate = 1.2f, health = 110 },
            new Menus_Script_Handler.PlaneFeatures { speed = 70, fuel = 150, fireRate = 1.4f, health = 120 },
            new Menus_Script_Handler.PlaneFeatures { speed = 80, fuel = 200, fireRate = 1.6f, health = 135 },
            new Menus_Script_Handler.PlaneFeatures { speed = 95, fuel = 250, fireRate = 2, health = 150 },
        };
        // The four feature bars start empty, at fill 0.
        menu.speedFeature = Bar("Speed", menu.planeSelection, 0);
        menu.fuelFeature = Bar("Fuel", menu.planeSelection, 0);
        menu.fireRateFeature = Bar("FireRate", menu.planeSelection, 0);
        menu.healthFeature = Bar("Health", menu.planeSelection, 0);
        menu.planeSelection_Coins = Label("PlaneCoins", menu.planeSelection);
        // The price label sits inside PricePanel, which starts inactive, so the label stays hidden
        // until the panel is activated.
        menu.planeLockedToBeUnlocked = Label("Price", Obj("PricePanel", menu.planeSelection, false));
        menu.unlockPlaneButton = Add<Button>("Unlock", menu.planeSelection).gameObject;
        menu.startPlaying_Level = Add<Button>("StartPlaying", menu.planeSelection).gameObject;
        menu.notEnoughCoins = Obj("NotEnoughCoins", root, false);
        menu.vPlayer = Add<VideoPlayer>("Video", root);

        // The store is a separate root outside Menu. It shares the RemoveAds and UnlockAll buttons
        // with the menu script, so both scripts hold the same objects.
        MyStoreHandler store = Obj("Store").AddComponent<MyStoreHandler>();
        store.costOfProduct = new[] { 300, 600, 900, 1200 };
        // Gives one reward per level, 50 more for each: level 1 gives 50 and level 10 gives 500.
        // costOfProduct holds four prices, 300 to 1200 in steps of 300.
        store.totalRewardsPerLevel = new[] { 50, 100, 150, 200, 250, 300, 350, 400, 450, 500 };
        store.RemoveAdsButton = menu.removeAds;
        store.unlockAllButton = menu.unlockAllButton;
        store.unlockAllPlanesButton = Add<Button>("UnlockAllPlanes", menu.planeSelection).gameObject;
    }

    // A plane, gun or target: tagged, with a collider to touch and hit points.
    static GameObject Craft(string name, GameObject parent, Vector3 position, float hp, string tag = "Untagged")
    {
        // A craft without a parent starts inactive and serves as a template outside the frame
        // loop. One under a level object starts active and runs once its level object is
        // activated. With the Untagged default, a destroyed craft adds one to
        // Gameplay_Script_Handler.gsh.currentTarget; the Player tag exempts planes and guns.
        GameObject o = Obj(name, parent, parent != null);
        o.tag = tag;
        o.transform.position = position;
        o.AddComponent<Collider>();
        o.AddComponent<DamageManager>().HP = hp;
        return o;
    }

    static GameObject Gun(string name, int damage, int heavyDamage)
    {
        // Tagged Player, so a destroyed gun counts no target. The weapons sit on a child whose
        // root is the gun, so LaunchWeapon skips the gun's own DamageManager when it looks for the
        // nearest one. Damage index 0 is the gun and 1 the heavy weapon: AAGun has 5 and 40,
        // PlaneThree 10 and 50.
        GameObject o = Craft(name, null, new Vector3(), 100, "Player");
        Add<WeaponController>("Weapons", o).Damage = new[] { damage, heavyDamage };
        return o;
    }

    static void Gameplay()
    {
        string[] objectives =
        {
            "Fly through the rings, then shoot down the target.", "Shoot down 2 enemy planes.",
            "Wear down the enemy squadron.", "Find the targets on the map.", "Destroy the bunkers with missiles.",
            "You are their target: survive and strike back.", "Hold the line over land.",
            "Defend the base with the flak gun.", "Destroy 2 targets before time runs out.", "Final battle: destroy every target.",
        };
        // Gameplay is the first root created, so its script wakes before those on later roots such
        // as Quality. The Start of every script still runs after all of them have woken, in the
        // frame of the load.
        Gameplay_Script_Handler game = Obj("Gameplay").AddComponent<Gameplay_Script_Handler>();
        GameObject ui = Obj("UI");
        Gameplay_Script_Handler.GameUI gameUI = game.gameUI = new Gameplay_Script_Handler.GameUI();
        gameUI.screens = new Gameplay_Script_Handler.GameUI.Screens();
        gameUI.screens.levelComplete = Obj("LevelComplete", ui, false);
        gameUI.coinText = Label("CoinsEarned", gameUI.screens.levelComplete);
        gameUI.screens.levelFail = Obj("LevelFail", ui, false);
        gameUI.screens.pauseDialog = Obj("Pause", ui, false);
        gameUI.screens.loadingScreen = Obj("Loading", ui, false);
        // Up from the start, under the loading screen: the tutorial shows it as it is.
        gameUI.screens.objectiveScreen = Obj("Objective", ui);
        Label("ObjectiveText", gameUI.screens.objectiveScreen, objectives[0]);
        gameUI.PauseButton = Add<Button>("PauseButton", ui).gameObject;
        // Of the two engine buttons, only EngineOff starts shown; EngineOn is built inactive.
        gameUI.GameplayButtons = Obj("GameplayButtons", ui);
        Add<Button>("EngineOff", gameUI.GameplayButtons);
        Add<Button>("EngineOn", gameUI.GameplayButtons, false);
        Add<Button>("Fire", gameUI.GameplayButtons);
        Add<Button>("SwitchCamera", gameUI.GameplayButtons);
        gameUI.SpeedBoosterButton = Filled("Boost", gameUI.GameplayButtons, 1);
        gameUI.MissileButton = Filled("Missile", gameUI.GameplayButtons, 1);
        gameUI.SpeedBoostEffect = Add<Image>("BoostEffect", ui, false);
        gameUI.EnemyHealthBar = Filled("EnemyHealth", ui, 1);
        // Builds one target counter and one health bar, each in an array of length 1.
        gameUI.targetCounters = new[] { Label("Targets", ui).gameObject };
        gameUI.healthBars = new[] { Filled("Health", ui, 1) };
        gameUI.fuelBar = Bar("Fuel", ui, 1);
        gameUI.timebarFighter = Obj("TimeBar", ui);
        Label("TimeText", gameUI.timebarFighter);

        // One inactive wreck is shared by all five planes; DamageManager instantiates a copy of it
        // where a plane dies.
        GameObject wreck = Obj("Wreck", null, false);
        wreck.AddComponent<OnDamagedPlaneEnabled>();
        game.PlayerPrefabs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // The five player planes are inactive templates tagged Player, so destroying one
            // counts no target.
            GameObject plane = game.PlayerPrefabs[i] = Craft("Plane" + i, null, new Vector3(), 100, "Player");
            plane.AddComponent<Rigidbody>().useGravity = false;
            plane.AddComponent<AudioSource>();
            plane.GetComponent<DamageManager>().Wreck = wreck;
            FlightSystem flight = plane.AddComponent<FlightSystem>();
            // Speed grows with the index: plane i flies at 50 + 10i, so Plane4 flies at 90.
            flight.Speed = 50 + 10 * i;
            // Fuel starts equal to MaxFuel, 100 + 25i, which is a full tank of 200 for Plane4.
            flight.Fuel = flight.MaxFuel = 100 + 25 * i;
            // Each plane has its own child named Weapons, as each gun does, so a lookup of Weapons
            // by name finds only the first one created.
            flight.WeaponControl = Add<WeaponController>("Weapons", plane);
            plane.AddComponent<PlayerController>().boostEffect = Obj("Afterburner", plane, false);
            plane.AddComponent<bl_MiniMapItem>().enabled = false;
        }
        // The enemy keeps the Untagged default and 50 HP, so destroying it counts one target.
        game.EnemyPrefabs = Craft("Enemy", null, new Vector3(), 50);
        game.AntiAircraft = Gun("AAGun", 5, 40);
        game.PlaneThree = Gun("PlaneThree", 10, 50);

        GameObject miniMap = Obj("MiniMap");
        Add<bl_MiniMap>("MiniMapCamera", miniMap);
        // Map sits two levels down, under MiniMap and then MapFrame, and starts inactive while
        // both of its parents are active.
        game.Map = Obj("Map", Obj("MapFrame", miniMap), false);
        game.Ocean = Obj("Ocean");
        game.Ocean.AddComponent<Collider>();
        game.Ocean.AddComponent<WaterCollider_Handler>().WaterSplash = Obj("Splash", null, false);
        // The camera starts inactive, and FlightView.Target is not set here, so the camera stays
        // put until a script sets a target.
        game.fighterCamera = Obj("Camera", null, false);
        game.fighterCamera.AddComponent<FlightView>();
        game.boostEffect = game.fighterCamera.AddComponent<PostProcessingBehaviour>();
        game.boostEffect.enabled = false;
        game.dingEffect = new AudioClip { name = "Ding" };
        // Marks the device as high-end. Its Awake sets QualityManagement.instance once this scene
        // activates.
        Obj("Quality").AddComponent<QualityManagement>().isHighEndDevice = true;

        // A single inactive Controls object is shared by all ten levels.
        GameObject controls = Obj("Controls", ui, false);
        // Targets per level, by index: level 1 has 1, levels 3, 8 and 10 have 3, and the others
        // have 2.
        int[] targets = { 1, 2, 3, 2, 2, 2, 2, 3, 2, 3 };
        game.levels = new Gameplay_Script_Handler.Level[10];
        for (int i = 0; i < 10; i++)
        {
            Gameplay_Script_Handler.Level level = game.levels[i] = new Gameplay_Script_Handler.Level();
            // Index i is level i + 1. CameraMode is off only for levels 7 and 8, the ocean is left
            // out only for level 7, and level 6 gives the player 150 health instead of 100.
            level.CameraMode = i != 6 && i != 7;
            level.isTutorial = i == 0;
            level.isEnemyHealth = i == 2;
            level.isMap = i == 0 || i == 3 || i == 9;
            level.isMissile = i == 4 || i == 7 || i == 9;
            level.isPlayerMainTarget = i == 5;
            level.isAntiAirCraft = i == 7;
            level.isOceanRequired = i != 6;
            level.playerHealth = i == 5 ? 150 : 100;
            level.targetCounts = targets[i];
            level.objectiveText = objectives[i];
            level.skybox = new Material { name = "Sky" + (i + 1) };
            level.Controls = controls;
            level.LevelGameobject = Obj("Level" + (i + 1), null, false);
            // Each spawn point is at height 100, except in level 8, the flak-gun level, where it
            // is at 0.
            Obj("Spawn" + (i + 1), level.LevelGameobject).transform.position = new Vector3(0, i == 7 ? 0 : 100, 0);
            // Targets of level n are named Target{n}_{t} and lie at height 100 along z: t = 1 at
            // 300, t = 2 at 400, t = 3 at 500.
            for (int t = 1; t <= targets[i]; t++)
                Craft("Target" + (i + 1) + "_" + t, level.LevelGameobject, new Vector3(0, 100, 100 * t + 200), 50);
        }

        // The tutorial: ring 1 shows ring 2 and types its hint; a tap on the hint brings the
        // buttons and the map back.
        RingCollisionEnabler hint = Add<RingCollisionEnabler>("Hint", ui, false);
        // The hint object carries an Image besides its script; its text goes on the child
        // HintText.
        hint.gameObject.AddComponent<Image>();
        hint.UIComponent = Label("HintText", hint.gameObject).gameObject;
        hint.textToDisplay = "Now shoot down the target.";
        RingCollisionEnabler ring2 = Add<RingCollisionEnabler>("Ring2", game.levels[0].LevelGameobject, false);
        ring2.gameObject.AddComponent<MeshRenderer>();
        RingCollisionEnabler ring1 = Add<RingCollisionEnabler>("Ring1", game.levels[0].LevelGameobject);
        ring1.gameObject.AddComponent<MeshRenderer>();
        ring1.nextRing = ring2.gameObject;
        ring1.UIComponent = hint.gameObject;
        ring1.textToDisplay = "Well flown! Tap to go on.";

        // The timer belongs to level 9's object, the timed level, so it runs in frames only while
        // that object is active. It starts at 40 with mm_ss on and initalized already true.
        TimeScript timer = Add<TimeScript>("Timer", game.levels[8].LevelGameobject);
        timer.TimerText = Label("TimerText", timer.gameObject);
        timer.TimerText.gameObject.AddComponent<Animator>().enabled = false;
        timer.TimerVal = 40;
        timer.mm_ss = true;
        timer.initalized = true;
    }
}
