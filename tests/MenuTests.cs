/*
 * Drives the splash and menu scenes through the session's Menu and Store handlers and checks both
 * what is shown and what is saved in PlayerPrefs: coins, unlocked levels and planes, volumes and
 * purchase flags. Tests press buttons by calling handler methods directly, then read panel
 * visibility, whether buttons are interactable, label text and fill amounts. Timed waits bracket
 * the loading screen and the stat bar animation. The coin figures used across tests are 500 at
 * first run, 300 for plane 1, 600 for plane 2, and 3000 for planes 1 to 4 together.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void SplashTapLoadsTheMenu()
    {
        Wait(1);
        // The menu does not load on its own before the splash is tapped, even after a second.
        Assert.Null(Find("Menu"));
        Find("Splash").SendMessage("clickMethod");
        Wait(0.1f);
        Assert.NotNull(Find("Menu"));
        Assert.Null(Find("Splash"));
    }

    [Fact]
    public void MenuOpensAfterLoadingGrantsFirstRunCoinsOnceAndReturnsToLevelSelection()
    {
        Find("Splash").SendMessage("clickMethod");
        Wait(0.5f);
        // The menu shows its loading screen first: it is up at 0.5 s and replaced by the main menu
        // by 1.7 s.
        Assert.True(On("Loading"));
        Assert.False(On("MainMenu"));
        Wait(1.2f);
        Assert.False(On("Loading"));
        Assert.True(On("MainMenu"));
        // A first run shows 500 coins. Buying plane 1 for 300 leaves 200, which must survive a
        // reload of the menu scene without the 500 being granted again.
        Assert.Equal("500", TextOf("Coins"));
        Menu.PlayLevel(0);
        Menu.planeSelectedStartPlaying(1);
        Menu.unlockPlane();
        SceneManager.LoadScene(1);
        Wait(2);
        Assert.Equal("200", TextOf("Coins"));
        Assert.False(On("LevelSelection"));
        // Coming_From_GP set to Yes makes the menu open straight on level selection and clear the
        // flag.
        PlayerPrefs.SetString("Coming_From_GP", "Yes");
        SceneManager.LoadScene(1);
        Wait(0.1f);
        Assert.True(On("LevelSelection"));
        Assert.Equal("", PlayerPrefs.GetString("Coming_From_GP"));
        // The loading screen ending later must not switch the view back to the main menu.
        Wait(2);
        Assert.False(On("MainMenu"));
        Assert.True(On("LevelSelection"));
    }

    [Fact]
    public void AboutUsShowsItsTextAndCloses()
    {
        OpenMenu();
        Menu.aboutUsDialoug(true);
        Assert.True(On("AboutUs"));
        Assert.Equal(Menu.aboutUs_text, TextOf("AboutText"));
        Menu.aboutUsDialoug(false);
        Assert.False(On("AboutUs"));
    }

    [Fact]
    public void SettingsSlidersChangeAndSaveVolumesThatTheNextStartRestores()
    {
        OpenMenu();
        Menu.settingsDialoug(true);
        Assert.True(On("Settings"));
        Find("VolumeSlider").GetComponent<Slider>().value = 0.3f;
        Find("MusicSlider").GetComponent<Slider>().value = 0.6f;
        Wait(0.1f);
        // The sliders act immediately: one sets the global listener volume, the other the music
        // source's volume.
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.6f, Find("MusicSource").GetComponent<AudioSource>().volume);
        Menu.settingsDialoug(false);
        SceneManager.LoadScene(1);
        Wait(0.1f);
        // After a reload, both slider positions are restored from what was saved.
        Assert.Equal(0.3f, Find("VolumeSlider").GetComponent<Slider>().value);
        Assert.Equal(0.6f, Find("MusicSlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void LevelSelectionOpensLevelsUpToProgressAndHidesUnlockButtonsWhenAllAreOpen()
    {
        OpenMenu();
        PlayerPrefs.SetInt("unlockLevel", 3);
        Menu.playButton();
        Assert.True(On("LevelSelection"));
        Assert.False(On("MainMenu"));
        // With unlockLevel at 3, Level3 is usable and Level4 is not. While levels remain closed,
        // the unlock-all and rewarded-ad offers show.
        Assert.True(Interactable("Level3"));
        Assert.False(Interactable("Level4"));
        Assert.True(On("UnlockAll"));
        Assert.True(On("RewardedAd"));
        // At 10, Level10 is usable and both offers are hidden.
        PlayerPrefs.SetInt("unlockLevel", 10);
        Menu.playButton();
        Assert.True(Interactable("Level10"));
        Assert.False(On("UnlockAll"));
        Assert.False(On("RewardedAd"));
    }

    [Fact]
    public void ChoosingALevelShowsPlanesWithLocksAndStatBarsFillToThePlane()
    {
        OpenMenu();
        // Plane 2 is marked as owned, so its lock child is hidden, while plane 1 still shows its
        // lock.
        PlayerPrefs.SetString("unlockedPlane_2", "yes");
        Menu.playButton();
        Menu.PlayLevel(4);
        // Choosing level 4 saves it as Selected_level before any plane is picked.
        Assert.Equal(4, PlayerPrefs.GetInt("Selected_level"));
        Assert.True(On("PlaneSelection"));
        Assert.False(On("LevelSelection"));
        Assert.Equal("500", TextOf("PlaneCoins"));
        Assert.True(Find("Lock1").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Find("Lock2").transform.GetChild(0).gameObject.activeSelf);
        Wait(2);
        // After 2 s the bars reach the shown plane's stats: 0.5 speed, 0.4 fuel, 0.5 fire rate and
        // 100 of 150 health.
        Assert.Equal(0.5f, Fill("Speed"));
        Assert.Equal(0.4f, Fill("Fuel"));
        Assert.Equal(0.5f, Fill("FireRate"));
        Assert.Equal(100 / 150f, Fill("Health"));
        // A plane chosen while the bars still move toward another.
        Menu.planeSelectedStartPlaying(4);
        Wait(0.1f);
        Menu.planeSelectedStartPlaying(0);
        Wait(2);
        // Switching back to plane 0 mid-animation must end on plane 0's speed, not plane 4's.
        Assert.Equal(0.5f, Fill("Speed"));
        Menu.planeSelectedStartPlaying(4);
        Wait(2);
        // Plane 4's bars settle at 0.95 speed and full fuel.
        Assert.Equal(0.95f, Fill("Speed"));
        Assert.Equal(1f, Fill("Fuel"));
    }

    [Fact]
    public void AnOwnedPlaneEnablesStartAndALockedOneShowsItsPriceAndEnablesUnlock()
    {
        OpenMenu();
        Menu.PlayLevel(0);
        Menu.planeSelectedStartPlaying(0);
        // Plane 0 is owned, so Start is enabled, Unlock is disabled and no price shows.
        Assert.True(Interactable("StartPlaying"));
        Assert.False(Interactable("Unlock"));
        Assert.False(On("PricePanel"));
        Menu.planeSelectedStartPlaying(2);
        // Plane 2 is locked: its model replaces plane 0's, the price panel shows 600 and only
        // Unlock is enabled.
        Assert.True(On("Plane2"));
        Assert.False(On("Plane0"));
        Assert.True(On("PricePanel"));
        Assert.Equal("600", TextOf("Price"));
        Assert.False(Interactable("StartPlaying"));
        Assert.True(Interactable("Unlock"));
    }

    [Fact]
    public void BuyingAPlaneTakesItsPriceAndRemovesItsLockOrOpensNotEnoughCoins()
    {
        OpenMenu();
        Menu.PlayLevel(0);
        Menu.planeSelectedStartPlaying(1);
        Menu.unlockPlane();
        // Buying plane 1 takes 300 of the 500 coins, updates the label, removes its lock and
        // enables Start.
        Assert.Equal(200, Store.getTotalCoins());
        Assert.Equal("200", TextOf("Coins"));
        Assert.False(Find("Lock1").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Interactable("StartPlaying"));
        Menu.planeSelectedStartPlaying(2);
        Menu.unlockPlane();
        // Plane 2 costs 600 and only 200 remain, so the not-enough-coins dialog opens and neither
        // the coins nor ownership change.
        Assert.True(On("NotEnoughCoins"));
        Assert.Equal(200, Store.getTotalCoins());
        Assert.Equal("", PlayerPrefs.GetString("unlockedPlane_2"));
    }

    [Fact]
    public void UnlockingAllPlanesWithCoinsNeedsTheSumOfThePrices()
    {
        OpenMenu();
        Store.setTotalCoins(2999);
        // Planes 1 to 4 together cost 3000: with 2999 coins none are bought, with 3000 all are
        // bought and 0 coins remain.
        Store.unlockallplanes();
        Assert.True(On("NotEnoughCoins"));
        Assert.Equal("", PlayerPrefs.GetString("unlockedPlane_1"));
        Store.setTotalCoins(3000);
        Store.unlockallplanes();
        Assert.Equal(0, Store.getTotalCoins());
        for (int i = 1; i < 5; i++)
            Assert.Equal("yes", PlayerPrefs.GetString("unlockedPlane_" + i));
    }

    [Fact]
    public void BackGoesFromPlanesToLevelsToTheMainMenu()
    {
        OpenMenu();
        Menu.playButton();
        Menu.PlayLevel(0);
        // Back steps down one panel at a time: plane selection, then level selection, then the
        // main menu.
        Menu.backButton();
        Assert.True(On("LevelSelection"));
        Assert.False(On("PlaneSelection"));
        Menu.backButton();
        Assert.True(On("MainMenu"));
        Assert.False(On("LevelSelection"));
    }

    [Fact]
    public void StartPlayingLoadsTheGameplaySceneWithTheChosenLevel()
    {
        OpenMenu();
        Menu.playButton();
        Menu.PlayLevel(3);
        Menu.planeSelectedStartPlaying(0);
        Menu.startPlayingGame();
        // Starting shows the loading screen at once. The gameplay scene then runs level 3, whose
        // scene object is Level4, not Level3.
        Assert.True(On("Loading"));
        Wait(0.1f);
        Assert.Null(Find("Menu"));
        Assert.Equal(3, Game.selectedLevel_Prefs);
        Assert.True(On("Level4"));
        Assert.False(On("Level3"));
    }

    [Fact]
    public void RewardedAdsOpenTheNextLevelInTheMenuAndAddFiftyCoinsInTheStore()
    {
        OpenMenu();
        Menu.playButton();
        // The menu's rewarded ad opens the next level, taking unlockLevel from 1 to 2, without
        // giving coins. The store's ad adds 50 coins and refreshes both coin labels without
        // touching levels.
        Menu.showRewardedAd();
        Assert.True(Interactable("Level2"));
        Assert.Equal(2, PlayerPrefs.GetInt("unlockLevel"));
        Assert.Equal(500, Store.getTotalCoins());
        Store.showRewardedAd();
        Assert.Equal(550, Store.getTotalCoins());
        Assert.Equal("550", TextOf("PlaneCoins"));
        Assert.Equal("550", TextOf("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("unlockLevel"));
        PlayerPrefs.SetInt("unlockLevel", 9);
        // With progress at 9, watching an ad hides the rewarded-ad offer.
        Menu.showRewardedAd();
        Assert.False(On("RewardedAd"));
    }

    [Fact]
    public void PurchasesGrantNothingUnpaidAndEachProductWhenPaid()
    {
        OpenMenu();
        Menu.playButton();
        for (int id = 0; id < 3; id++)
            Menu.handlerIAPItem(id.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlockLevel", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("AllPlanesUnlocked"));
        Assert.True(On("RemoveAds"));
        // Once paid, product 0 removes ads, product 1 opens all ten levels and hides unlock-all,
        // and product 2 unlocks planes 1 to 4 and hides its offer.
        CaldalinSDK.Instance.paid = true;
        Menu.handlerIAPItem("0");
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        Assert.False(On("RemoveAds"));
        Menu.handlerIAPItem("1");
        Assert.Equal(10, PlayerPrefs.GetInt("unlockLevel"));
        Assert.False(On("UnlockAll"));
        Assert.True(Interactable("Level10"));
        Menu.handlerIAPItem("2");
        Assert.Equal(1, PlayerPrefs.GetInt("AllPlanesUnlocked"));
        Assert.False(On("UnlockAllPlanes"));
        for (int i = 1; i < 5; i++)
            Assert.Equal("yes", PlayerPrefs.GetString("unlockedPlane_" + i));
    }

    [Fact]
    public void ThePrivacyLinkOpensItsUrl()
    {
        OpenMenu();
        // The opened URL is checked from what is written to the console. The original writer is
        // put back before the assert, so a failure does not leave the console redirected.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Menu.privacyPolicy("https://example.com/privacy");
        Console.SetOut(console);
        Assert.Contains("OpenURL https://example.com/privacy", output.ToString());
    }
}
