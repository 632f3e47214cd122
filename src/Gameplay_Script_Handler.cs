/*
 * Runs one level of the flying game, from spawning the plane to showing the fail or complete
 * screen. Awake reads the chosen level and plane from PlayerPrefs, spawns the player at the first
 * child of that level's object, and applies the matching Level entry to the camera, UI, skybox and
 * ocean. LateUpdate then mirrors target progress and player health into the UI each frame, and
 * starts one delayed fail or completion. Time.timeScale serves as the pause switch: it is nearly
 * frozen behind the objective, pause and fail screens, and put back by the OK, resume, restart and
 * home handlers. Fail and completion both pass through guards that share
 * level_complete_or_fail_event, so only the first outcome's manager runs; the booster, fuel and
 * flak cooldowns run as coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class Gameplay_Script_Handler : MonoBehaviour
{
    [Separator ("UI Configurations")]
    [SerializeField]
    public GameUI gameUI;

    /// <summary>
    /// Index into levels, overwritten in Awake from the "Selected_level" key (default 1), so the
    /// inspector value only shows what was loaded; a stored value must be below levels.Length
    /// because every level lookup indexes with it.
    /// </summary>
    [Separator ("Editor Support")]
    public int selectedLevel_Prefs;
    /// <summary>
    /// Index into PlayerPrefabs, read in spawnPlane from "Selected_plane" with default 0.
    /// </summary>
    public int selectedPlane_Prefs;

    [Separator ("All Planes")]
    public GameObject[] PlayerPrefabs;
    public GameObject EnemyPrefabs;
    /// <summary>
    /// Spawned in levels that are not camera-mode and have isAntiAirCraft set.
    /// </summary>
    public GameObject AntiAircraft;
    /// <summary>
    /// Spawned in non-camera-mode levels that are not anti-aircraft.
    /// </summary>
    public GameObject PlaneThree;

    [Separator ("Level Configurations")]
    [SerializeField]
    public Level[] levels;

    [Serializable]
    public class Level
    {
        [Separator ("Level Checks")]
        public bool CameraMode;
        public bool isAntiAirCraft;
        public bool isMissile;
        /// <summary>
        /// Tutorial levels skip the loading screen and the health and target setup, and hide
        /// Controls until startEngine; in camera-mode tutorials the plane is only created when the
        /// objective is confirmed.
        /// </summary>
        public bool isTutorial;
        public bool isMap;
        public bool isEnemyHealth;
        public bool isPlayerMainTarget;

        [Separator ("Health Management")]
        public int targetCounts;

        [Separator ("Strings")]
        public string objectiveText;
        [Separator ("Others")]
        public Material skybox;
        public GameObject Controls;
        /// <summary>
        /// Activated through loadNextLevel and hidden again on fail or completion; its first child
        /// gives the spawn position and rotation.
        /// </summary>
        public GameObject LevelGameobject;
        public bool isOceanRequired = true;
        /// <summary>
        /// Copied into totalHealth and the player's DamageManager.HP for non-tutorial levels, so
        /// the health bar fill is a fraction of this value.
        /// </summary>
        public int playerHealth = 100;
    }

    [Separator ("Others")]
    public GameObject Map;
    public GameObject Ocean;
    public GameObject fighterCamera;
    /// <summary>
    /// Only switched by SpeedBooster on devices that QualityManagement marks as high-end.
    /// </summary>
    public PostProcessingBehaviour boostEffect;
    public AudioClip dingEffect;

    [HideInInspector]
    public bool level_complete_or_fail_event;

    [HideInInspector]
    public bool displayAdsOnce;
    [HideInInspector]
    public bool outcomeStarted;
    [HideInInspector]
    public GameObject player;
    [HideInInspector]
    public int unlockedLevel_Prefs;
    [HideInInspector]
    public int coinsEarned;
    [HideInInspector]
    public float currentTarget;
    [HideInInspector]
    public float totalHealth = 100;
    [HideInInspector]
    public float currentHealth = 100;
    [HideInInspector]
    WeaponController weaponController;

    [Serializable]
    public class GameUI
    {
        [SerializeField]
        public Screens screens;
        public GameObject PauseButton;
        public GameObject GameplayButtons;
        public GameObject EnemyHealthBar;
        public GameObject MissileButton;
        public GameObject SpeedBoosterButton;
        public Image SpeedBoostEffect;
        public GameObject[] targetCounters;
        public GameObject[] healthBars;
        public Image fuelBar;
        public GameObject timebarFighter;
        public Text coinText;

        [Serializable]
        public class Screens
        {
            public GameObject levelComplete;
            public GameObject levelFail;
            public GameObject pauseDialog;
            public GameObject loadingScreen;
            public GameObject objectiveScreen;
        }
    }

    /// <summary>
    /// Points at the instance whose Awake ran last.
    /// </summary>
    public static Gameplay_Script_Handler gsh;

    private void Awake()
    {
        gsh = this;
        currentTarget = 0;

        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.gpSound);
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = false;
            SoundManager_Script._instance.gameObject.transform.GetChild(0).GetComponent<AudioSource>().volume = 0.5f;
        }

        // Both keys default to 1 when never saved.
        selectedLevel_Prefs = PlayerPrefs.GetInt("Selected_level", 1);
        unlockedLevel_Prefs = PlayerPrefs.GetInt("unlockLevel", 1);
        PlayerPrefs.SetInt("ChartBoastPart", 1);
        Debug.Log("Hide Banner and Log Screen Event Call Sent");
        spawnPlane();
        LevelSettings();
        hide_all_game_play_buttons();
        StartCoroutine(IncreaseBooster());
        if (!levels[selectedLevel_Prefs].isTutorial)
        {
            Time.timeScale = 0.00001f;
            StartCoroutine(loadScreenDisplay());
        }
        // Level index 7 starts the ticker that gives back the flak shots that fireFlakGun counts
        // against its four-shot cap on the same level.
        if (selectedLevel_Prefs == 7)
            StartCoroutine(LimitMissile());

    }

    private void SetCamera()
    {
        if (levels[selectedLevel_Prefs].CameraMode)
        {
            fighterCamera.SetActive(true);
            fighterCamera.GetComponent<FlightView>().Target = player;
        }
    }

    private void LevelSettings()
    {
        if (!levels[selectedLevel_Prefs].isTutorial)
        {
            SetCamera();
            totalHealth = levels[selectedLevel_Prefs].playerHealth;
            player.GetComponent<DamageManager>().HP = totalHealth;
            currentHealth = totalHealth;
            totalTargets = levels[selectedLevel_Prefs].targetCounts;

            levels[selectedLevel_Prefs].Controls.SetActive(true);
            if (levels[selectedLevel_Prefs].isMap)
            {
                Map.SetActive(true);
            }
        }
        else
            levels[selectedLevel_Prefs].Controls.SetActive(false);

        if (selectedLevel_Prefs < levels.Length)
            loadNextLevel(selectedLevel_Prefs);

        if (levels[selectedLevel_Prefs].isEnemyHealth)
        {
            for (int i = 0; i < gameUI.targetCounters.Length; i++)
                gameUI.targetCounters[i].SetActive(false);
            gameUI.EnemyHealthBar.SetActive(true);
        }
        else
        {
            for (int i = 0; i < gameUI.targetCounters.Length; i++)
                gameUI.targetCounters[i].SetActive(true);

            gameUI.EnemyHealthBar.SetActive(false);
        }

        RenderSettings.skybox = levels[selectedLevel_Prefs].skybox;
        Ocean.SetActive(levels[selectedLevel_Prefs].isOceanRequired);
        gameUI.MissileButton.SetActive(levels[selectedLevel_Prefs].isMissile);

        if (levels[selectedLevel_Prefs].isPlayerMainTarget)
            player.AddComponent<BattleCenter>();
    }

    void LateUpdate()
    {
        if (!levels[selectedLevel_Prefs].isEnemyHealth)
        {
            for (int i = 0; i < gameUI.targetCounters.Length; i++)
                gameUI.targetCounters[i].GetComponentInChildren<Text>().text = currentTarget + "/" + levels[selectedLevel_Prefs].targetCounts;
        }
        else
        {
            // With totalTargets 4 and currentTarget 1 the bar fills 1 - 0.25 = 0.75, so it empties
            // as targets fall.
            gameUI.EnemyHealthBar.transform.GetChild(0).GetComponent<Image>().fillAmount = 1 - currentTarget / totalTargets;
        }


        if (gameUI.healthBars.Length > 0 && player != null)
        {
            currentHealth = player.GetComponent<DamageManager>().HP;
            for (int i = 0; i < gameUI.healthBars.Length; i++)
                gameUI.healthBars[i].transform.GetChild(0).GetComponent<Image>().fillAmount = (currentHealth / totalHealth);
        }

        // A missing player counts as death only after health had already dropped below the total;
        // in a tutorial with no plane yet, 100 equals 100 and no fail starts.
        if (player == null && currentHealth < totalHealth)
        {
            currentHealth = 0;
            for (int i = 0; i < gameUI.healthBars.Length; i++)
                gameUI.healthBars[i].transform.GetChild(0).GetComponent<Image>().fillAmount = (currentHealth / totalHealth);
        }

        // outcomeStarted latches the first outcome: once a fail or a completion is started, neither check
        // fires again, so a player who dies on the last target does not also complete.
        if (currentHealth <= 0 && !outcomeStarted)
        {
            StartCoroutine(DelayedLevelFail());
            for (int i = 0; i < gameUI.healthBars.Length; i++)
                gameUI.healthBars[i].transform.GetChild(0).GetComponent<Image>().fillAmount = (0 / totalHealth);
            outcomeStarted = true;
        }

        if (currentTarget >= levels[selectedLevel_Prefs].targetCounts && !outcomeStarted)
        {
            StartCoroutine(DelayedLevelComplete());
            outcomeStarted = true;
        }
    }

    private void spawnPlane()
    {
        selectedPlane_Prefs = PlayerPrefs.GetInt("Selected_plane", 0);

        if (!levels[selectedLevel_Prefs].CameraMode)
        {
            if (levels[selectedLevel_Prefs].isAntiAirCraft)
            {
                player = Instantiate(AntiAircraft, levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).position, levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).rotation);
            }
            else
            {
                player = Instantiate(PlaneThree, levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).position, levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).rotation);
            }

            weaponController = player.GetComponentInChildren<WeaponController>();
        }
        else if (!levels[selectedLevel_Prefs].isTutorial)
        {
            player = Instantiate(PlayerPrefabs[selectedPlane_Prefs], levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).position, levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).rotation);

            StartCoroutine(FuelManager());
            weaponController = player.GetComponentInChildren<WeaponController>();
            // Saved before any boost so SpeedBoosterCo can triple it and later restore it.
            startingSpeed = player.GetComponent<FlightSystem>().Speed;
        }
    }

    IEnumerator FuelManager()
    {
        FlightSystem flightSystem = player.GetComponent<FlightSystem>();
        // Fuel drains one unit per second of game time, so it stops while the game is frozen on
        // the pause or objective screen; running dry triggers the fail dialog.
        while (flightSystem.Fuel > 0)
        {
            yield return new WaitForSeconds(1f);
            flightSystem.Fuel--;
            gameUI.fuelBar.fillAmount = flightSystem.Fuel / flightSystem.MaxFuel;
        }
        level_fail_dailoug();
    }

    IEnumerator loadScreenDisplay()
    {
        // Time is restored for the 3 s loading screen, then nearly frozen again 1.15 s after the
        // objective appears if it is still shown, until Ok_dailoug_pressed sets it back to 1.
        Time.timeScale = 1f;
        gameUI.screens.loadingScreen.SetActive(true);
        // Real-time waits keep counting whatever value timeScale has.
        yield return new WaitForSecondsRealtime(3f);
        gameUI.screens.loadingScreen.SetActive(false);
        if (!levels[selectedLevel_Prefs].isTutorial)
        {
            initializeObjective_Text();
            yield return new WaitForSecondsRealtime(1.15f);
            if (gameUI.screens.objectiveScreen.activeSelf)
                Time.timeScale = 0.0001f;
        }
    }

    public void SpeedBooster(bool isPressed)
    {
        if (QualityManagement.instance.isHighEndDevice)
            boostEffect.enabled = isPressed;
        boosterPressed = isPressed;
        StartCoroutine(SpeedBoosterCo());
        player.GetComponent<PlayerController>().boostEffect.SetActive(isPressed);
        if (isPressed)
            StartCoroutine(SpeedBoostEffectManager());
    }

    IEnumerator SpeedBoostEffectManager()
    {

        Color col = gameUI.SpeedBoostEffect.color;
        col.a = 0;
        gameUI.SpeedBoostEffect.color = col;
        gameUI.SpeedBoostEffect.gameObject.SetActive(true);
        while (boosterPressed)
        {
            if (gameUI.SpeedBoostEffect.color.a < 1)
            {
                col.a += 0.1f;
                gameUI.SpeedBoostEffect.color = col;
            }
            yield return null;
        }
        gameUI.SpeedBoostEffect.gameObject.SetActive(false);
    }

    IEnumerator IncreaseBooster()
    {
        Image speedBoosterFiller = gameUI.SpeedBoosterButton.transform.GetChild(0).gameObject.GetComponent<Image>();

        while (true)
        {
            if (speedBoosterFiller.fillAmount <= 0 && !boosterPressed)
            {
                while (speedBoosterFiller.fillAmount < 1 && !boosterPressed)
                {
                    speedBoosterFiller.fillAmount += 0.001f;
                    yield return null;
                }
                if (speedBoosterFiller.fillAmount >= 1)
                    gameUI.SpeedBoosterButton.GetComponent<Button>().interactable = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shared by SpeedBooster, SpeedBoosterCo, the tint and the refill loop; clearing it ends the
    /// drain and tint loops.
    /// </summary>
    bool boosterPressed;
    float startingSpeed;
    IEnumerator SpeedBoosterCo()
    {
        Image speedBoosterFiller = gameUI.SpeedBoosterButton.transform.GetChild(0).gameObject.GetComponent<Image>();

        if (boosterPressed)
            player.GetComponent<FlightSystem>().Speed = startingSpeed * 3;
        else
            player.GetComponent<FlightSystem>().Speed = startingSpeed;

        while (boosterPressed && speedBoosterFiller.fillAmount > 0)
        {
            speedBoosterFiller.fillAmount -= 0.003f;
            yield return null;
        }
        if (speedBoosterFiller.fillAmount <= 0)
        {
            gameUI.SpeedBoosterButton.GetComponent<Button>().interactable = false;
            boosterPressed = false;
        }

        if (boosterPressed)
            player.GetComponent<FlightSystem>().Speed = startingSpeed * 3;
        else
            player.GetComponent<FlightSystem>().Speed = startingSpeed;
    }

    public void startEngine()
    {
        gameUI.GameplayButtons.transform.GetChild(1).gameObject.SetActive(true);
        gameUI.GameplayButtons.transform.GetChild(0).gameObject.SetActive(false);
        StartCoroutine(DelayedSpeed());
        levels[selectedLevel_Prefs].Controls.SetActive(true);
        if (levels[selectedLevel_Prefs].isMap)
        {
            Map.SetActive(true);
        }
    }

    IEnumerator DelayedSpeed()
    {
        player.GetComponent<Rigidbody>().useGravity = true;
        yield return new WaitForSecondsRealtime(1f);
        FlightSystem flight = player.GetComponent<FlightSystem>();
        while (flight.Speed < 50)
        {
            flight.Speed += .5f;
            yield return null;
        }
    }

    IEnumerator delayedControlsState()
    {
        yield return new WaitForSecondsRealtime(4f);
        show_all_game_play_buttons();
    }

    public void initializeObjective_Text()
    {
        objective_text(levels[selectedLevel_Prefs].objectiveText);
        gameUI.screens.objectiveScreen.SetActive(true);
    }

    IEnumerator TimeFighterVariable()
    {
        while (timeLeft > 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            timeLeft--;
            gameUI.timebarFighter.GetComponentInChildren<Text>().text = timeLeft.ToString();
        }
        level_fail_dailoug();
    }

    int timeLeft = 80;
    public void fireMinigun(bool should)
    {
        weaponController.CurrentWeapon = 0;
        weaponController.shootAA = should;
    }

    IEnumerator DisableMissile()
    {
        gameUI.MissileButton.GetComponent<Button>().interactable = false;
        Image missileFiller = gameUI.MissileButton.transform.GetChild(0).gameObject.GetComponent<Image>();
        missileFiller.fillAmount = 0;
        while (missileFiller.fillAmount < 1)
        {
            missileFiller.fillAmount += 0.00125f;
            yield return null;
        }
        gameUI.MissileButton.GetComponent<Button>().interactable = true;
        counter--;
    }

    IEnumerator LimitMissile()
    {
        while (true)
        {
            if (counter > 0)
            {
                yield return new WaitForSecondsRealtime(3f);
                counter--;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Flak shots counted toward the four-shot cap on level index 7.
    /// </summary>
    int counter = 0;
    public void fireFlakGun()
    {
        if (selectedLevel_Prefs == 7)
        {
            if (counter < 4)
            {
                counter++;
                weaponController.LaunchWeapon(1);
            }
            else
                StartCoroutine(DisableMissile());

        }
        else
            weaponController.LaunchWeapon(1);
    }

    public void rateUSButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
    }

    public void hide_all_game_play_buttons()
    {
        gameUI.GameplayButtons.SetActive(false);
        gameUI.PauseButton.SetActive(false);
    }

    public void show_all_game_play_buttons()
    {
        gameUI.GameplayButtons.SetActive(true);
        gameUI.PauseButton.SetActive(true);
    }

    void objective_text(string text)
    {
        gameUI.screens.objectiveScreen.GetComponentInChildren<Text>().text = text;
    }

    /// <summary>
    /// Set only for non-tutorial levels; it divides currentTarget in the enemy health bar fill.
    /// </summary>
    int totalTargets;

    IEnumerator ObjectiveDialogManager()
    {
        gameUI.screens.objectiveScreen.SetActive(false);
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        StartCoroutine(disable_game_play_buttons_on_start(0));

        if (levels[selectedLevel_Prefs].isTutorial)
        {
            player = Instantiate(PlayerPrefabs[selectedPlane_Prefs], levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).position + new Vector3(0, 60, 280), levels[selectedLevel_Prefs].LevelGameobject.transform.GetChild(0).rotation);
            SetCamera();
            startEngine();
            StartCoroutine(FuelManager());
            startingSpeed = player.GetComponent<FlightSystem>().Speed;
            weaponController = player.GetComponentInChildren<WeaponController>();
            if (levels[selectedLevel_Prefs].isMap)
            {
                Map.SetActive(true);
            }
            Map.transform.parent.parent.GetChild(0).gameObject.GetComponent<bl_MiniMap>().m_Target = player;
        }
        yield return new WaitForSecondsRealtime(0.5f);
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

    }

    public void Ok_dailoug_pressed()
    {
        StartCoroutine(ObjectiveDialogManager());
    }

    IEnumerator disable_game_play_buttons_on_start(float disable_time)
    {
        yield return new WaitForSecondsRealtime(disable_time);
        show_all_game_play_buttons();
    }

    IEnumerator SetTimeScale(float scale)
    {
        yield return new WaitForSecondsRealtime(0.5f);
        Time.timeScale = scale;
    }

    /// <summary>
    /// The pause dialog shows at once but time is only frozen after 1.25 s real time, so UI
    /// transitions can play, and only if the dialog is still open then. The Rigidbody is made
    /// kinematic so physics does not move the plane while paused.
    /// </summary>
    IEnumerator PauseGameplayAfterDelay()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.gp_Sound_Stop(false);
        }

        if (levels[selectedLevel_Prefs].isMap)
        {
            Map.SetActive(false);
        }

        if (player)
        {
            if (player.GetComponent<AudioSource>())
            {
                player.GetComponent<AudioSource>().enabled = false;
            }
            if (player.GetComponent<Rigidbody>())
            {
                player.GetComponent<Rigidbody>().isKinematic = true;
            }
        }

        hide_all_game_play_buttons();

        gameUI.screens.pauseDialog.SetActive(true);
        yield return new WaitForSecondsRealtime(1.25f);
        if (gameUI.screens.pauseDialog.activeSelf)
            Time.timeScale = 0.0001f;
        Debug.Log("Interstitial Call Sent Now Show Ad = Pause Interstitial");
        CaldalinSDK.Instance.UnityAd("112");
    }

    public void pause_game_play()
    {
        StartCoroutine(PauseGameplayAfterDelay());
    }


    public void resume_game_play()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.gp_Sound_Resume();
        }

        if (levels[selectedLevel_Prefs].isMap)
        {
            Map.SetActive(true);
        }

        if (player)
        {
            if (player.GetComponent<AudioSource>())
            {
                player.GetComponent<AudioSource>().enabled = true;
            }
            if (player.GetComponent<Rigidbody>())
            {
                player.GetComponent<Rigidbody>().isKinematic = false;
            }
        }

        show_all_game_play_buttons();

        StartCoroutine(SetTimeScale(1f));

        gameUI.screens.pauseDialog.SetActive(false);

    }

    public void restart_game_play()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // timeScale is global and would stay nearly frozen in the reloaded scene, so it is reset
        // first.
        Time.timeScale = 1f;
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }



    public void home()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Time.timeScale = 1f;
        // Leaves for the scene at build index 1, again resetting timeScale first.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }


    IEnumerator LevelFailManager()
    {
        if (levels[selectedLevel_Prefs].isMap)
        {
            Map.SetActive(false);
        }

        Time.timeScale = 1f;
        level_complete_or_fail_event = true;
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.gp_Sound_Stop(true);
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = true;
            SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelFail);
        }

        hide_all_game_play_buttons();
        Handheld.Vibrate();
        gameUI.screens.levelFail.SetActive(true);
        levels[selectedLevel_Prefs].LevelGameobject.SetActive(false);
        if (player != null && player.GetComponent<Rigidbody>())
        {
            player.GetComponent<Rigidbody>().isKinematic = true;
        }

        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = false;
        yield return new WaitForSecondsRealtime(1.25f);
        Time.timeScale = 0.0001f;
        Time.fixedDeltaTime = 0.02f;
        CaldalinSDK.Instance.UnityAd("100");
    }

    public void level_fail_dailoug()
    {
        if (!level_complete_or_fail_event)
        {
            StartCoroutine(LevelFailManager());
        }
    }

    IEnumerator DelayedLevelComplete()
    {
        hide_all_game_play_buttons();
        Time.timeScale = .45f;
        Time.fixedDeltaTime *= Time.timeScale;
        yield return new WaitForSecondsRealtime(2f);
        level_complete_dailoug();
    }

    IEnumerator DelayedLevelFail()
    {
        hide_all_game_play_buttons();
        Time.timeScale = .45f;
        Time.fixedDeltaTime *= Time.timeScale;
        yield return new WaitForSecondsRealtime(2f);
        level_fail_dailoug();
    }

    IEnumerator LevelCompleteManager()
    {
        if (levels[selectedLevel_Prefs].isMap)
        {
            Map.SetActive(false);
        }

        level_complete_or_fail_event = true;
        Time.timeScale = 1f;

        // Unlocks only when the cleared level is the newest unlocked one and not the last, so the
        // value stays within the level count; replaying an earlier level leaves progress unchanged.
        if (selectedLevel_Prefs + 1 == (PlayerPrefs.GetInt("unlockLevel", 1)) && selectedLevel_Prefs + 1 < levels.Length)
        {
            PlayerPrefs.SetInt("unlockLevel", PlayerPrefs.GetInt("unlockLevel", 1) + 1);
        }

        unlockedLevel_Prefs = PlayerPrefs.GetInt("unlockLevel", 1);

        Handheld.Vibrate();

        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = true;
            SoundManager_Script._instance.gp_Sound_Stop(true);
            SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelComplete);
        }


        hide_all_game_play_buttons();
        // Reward grows with the level index: index 2 earns (2 + 1) * 50 = 150 coins.
        coinsEarned = (selectedLevel_Prefs + 1) * 50;
        setTotalCoins(getTotalCoins() + coinsEarned);
        gameUI.screens.levelComplete.SetActive(true);
        StartCoroutine(delayedCoinTextShower());

        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = false;
        levels[selectedLevel_Prefs].LevelGameobject.SetActive(false);
        yield return null;
    }

    public void level_complete_dailoug()
    {
        if (!level_complete_or_fail_event)
        {
            StartCoroutine(LevelCompleteManager());
        }
    }

    public int getTotalCoins()
    {
        return PlayerPrefs.GetInt("totalCoins_Earned");
    }

    public void setTotalCoins(int coins)
    {
        PlayerPrefs.SetInt("totalCoins_Earned", coins);
    }

    IEnumerator delayedCoinTextShower()
    {
        yield return new WaitForSeconds(1.15f);
        for (int i = 0; i <= coinsEarned; i++)
        {
            gameUI.coinText.text = i.ToString();
            yield return null;
        }

        showAds();
    }

    public void next_button_pressed()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.Stop_levelFail_Or_CompleteSound();
        }

        if (selectedLevel_Prefs + 1 < levels.Length)
        {
            PlayerPrefs.SetInt("Selected_level", PlayerPrefs.GetInt("Selected_level", 1) + 1);
            selectedLevel_Prefs = PlayerPrefs.GetInt("Selected_level", 1);
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            PlayerPrefs.SetString("Coming_From_GP", "Yes");
            PlayerPrefs.SetInt("ChartBoastPart", 0);
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }

    void loadNextLevel(int levelNumber)
    {
        levels[levelNumber].LevelGameobject.SetActive(true);
    }

    private void showAds()
    {
        if (!displayAdsOnce)
        {
            displayAdsOnce = true;
            PlayerPrefs.SetInt("ChartBoastPart", 1);
            Debug.Log("Interstitial Call Sent Now Show Ad = Gameplay(Fail/Complete) Interstitial");
        }
    }
}
