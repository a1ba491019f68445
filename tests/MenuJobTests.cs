/*
 * Works the menus through tapped buttons, keys and reflection: choosing a control mode on the
 * intro, level select with locked levels and the F6 unlock, the vehicle picker and its saved
 * choice, the Escape exit popup with its pause, the link buttons, and the debug keys. Every test
 * starts from a fresh GameRun, and later Play calls on the same run continue from its state.
 */
using Xunit;

public class MenuJobTests
{
    [Fact]
    public void AnalogueOnTheIntroSetsTheModeOpensLevelSelectAndToasts()
    {
        GameRun run = new GameRun();
        // Persistent.analogue is a static field read through reflection; the toast shows up in the
        // output as the Android Java call that displays it.
        string shown = run.Play("wait 100\ntap Analogue\nwait 5\nlook");
        Assert.True((bool)run.Get("Persistent", "analogue"));
        Assert.Contains("screen: levelselect", shown);
        Assert.Contains("android.widget.Toast.makeText(com.unity3d.player.UnityPlayer.currentActivity, java.lang.String(\"Don't forget to rate the game if you enjoy it!\"), 0).show()", shown);
    }

    [Fact]
    public void LevelSelectLoadsOpenLevelsIgnoresLockedOnesGoesBackAndF6UnlocksAll()
    {
        GameRun run = new GameRun();
        // With fresh prefs level 2 is locked, so tapping it leaves level select open with only
        // level 1 marked open.
        string locked = run.Play(GameRun.ToLevelSelect + "tap 2\nwait 5\nlook");
        Assert.Contains("screen: levelselect", locked);
        Assert.Contains("menu: 1(open) 2 3", locked);
        Assert.Contains("screen: Intro", run.Play("tap undo\nwait 35\nlook"));
        // Digital on the intro leads back to level select, where F6 opens every level up to 20,
        // and tapping 20 then loads it.
        string unlocked = run.Play("tap Digital\nwait 40\npress F6\nrelease F6\nwait 2\nlook\ntap 20\nwait 5\nlook");
        Assert.Contains("19(open) 20(open)", unlocked);
        Assert.Contains("text HUDText: Level 20", unlocked);
    }

    [Fact]
    public void VehiclePickerToastsLockedOnesAndSavesTheChoiceForTheNextLevel()
    {
        GameRun run = new GameRun();
        // IAB_Package_1 and IAB_Package_2_2 need levels 7 and 12 to be finished, so both only show
        // a toast and the saved vehicle stays BluePlaneVehicle.
        string shown = run.Play(GameRun.ToLevelSelect + "tap IAB_Package_1\nlook\ntap IAB_Package_2_2\nlook\nprefs");
        Assert.Contains("text Toast: Finish level 7 to unlock!", shown);
        Assert.Contains("text Toast: Finish level 12 to unlock!", shown);
        Assert.Contains("playerVehicle = BluePlaneVehicle", shown);

        // With levelMax 13 the orange plane is open. Choosing it sets its container's alpha to 1
        // and dims the first container to 0.3, and the next level spawns an OrangePlaneVehicle
        // clone.
        GameRun unlocked = new GameRun(GameRun.PrefsWith(13));
        Assert.Contains("playerVehicleBtn = IAB_Package_2_1", unlocked.Play(GameRun.ToLevelSelect + "tap IAB_Package_2_1\nprefs"));
        Assert.Equal(1f, GameRun.Get(GameRun.Get(unlocked.Find("IAB_Container_2", "UnityEngine.GUITexture"), "color"), "a"));
        Assert.Equal(0.3f, GameRun.Get(GameRun.Get(unlocked.Find("IAB_Container_0", "UnityEngine.GUITexture"), "color"), "a"));
        unlocked.Play("tap 1\nwait 3");
        Assert.NotNull(unlocked.Find("OrangePlaneVehicle(Clone)"));
        Assert.Contains("playerVehicle = OrangePlaneVehicle", unlocked.Play("prefs"));
    }

    [Fact]
    public void BackKeyPausesUnderTheExitPopupAndResumesOrQuits()
    {
        GameRun run = new GameRun();
        // Escape on the intro opens the exit popup and removes the banner; a second Escape after
        // 35 waits closes it again.
        string intro = run.Play("wait 100\npress Escape\nrelease Escape\nwait 2\nlook");
        Assert.Contains("screen: intro (exit popup)", intro);
        Assert.Contains("buttons: Continue, Exit, RateMe", intro);
        Assert.Contains("[ads] banner removed", intro);
        Assert.DoesNotContain("exit popup", run.Play("wait 35\npress Escape\nrelease Escape\nwait 2\nlook"));

        // During flight the popup also pauses the game, and the audioSource of
        // Motorcycle_Controller is set to volume 0.
        string flight = run.Play("tap Digital\nwait 40\ntap 1\nwait 80\npress Escape\nrelease Escape\nwait 2\nlook");
        Assert.Contains("(exit popup) (paused)", flight);
        Assert.Equal(0f, GameRun.Get(GameRun.Get(run.Get("Motorcycle_Controller", "self"), "audioSource"), "volume"));
        // The newline right after "Level 1" shows that neither the popup suffix nor the pause
        // suffix remains after Continue.
        Assert.Contains("screen: Level 1\n", run.Play("wait 35\ntap Continue\nwait 2\nlook"));
        Assert.Contains("[app] quit", run.Play("press Escape\nrelease Escape\nwait 35\ntap Exit"));
    }

    [Fact]
    public void LinksOpenTheirPagesAndTheInFlightOneOnlyWhileFlying()
    {
        GameRun run = new GameRun();
        // The 35-wait gaps let newly shown buttons accept taps, since RuleTests shows that a tap
        // made soon after a screen opens is ignored.
        string intro = run.Play("wait 100\ntap MoreGames\ntap AdButton\npress Escape\nrelease Escape\nwait 35\ntap RateMe\nwait 35\ntap Continue");
        Assert.Contains("[page] opened https://play.google.com/store/apps/developer?id=i6+Games", intro);
        // AdButton opens an empty address, which appears as nothing between "opened " and the
        // newline.
        Assert.Contains("[page] opened \n", intro);
        Assert.Contains("[page] opened market://details?id=com.i6.AirplaneRCSimulator3d2", intro);
        Assert.Contains("[page] opened https://play", run.Play("wait 35\ntap Digital\nwait 40\n" + GameRun.TakeOff + "tap MoreGamesIngame"));
        // After the crash, MoreGamesIngame opens no page, so the in-flight link works only while
        // flying.
        string crashed = run.Play("press UpArrow\nwait 100\ntap MoreGamesIngame");
        Assert.Contains("Level Failed: 1", crashed);
        Assert.DoesNotContain("[page]", crashed);
    }

    [Fact]
    public void DebugKeysHideTheUiLockTheCameraAndEraseTheSaves()
    {
        GameRun run = new GameRun();
        // After F7 only MoreGamesIngame is left and menu_instruction is gone; together, F8 and F9
        // remove the Pointer, set lockCamera and erase the saves.
        string flight = run.Play(GameRun.ToLevelSelect + "tap 1\nwait 50\nlook\npress F7\nrelease F7\nlook\npress F8\nrelease F8\npress F9\nrelease F9\nprefs");
        Assert.Contains("buttons: MoreGamesIngame, Up, Down, Left, Right, Brake, Throttle, SwitchControls, ExitIngame, RestartIngame, Battery4", flight);
        Assert.Contains("buttons: MoreGamesIngame\n", flight);
        Assert.DoesNotContain("menu_instruction", flight.Substring(flight.IndexOf("> press F7")));
        Assert.Null(run.Find("Pointer"));
        Assert.True((bool)run.Get("Persistent", "lockCamera"));
        // The output must end with the echo of "prefs", because once the saves are erased prefs
        // prints no keys.
        Assert.EndsWith("> prefs\n", flight);
    }
}
