/*
 * Drives the menu scene's screens: a timed loading overlay, then the main menu, level selection
 * and plane selection, and finally a scene load into gameplay, with about and settings dialogs on
 * the side. Progress is kept in PlayerPrefs: "unlockLevel" sets how many level buttons are
 * enabled, "unlockedPlane_N" marks bought planes, and "Selected_level" and "Selected_plane" are
 * saved before the gameplay scene loads. The inLevelSelection and inPlaneSelection flags record
 * which screen is up, and backButton uses them to pick where to return. Coins and purchases go
 * through MyStoreHandler and sound goes through SoundManager_Script, both reached as static
 * instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using System;

public class Menus_Script_Handler : MonoBehaviour
{
    [Separator("Main Menu Screen Stuff")]
    public GameObject PlayButton;
    public GameObject loadingScreenObject;

    public GameObject main_menu_screen;
    public GameObject removeAds;
    public GameObject unlockAllButton;
    public GameObject rewardedAdsButton;
    public Text totalCoinsEarned_text;

    [Separator("About Us Screen Stuff")]
    public GameObject aboutUs_Dialoug;
    public GameObject aboutUsButton;
    public string aboutUs_text;
    public Text aboutUs_Text_UI;

    [Separator("Settings Screen Stuff")]
    public GameObject settings_Dialoug;

    [Separator("Level Selection Screen Stuff")]
    public GameObject level_selection;
    public GameObject[] level;
    public int playerPrefUnlockValue;

    [Separator("Plane Selection Screen Stuff")]
    public GameObject planeSelection;
    public GameObject unlockPlaneButton;
    public bool inPlaneSelection;
    public GameObject[] allPlanes;
    public GameObject[] planeLocked;

    [Separator("Other Important Variables Stuff")]
    public bool inLevelSelection;
    public Slider volumeSilder_ref;
    public Slider musicSilder_ref;
    public GameObject notEnoughCoins;
    public GameObject startPlaying_Level;

    [Separator("CLEAR ALL DATA (EDITOR ONLY)")]
    public bool clearData;

    /// <summary>
    /// Set in Awake to the newest instance so other scripts can reach this one statically; a second
    /// instance would replace it.
    /// </summary>
    public static Menus_Script_Handler msh;
    /// <summary>
    /// True until playButton runs; loadScreenDisplay is the only place that reads it.
    /// </summary>
    bool isMainMenu = true;
    //Feature Stuff
    public Image speedFeature;
    public Image fuelFeature;
    public Image fireRateFeature;
    public Image healthFeature;

    /// <summary>
    /// Raw stats for each plane; UpdateStatistics divides them by 100, 250, 2 and 150 to get bar
    /// fills, so a speed of 50 fills half the speed bar.
    /// </summary>
    [System.Serializable]
    public class PlaneFeatures
    {
        public float speed;
        public float fuel;
        public float fireRate;
        public float health;
    }
    [SerializeField]
    public PlaneFeatures[] allPlaneFeatures;
    /// <summary>
    /// Set to false before each rewarded ad; while it is false, a finished ad unlocks one more
    /// level.
    /// </summary>
    public bool isCoins;

    /// <summary>
    /// The plane whose stats the feature bars show; turnOnSelectedPlane sets it, and it starts at
    /// plane 0.
    /// </summary>
    int currentSelectedPlane = 0;

    public Text planeSelection_Coins;
    public Text planeLockedToBeUnlocked;

    public VideoPlayer vPlayer;

    private void Awake()
    {
        msh = this;
        // Time scale is set back to normal because WaitForSeconds in loadScreenDisplay scales with
        // it; at 0 the loading overlay would never hide.
        Time.timeScale = 1f;


        aboutUs_Text_UI.text = aboutUs_text;


        // A missing key reads as 0, so the unlock button is shown unless "AllPlanesUnlocked" is
        // exactly 1.
        unlockPlaneButton.SetActive(!(PlayerPrefs.GetInt("AllPlanesUnlocked", 0) == 1));
    }

    private void OnEnable()
    {

    }
    private void OnDisable()
    {

    }
    void Start()
    {
        // Unlike the button handlers, Start does not check the sound manager for null; it hands
        // over this scene's sliders and restores saved volumes, with full volume (1) as the
        // default.
        SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = true;
        SoundManager_Script._instance.volumeSilder = volumeSilder_ref;
        SoundManager_Script._instance.musicSilder = musicSilder_ref;
        SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.mmSound);
        SoundManager_Script._instance.set_AudioListinerVolume(PlayerPrefs.GetFloat("savedVolume", 1f));
        SoundManager_Script._instance.set_AudioListinerMusic(PlayerPrefs.GetFloat("savedMusicVolume", 1f));

        // The coroutine runs alongside the rest of Start, so the overlay hides 1.5 scaled seconds
        // later.
        StartCoroutine(loadScreenDisplay());

        // A missing key reads as 0, so the 500 starting coins are granted only on the first
        // launch; setting the flag first stops the grant from happening again.
        if (PlayerPrefs.GetInt("userCame_FirstTime") == 0)
        {
            PlayerPrefs.SetInt("userCame_FirstTime", 1);
            MyStoreHandler.myStoreInstance.setTotalCoins(500);
        }

        totalCoinsEarned_text.text = "" + MyStoreHandler.myStoreInstance.getTotalCoins();

        // Hands this scene's buttons to the store so the store can reach them.
        MyStoreHandler.myStoreInstance.RemoveAdsButton = removeAds;
        MyStoreHandler.myStoreInstance.unlockAllButton = unlockAllButton;



        showMainMenuAds();

        // When the key equals "Yes", the menu jumps straight to level selection and the key is
        // deleted so the jump happens only once; any other value leaves the normal path alone.
        if (PlayerPrefs.GetString("Coming_From_GP").Equals("Yes"))
        {
            playButton();
            PlayerPrefs.DeleteKey("Coming_From_GP");

            PlayerPrefs.SetInt("ChartBoastPart", 1);
        }



    }

    public void showRewardedAd()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        isCoins = false;
        CaldalinSDK.Instance.ShowRewardedAd(rewardedAdCompleted);
    }
    /// <summary>
    /// Callback for the rewarded ad. Each completed ad raises "unlockLevel" by one, starting from a
    /// default of 1, then reruns levelCheck so the new button becomes interactive at once. For
    /// example, with 10 level buttons and a stored 9, one ad makes it 10 and hides the ad button.
    /// </summary>
    void rewardedAdCompleted()
    {
        if (!isCoins)
        {

            PlayerPrefs.SetInt("unlockLevel", PlayerPrefs.GetInt("unlockLevel", 1) + 1);
            if (PlayerPrefs.GetInt("unlockLevel") >= level.Length)
            {
                rewardedAdsButton.SetActive(false);
            }
            levelCheck();
        }
    }






    public void privacyPolicy(string url)
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }

        Application.OpenURL(url);


    }

    /// <summary>
    /// Resets the flag only when it is 1. In Start this runs before the flag is set, so the reset
    /// comes on the next return to the main menu through backButton.
    /// </summary>
    void showMainMenuAds()
    {
        if (PlayerPrefs.GetInt("ChartBoastPart") == 1)
        {
            PlayerPrefs.SetInt("ChartBoastPart", 0);
        }
    }


    IEnumerator loadScreenDisplay()
    {
        loadingScreenObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        loadingScreenObject.SetActive(false);
        // The main menu is shown only after the first loading pass, unless level selection was
        // opened during it.
        if (isMainMenu)
        {
            main_menu_screen.SetActive(true);
            isMainMenu = false;
        }
    }



    /// <summary>
    /// Wired to UI buttons with a bool argument: true opens the dialog and false closes it.
    /// </summary>
    public void aboutUsDialoug(bool show)
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        if (show)
        {
            aboutUs_Dialoug.SetActive(true);
        }
        else if (!show)
        {
            aboutUs_Dialoug.SetActive(false);
        }
    }
    /// <summary>
    /// Every call, whether it opens or closes the dialog, also makes an ad request with the fixed
    /// id "112".
    /// </summary>
    public void settingsDialoug(bool show)
    {
        CaldalinSDK.Instance.UnityAd("112");
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        if (show)
        {
            settings_Dialoug.SetActive(true);
        }
        else if (!show)
        {
            settings_Dialoug.SetActive(false);
        }
    }



    public void rateUSButton()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
    }
    public void moreAppsButton()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
    }




    /// <summary>
    /// UI events pass the id as a string; it is parsed to an int, so a non-numeric id throws
    /// FormatException.
    /// </summary>
    public void handlerIAPItem(string id)
    {
        MyStoreHandler.myStoreInstance.handlerIAPItem(int.Parse(id));
    }


    /// <summary>
    /// Setting inLevelSelection here makes backButton return to the main menu.
    /// </summary>
    public void playButton()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        main_menu_screen.SetActive(false);
        isMainMenu = false;
        level_selection.SetActive(true);
        inLevelSelection = true;
        level_selection_initaliztion();


    }
    /// <summary>
    /// Hides the unlock-all and rewarded-ad buttons once every level is unlocked, for example a
    /// stored 10 with 10 level buttons. A missing key reads as 0 here, so both buttons stay
    /// visible.
    /// </summary>
    public void level_selection_initaliztion()
    {

        Time.timeScale = 1f;
        if (PlayerPrefs.GetInt("unlockLevel") >= level.Length)
        {
            unlockAllButton.SetActive(false);
            rewardedAdsButton.SetActive(false);

        }


        levelCheck();
    }

    public void levelCheck()
    {
        // A missing key reads as 1, so the first level button is always enabled; the value must
        // not exceed level.Length or the loop runs past the array, so completing the last level
        // leaves it there.
        playerPrefUnlockValue = PlayerPrefs.GetInt("unlockLevel", 1);
        for (int i = 0; i < playerPrefUnlockValue; i++)
        {
            level[i].GetComponent<Button>().interactable = true;

        }
    }

    /// <summary>
    /// levelNumber is saved exactly as given. The lock icons use 1-based keys, so planeLocked[0]
    /// reads "unlockedPlane_1", and its first child stays shown unless that key is "yes". The bars
    /// animate for whichever plane was selected last.
    /// </summary>
    public void PlayLevel(int levelNumber)
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        level_selection.SetActive(false);
        inLevelSelection = false;
        planeSelection_Coins.text = "" + MyStoreHandler.myStoreInstance.getTotalCoins();
        PlayerPrefs.SetInt("Selected_level", levelNumber);
        planeSelection.SetActive(true);
        for (int i = 0; i < planeLocked.Length; i++)
        {
            planeLocked[i].transform.GetChild(0).gameObject.SetActive(!PlayerPrefs.GetString("unlockedPlane_" + (i + 1)).Equals("yes"));
        }
        inPlaneSelection = true;

        UpdateStatistics();
    }

    /// <summary>
    /// "Selected_plane" is 1-based while store products are 0-based, so plane 3 buys product 2.
    /// After a successful purchase the plane is selected again, which refreshes the lock panel and
    /// the buttons.
    /// </summary>
    public void unlockPlane()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        if (MyStoreHandler.myStoreInstance.buyProduct(PlayerPrefs.GetInt("Selected_plane") - 1))
        {
            planeSelectedStartPlaying(PlayerPrefs.GetInt("Selected_plane"));
        }
    }
    /// <summary>
    /// planeNumber indexes allPlanes directly, and plane 0 counts as unlocked with no key. For any
    /// other plane the price shown is costOfProduct[planeNumber - 1], the same offset unlockPlane
    /// uses. Only one of Play and Unlock is left interactable.
    /// </summary>
    public void planeSelectedStartPlaying(int planeNumber)
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        PlayerPrefs.SetInt("Selected_plane", planeNumber);
        turnOnSelectedPlane(planeNumber);

        if (PlayerPrefs.GetString("unlockedPlane_" + planeNumber).Equals("yes") || planeNumber == 0)
        {
            planeLockedToBeUnlocked.transform.parent.gameObject.SetActive(false);
            startPlaying_Level.GetComponent<Button>().interactable = true;
            unlockPlaneButton.GetComponent<Button>().interactable = false;


        }
        else
        {
            planeLockedToBeUnlocked.transform.parent.gameObject.SetActive(true);
            planeLockedToBeUnlocked.text = "" + MyStoreHandler.myStoreInstance.costOfProduct[planeNumber - 1];

            startPlaying_Level.GetComponent<Button>().interactable = false;
            unlockPlaneButton.GetComponent<Button>().interactable = true;
        }
    }
    /// <summary>
    /// Deactivates every plane model and then activates one, so only the chosen plane is visible;
    /// planeNumber must be a valid index into allPlanes.
    /// </summary>
    void turnOnSelectedPlane(int planeNumber)
    {
        for (int i = 0; i < allPlanes.Length; i++)
        {
            allPlanes[i].SetActive(false);

        }

        allPlanes[planeNumber].SetActive(true);

        currentSelectedPlane = planeNumber;

        UpdateStatistics();
    }

    /// <summary>
    /// Generation counter: each UpdateStatistics call increments it, and each bar coroutine keeps
    /// the value it started with.
    /// </summary>
    int statisticsUpdate;

    void UpdateStatistics()
    {
        // A newer update ends the bar animations of the one before, so they never pull a bar
        // two ways.
        statisticsUpdate++;
        StartCoroutine(FeatureAnimationManager(speedFeature, allPlaneFeatures[currentSelectedPlane].speed / 100));
        StartCoroutine(FeatureAnimationManager(fuelFeature, allPlaneFeatures[currentSelectedPlane].fuel / 250));
        StartCoroutine(FeatureAnimationManager(fireRateFeature, allPlaneFeatures[currentSelectedPlane].fireRate / 2));
        StartCoroutine(FeatureAnimationManager(healthFeature, allPlaneFeatures[currentSelectedPlane].health / 150));
    }

    /// <summary>
    /// Moves the fill by 0.01 per frame toward the target and checks after each frame whether a
    /// newer update has started, stopping if so. A run that finishes snaps to the exact target,
    /// because 0.01 steps can overshoot. Going from 0.2 to 0.5 takes about 30 frames.
    /// </summary>
    IEnumerator FeatureAnimationManager(Image image, float targetFillAmount)
    {
        int update = statisticsUpdate;
        if (image.fillAmount < targetFillAmount)
        {
            while (image.fillAmount < targetFillAmount)
            {
                image.fillAmount += 0.01f;


                yield return null;
                if (update != statisticsUpdate)
                    yield break;

            }
        }
        else
        {
            while (image.fillAmount > targetFillAmount)
            {
                image.fillAmount -= 0.01f;


                yield return null;
                if (update != statisticsUpdate)
                    yield break;

            }
        }
        image.fillAmount = targetFillAmount;

    }
    /// <summary>
    /// Makes an ad request with the fixed id "111", shows the overlay and loads build index 2. The
    /// level and plane choices were already saved by PlayLevel and planeSelectedStartPlaying.
    /// </summary>
    public void startPlayingGame()
    {
        CaldalinSDK.Instance.UnityAd("111");
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }


        loadingScreenObject.SetActive(true);
        SceneManager.LoadScene(2);
    }



    /// <summary>
    /// The two flags decide the step back. From level selection it returns to the main menu and
    /// resets the ad flag through showMainMenuAds. From plane selection it returns to level
    /// selection. Any other state, such as the main menu with both flags false, does nothing.
    /// </summary>
    public void backButton()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        if (!inPlaneSelection && inLevelSelection)
        {
            main_menu_screen.SetActive(true);
            level_selection.SetActive(false);
            planeSelection.SetActive(false);
            inLevelSelection = false;
            inPlaneSelection = false;
            showMainMenuAds();
        }
        else if (inPlaneSelection && !inLevelSelection)
        {
            main_menu_screen.SetActive(false);
            level_selection.SetActive(true);
            planeSelection.SetActive(false);
            inLevelSelection = true;
            inPlaneSelection = false;

        }


    }




}
