/*
 * Runs gameplay levels end to end through the session's shared helpers and checks weapons, fuel,
 * boost, scoring, pause, failure and level flow. Each test starts a level, feeds input through
 * messages, the joystick axis table or direct calls on the Game handler, and then reads UI
 * objects, PlayerPrefs and Time.timeScale. The wait lengths in the assertions bracket when a
 * delayed effect must and must not have happened. Levels are counted from zero, while scene
 * objects such as Level2 or Sky4 are numbered one higher.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : Session
{
    /// <summary>
    /// Reads the current HP of the named object's DamageManager, so a test can see which targets a
    /// shot reached.
    /// </summary>
    static float Hp(string name) { return Find(name).GetComponent<DamageManager>().HP; }

    // Holds fire until the level's targets are down.
    static void ShootDownAllTargets(GameObject player)
    {
        player.SendMessage("Fire", true);
        // Polls at most 20 times, half a second apart, so it gives up after 10 s. It stops early
        // once the target counter reaches targetCounts for the selected level.
        for (int i = 0; i < 20 && Game.currentTarget < Game.levels[Game.selectedLevel_Prefs].targetCounts; i++)
            Wait(0.5f);
        // Releases the trigger so that later steps neither keep damaging nor keep spending ammo.
        player.SendMessage("Fire", false);
    }

    [Fact]
    public void LevelStartShowsLoadingThenObjectiveWithTheLevelsSettingsAndPlayer()
    {
        // Plane 2 and level 3 are stored before scene 2 loads, so the level reads them at start.
        // The player becomes Plane2(Clone) and the skybox Sky4, one above the zero-based level
        // number.
        PlayerPrefs.SetInt("Selected_plane", 2);
        PlayerPrefs.SetInt("Selected_level", 3);
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        // The loading screen must still be up at 1 s and gone by 3.5 s.
        Wait(1);
        Assert.True(On("Loading"));
        Wait(2.5f);
        Assert.False(On("Loading"));
        Assert.Equal("Find the targets on the map.", TextOf("ObjectiveText"));
        Assert.Equal("Plane2(Clone)", Game.player.name);
        Assert.Same(Game.player, Find("Camera").GetComponent<FlightView>().Target);
        Assert.True(On("Map") && On("Controls") && On("Targets") && On("Ocean"));
        Assert.False(On("EnemyHealth") || On("Missile"));
        Assert.Equal("Sky4", RenderSettings.skybox.name);
        // A second later the objective dialog has frozen play, with timeScale set to 0.0001 rather
        // than 0.
        Wait(1);
        Assert.Equal(0.0001f, Time.timeScale);
        // The setup differs per level: level 5 gives 150 HP and a BattleCenter, level 6 uses
        // another plane with no ocean, and level 7 uses the ground gun with no chase camera and
        // the missile button shown.
        Load(5);
        Assert.Equal(150, Game.player.GetComponent<DamageManager>().HP);
        Assert.NotNull(Game.player.GetComponent<BattleCenter>());
        Load(6);
        Assert.Equal("PlaneThree(Clone)", Game.player.name);
        Assert.False(On("Ocean"));
        Load(7);
        Assert.Equal("AAGun(Clone)", Game.player.name);
        Assert.False(On("Camera"));
        Assert.True(On("Missile"));
    }

    [Fact]
    public void OkOnTheObjectiveResumesPlayAndOnTheTutorialSpawnsThePlaneAndStartsItsEngine()
    {
        Load(1);
        // OK hides the objective at once, but play resumes only after a delay: timeScale is back
        // at 1 by 0.6 s.
        Game.Ok_dailoug_pressed();
        Assert.False(On("Objective"));
        Wait(0.6f);
        Assert.True(On("GameplayButtons") && On("PauseButton"));
        Assert.Equal(1, Time.timeScale);
        Load(0);
        Assert.True(On("Objective"));
        // On the tutorial level no player exists until OK is pressed.
        Assert.True(Game.player == null);
        Game.Ok_dailoug_pressed();
        // The plane appears 60 up and 280 forward of Spawn1, so a spawn at (0,0,0) puts it at
        // (0,60,280).
        Assert.Equal(Find("Spawn1").transform.position + new Vector3(0, 60, 280), Game.player.transform.position);
        Assert.True(On("EngineOn") && On("Controls") && On("Map"));
        Assert.False(On("EngineOff"));
        Assert.True(Game.player.GetComponent<Rigidbody>().useGravity);
        Assert.Same(Game.player, Find("MiniMapCamera").GetComponent<bl_MiniMap>().m_Target);
        Wait(0.6f);
        Assert.Equal(1, Time.timeScale);
        // OK pressed as soon as the objective shows.
        PlayerPrefs.SetInt("Selected_level", 1);
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        Wait(3.2f);
        Game.Ok_dailoug_pressed();
        Wait(2);
        // A resume that runs before the objective's own freeze must not be undone by that freeze,
        // so timeScale has to end at 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheJoystickTurnsThePlaneFireLaunchesItsWeaponAndTheCameraSwitches()
    {
        GameObject player = Fly(1);
        Vector3 start = player.transform.position;
        Wait(1);
        // The plane must keep its x position while the axis is zero. Holding Horizontal at 1 for a
        // second must move it more than one unit in +x.
        Assert.Equal(start.x, player.transform.position.x);
        CnInputManager.axes["Horizontal"] = 1;
        Wait(1);
        Assert.True(player.transform.position.x > start.x + 1);
        player.SendMessage("Fire", true);
        Wait(0.05f);
        // A 0.05 s burst should hit only Target2_1, which drops to 40, while Target2_2 keeps 50.
        Assert.Equal(40, Hp("Target2_1"));
        Assert.Equal(50, Hp("Target2_2"));
        Transform view = Find("Camera").transform;
        // The camera sits 5 above the plane before SwitchCamera and 1 above it after, checked to
        // three decimals.
        Assert.Equal(5, view.position.y - player.transform.position.y, 3);
        player.SendMessage("SwitchCamera");
        Wait(0.05f);
        Assert.Equal(1, view.position.y - player.transform.position.y, 3);
    }

    [Fact]
    public void FuelDrainsEachSecondAndAnEmptyTankFailsTheLevel()
    {
        FlightSystem flight = Fly(1).GetComponent<FlightSystem>();
        float fuel = flight.Fuel;
        Wait(2);
        // Fuel drops by exactly one per second, and the gauge shows Fuel / 100. For example, 98
        // fuel gives a fill of 0.98.
        Assert.Equal(fuel - 2, flight.Fuel);
        Assert.Equal(flight.Fuel / 100, Fill("Fuel"));
        // Waiting out the remaining fuel empties the tank to 0, and the empty tank by itself must
        // bring up LevelFail.
        Wait(fuel - 2);
        Assert.Equal(0, flight.Fuel);
        Assert.True(On("LevelFail"));
    }

    [Fact]
    public void BoostTriplesSpeedDrainsItsGaugeAndAnEmptyGaugeDisablesTheButtonUntilItRefills()
    {
        GameObject player = Fly(1);
        FlightSystem flight = player.GetComponent<FlightSystem>();
        Game.SpeedBooster(true);
        Wait(0.5f);
        // Boost raises speed from 50 to 150 and drains the gauge below 0.95 within half a second.
        // The effect object and post-processing switch on with it.
        Assert.Equal(150, flight.Speed);
        Assert.True(Fill("BoostFill") < 0.95f);
        Assert.True(player.GetComponent<PlayerController>().boostEffect.activeSelf && On("BoostEffect"));
        Assert.True(Find("Camera").GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled);
        Game.SpeedBooster(false);
        Wait(0.1f);
        // Releasing boost restores a speed of 50 within 0.1 s.
        Assert.Equal(50, flight.Speed);
        Assert.False(player.GetComponent<PlayerController>().boostEffect.activeSelf || On("BoostEffect"));
        Game.SpeedBooster(true);
        Wait(6);
        // Held for 6 s, the gauge almost empties and the button locks. Speed falls back to 50 even
        // though boost is still held.
        Assert.True(Fill("BoostFill") < 0.1f);
        Assert.False(Interactable("Boost"));
        Assert.Equal(50, flight.Speed);
        Wait(10);
        // The button is still locked 10 s later and unlocks within the next 8 s, so the refill
        // takes between 10 and 18 s.
        Assert.False(Interactable("Boost"));
        Wait(8);
        Assert.True(Interactable("Boost"));
    }

    [Fact]
    public void TheMinigunFiresWhileHeldAndOnLevelSevenSpentFlakShotsComeBack()
    {
        Fly(7);
        Game.fireMinigun(true);
        Wait(0.25f);
        float hit = Hp("Target8_1");
        // Holding the minigun for 0.25 s must take Target8_1 below 40. After release its HP must
        // not change further.
        Assert.True(hit < 40);
        Game.fireMinigun(false);
        Wait(0.5f);
        Assert.Equal(hit, Hp("Target8_1"));
        for (int i = 0; i < 4; i++)
            Game.fireFlakGun();
        // On level 7 flak is limited: the fifth shot leaves the gauge empty and the button
        // disabled.
        Game.fireFlakGun();
        Assert.False(Interactable("Missile"));
        Assert.True(Fill("MissileFill") < 0.01f);
        Load(7);
        Game.Ok_dailoug_pressed();
        for (int i = 0; i < 4; i++)
            Game.fireFlakGun();
        // After a reload, four shots followed by 3.2 s of waiting return ammo, so a fifth shot
        // still leaves the button usable.
        Wait(3.2f);
        Game.fireFlakGun();
        Assert.True(Interactable("Missile"));
    }

    [Fact]
    public void FlakIsUnlimitedOnOtherLevels()
    {
        Fly(4);
        for (int i = 0; i < 6; i++)
            Game.fireFlakGun();
        // Six shots is more than level 7 allows, yet here the button stays usable.
        Assert.True(Interactable("Missile"));
    }

    [Fact]
    public void DestroyingAllTargetsCompletesTheLevelInSlowMotionOpensTheNextOnceAndCountsCoins()
    {
        // Progress starts at 2, so clearing level 1 opens the next level and unlockLevel becomes
        // 3.
        PlayerPrefs.SetInt("unlockLevel", 2);
        GameObject player = Fly(1);
        ShootDownAllTargets(player);
        Assert.Equal("2/2", TextOf("Targets"));
        // Completion slows time to 0.45, and the complete panel appears by 2.1 s.
        Assert.Equal(0.45f, Time.timeScale);
        Wait(2.1f);
        Assert.True(On("LevelComplete"));
        Assert.Equal(3, PlayerPrefs.GetInt("unlockLevel"));
        // The 100 coins are saved at once, while the label counts up: it is not yet 100 at 1.5 s
        // and reads 100 by 3 s.
        Assert.Equal(100, PlayerPrefs.GetInt("totalCoins_Earned"));
        Wait(1.5f);
        Assert.NotEqual("100", TextOf("CoinsEarned"));
        Wait(1.5f);
        Assert.Equal("100", TextOf("CoinsEarned"));
        // Replaying the same level adds another 100 coins, making 200, but must not push
        // unlockLevel past 3.
        ShootDownAllTargets(Fly(1));
        Wait(2.1f);
        Assert.Equal(3, PlayerPrefs.GetInt("unlockLevel"));
        Assert.Equal(200, PlayerPrefs.GetInt("totalCoins_Earned"));
    }

    [Fact]
    public void EnemyHealthLevelsDrainTheBarInsteadOfCounting()
    {
        GameObject player = Fly(2);
        Assert.False(On("Targets"));
        Assert.True(On("EnemyHealth"));
        player.GetComponent<FlightSystem>().WeaponControl.LaunchWeapon(1);
        Wait(0.05f);
        // Level 2 shows an enemy health bar instead of the target counter. One weapon launch
        // removes a third of it, leaving 2/3.
        Assert.Equal(1 - 1 / 3f, Fill("EnemyHealthFill"), 4);
    }

    [Fact]
    public void HealthBarsFollowThePlayersHpAndDeathFailsTheLevel()
    {
        DamageManager damage = Fly(1).GetComponent<DamageManager>();
        damage.ApplyDamage(30, null);
        Wait(0.05f);
        // 30 damage leaves the bar at 0.7, i.e. 70 of 100. Another 70 destroys the player, empties
        // the bar and leaves the target count at 0.
        Assert.Equal(0.7f, Fill("HealthFill"), 4);
        damage.ApplyDamage(70, null);
        Wait(0.05f);
        Assert.True(Game.player == null);
        Assert.Equal(0, Fill("HealthFill"));
        Assert.Equal(0, Game.currentTarget);
        Wait(2.1f);
        // The fail panel appears by 2.1 s, and the level object is no longer active.
        Assert.True(On("LevelFail"));
        Assert.False(On("Level2"));
    }

    [Fact]
    public void AResultIsFinalDeathAfterCompletionDoesNotFail()
    {
        GameObject player = Fly(1);
        ShootDownAllTargets(player);
        // Once the level is complete, damage taken afterwards must not replace the completion with
        // a fail.
        player.GetComponent<DamageManager>().ApplyDamage(60, null);
        Wait(2.1f);
        Assert.True(On("LevelComplete"));
        Assert.False(On("LevelFail"));
    }

    [Fact]
    public void PauseFreezesResumeRestoresRestartReloadsAndHomeLoadsTheMenu()
    {
        GameObject player = Fly(1);
        Game.pause_game_play();
        // Pause shows its panel at once, hides the controls and map, makes the body kinematic and
        // turns off the plane's audio.
        Assert.True(On("Pause"));
        Assert.False(On("GameplayButtons") || On("Map"));
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(player.GetComponent<AudioSource>().enabled);
        Wait(1.3f);
        // The near-zero freeze lands by 1.3 s, and fuel then stops draining.
        Assert.Equal(0.0001f, Time.timeScale);
        float fuel = player.GetComponent<FlightSystem>().Fuel;
        Wait(2);
        Assert.Equal(fuel, player.GetComponent<FlightSystem>().Fuel);
        // Resume undoes the panel and the kinematic body at once, and time runs normally again by
        // 0.6 s.
        Game.resume_game_play();
        Assert.False(On("Pause"));
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Wait(0.6f);
        Assert.Equal(1, Time.timeScale);
        // Resumed before the pause's freeze lands.
        Game.pause_game_play();
        Wait(0.5f);
        Game.resume_game_play();
        Wait(1);
        // The delayed freeze from the earlier pause must not land after this resume.
        Assert.Equal(1, Time.timeScale);
        Gameplay_Script_Handler before = Game;
        Game.restart_game_play();
        Wait(0.1f);
        // Restart must build a new handler for the same level, not reuse the old one.
        Assert.NotSame(before, Game);
        Assert.True(On("Level2"));
        // Home replaces the gameplay scene with the menu.
        Game.home();
        Wait(0.1f);
        Assert.NotNull(Find("Menu"));
        Assert.Null(Find("Gameplay"));
    }

    [Fact]
    public void NextLoadsTheNextLevelOrAfterTheLastTheMenusLevelSelection()
    {
        ShootDownAllTargets(Fly(1));
        Game.next_button_pressed();
        Wait(0.1f);
        // Next after level 1 goes to level 2, whose scene object is Level3.
        Assert.Equal(2, Game.selectedLevel_Prefs);
        Assert.True(On("Level3"));
        PlayerPrefs.SetInt("unlockLevel", 10);
        ShootDownAllTargets(Fly(9));
        Wait(2.1f);
        // Finishing the last level, 9, with progress already at 10 leaves unlockLevel at 10.
        Assert.Equal(10, PlayerPrefs.GetInt("unlockLevel"));
        Game.next_button_pressed();
        Wait(0.1f);
        // Next then opens the menu's level selection with Level10 usable, and the Coming_From_GP
        // flag is already cleared again.
        Assert.True(On("LevelSelection"));
        Assert.True(Interactable("Level10"));
        Assert.Equal("", PlayerPrefs.GetString("Coming_From_GP"));
    }

    [Fact]
    public void TouchingTheSeaDestroysThePlaneAndFailsTheLevel()
    {
        GameObject player = Fly(1);
        Touch("Ocean", Find("Target2_1"));
        // Only the player's contact counts: a target touching the ocean makes no splash.
        Assert.Null(Find("Splash(Clone)"));
        Touch("Ocean", player);
        Assert.NotNull(Find("Splash(Clone)"));
        // The splash hides the controls and clears the camera target at once, and the player
        // object is gone within 0.1 s.
        Assert.False(On("GameplayButtons"));
        Assert.Null(Find("Camera").GetComponent<FlightView>().Target);
        Wait(0.1f);
        Assert.True(Game.player == null);
        Wait(3.8f);
        // The fail panel appears between 3.9 and 4.3 s after the touch.
        Assert.False(On("LevelFail"));
        Wait(0.4f);
        Assert.True(On("LevelFail"));
    }

    [Fact]
    public void AWreckFailsTheLevelSixSecondsAfterItAppearsUnlessTakenAwayFirst()
    {
        // Lethal damage leaves a wreck, and the fail panel must appear between 5.9 and 6.1 s
        // later.
        Fly(1).GetComponent<DamageManager>().ApplyDamage(100, null);
        Assert.NotNull(Find("Wreck(Clone)"));
        Wait(5.9f);
        Assert.False(On("LevelFail"));
        Wait(0.2f);
        Assert.True(On("LevelFail"));
        Fly(1).GetComponent<DamageManager>().ApplyDamage(100, null);
        Wait(3);
        // Deactivating the wreck 3 s in must cancel the pending fail, so nothing shows at 7 s.
        Find("Wreck(Clone)").SetActive(false);
        Wait(4);
        Assert.False(On("LevelFail"));
    }

    [Fact]
    public void TheCountdownShowsMinutesAndSecondsTurnsRedUnderThirtyAndFailsAtZero()
    {
        Fly(8);
        Text timer = Find("TimerText").GetComponent<Text>();
        Wait(1);
        // Level 8 has a countdown. Reading 00:3x after 1 s means it started between 31 and 40 s.
        Assert.Matches("^00:3[0-9]$", timer.text);
        Assert.Equal(Color.white, timer.color);
        Wait(10);
        // The timer turns from white to red, with its animator enabled, once fewer than 30 s
        // remain.
        Assert.Equal(Color.red, timer.color);
        Assert.True(timer.GetComponent<Animator>().enabled);
        Assert.False(On("LevelFail"));
        Wait(30);
        // At 41 s the timer reads 00:00 and the level fails.
        Assert.Equal("00:00", timer.text);
        Assert.True(On("LevelFail"));
    }

    [Fact]
    public void TutorialRingShowsTheNextTheHintTypesOutAndItsTapBringsButtonsAndMapBack()
    {
        GameObject player = Fly(0);
        // Only the player can clear Ring1: a target touching it must not reveal Ring2.
        Touch("Ring1", Find("Target1_1"));
        Assert.False(On("Ring2"));
        Touch("Ring1", player);
        // Clearing Ring1 shows the next ring and the hint and hides the controls and map. The
        // player keeps a BattleCenter and an enabled minimap marker.
        Assert.True(On("Ring2") && On("Hint"));
        Assert.False(On("GameplayButtons") || On("Map"));
        Assert.NotNull(player.GetComponent<BattleCenter>());
        Assert.True(player.GetComponent<bl_MiniMapItem>().enabled);
        Wait(0.2f);
        // The hint types out: it begins with "Well" at 0.2 s but is complete only by 1.7 s.
        Assert.StartsWith("Well", TextOf("HintText"));
        Assert.NotEqual("Well flown! Tap to go on.", TextOf("HintText"));
        Wait(1.5f);
        Assert.Equal("Well flown! Tap to go on.", TextOf("HintText"));
        Assert.False(On("Ring1"));
        // Tapping the hint, sent here as the TutorialManager message, brings back the buttons and
        // map and hides the hint image at once.
        Find("Hint").SendMessage("TutorialManager");
        Assert.True(On("GameplayButtons") && On("Map"));
        Assert.False(Find("Hint").GetComponent<Image>().enabled);
        Wait(1.5f);
        // 1.5 s later the text has moved on to the next step, the hint is hidden and time runs
        // normally.
        Assert.Equal("Now shoot down the target.", TextOf("HintText"));
        Assert.False(On("Hint"));
        Assert.Equal(1, Time.timeScale);
        Touch("Ring2", player);
        // The player's touch destroys Ring2 rather than just hiding it.
        Assert.Null(Find("Ring2"));
        RingCollisionEnabler hint = Find("Hint").GetComponent<RingCollisionEnabler>();
        // With its UI reference cleared, a direct tap call must still leave time running.
        hint.UIComponent = null;
        hint.TutorialManager();
        Assert.Equal(1, Time.timeScale);
    }
}
