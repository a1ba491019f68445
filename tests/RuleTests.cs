/*
 * Tests single game rules by setting static fields and calling methods through GameRun reflection,
 * using short scripts only to reach the right state. It covers battery indicator changes, medals,
 * tilt scaling of hoops, button tap locks, dead zones for tilt and stick, tablet banners and
 * placements, the Next flow, level unlocking, the Escape cooldown and crash rules.
 */
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Reads each member of a dotted path in turn, so "transform.localScale.x" makes three reads,
    /// then converts the last value to float; a wrong name throws MissingMemberException from
    /// GameRun.Get.
    /// </summary>
    static float Field(object o, string path)
    {
        foreach (string member in path.Split('.')) o = GameRun.Get(o, member);
        return System.Convert.ToSingle(o);
    }

    [Fact]
    public void BatteryTakesHighValuesAlwaysLowOnesOnlyFromHighOrHiddenAndBlinksWhenLow()
    {
        GameRun run = new GameRun();
        run.Play("wait 60");
        // Battery3, a higher value, shows at once, and so does 1 after 3. When 0 is set from 1,
        // Battery1 stays up; only after 50 waits is Battery0 found and Battery1 gone.
        run.Call("BatteryIndicator", "setValue", 3);
        Assert.NotNull(run.Find("Battery3"));
        run.Call("BatteryIndicator", "setValue", 1);
        run.Call("BatteryIndicator", "setValue", 0);
        Assert.NotNull(run.Find("Battery1"));
        run.Play("wait 50");
        Assert.NotNull(run.Find("Battery0"));
        Assert.Null(run.Find("Battery1"));
        // hideAll removes every battery object, after which the low value 1 shows at once.
        run.Call("BatteryIndicator", "hideAll");
        Assert.Null(run.Find("Battery0"));
        run.Call("BatteryIndicator", "setValue", 1);
        Assert.NotNull(run.Find("Battery1"));
    }

    [Fact]
    public void MedalsFollowTheBestScoreAndNeverDrop()
    {
        GameRun run = new GameRun();
        run.Play("wait 60");
        // bikePos is the score: 30.5 shows as 30m with Silver, a later 10 keeps the best at 30 and
        // still gives Silver, and 250 reaches Awesome.
        run.Set("Motorcycle_Controller", "bikePos", 30.5f);
        run.Call("Menu_Ingame", "showRestartScreen");
        Assert.Contains("text Medal: Medal: Silver\ntext Best: 30m\ntext Score: 30m", run.Play("look"));
        run.Set("Motorcycle_Controller", "bikePos", 10f);
        run.Call("Menu_Ingame", "showRestartScreen");
        Assert.Contains("text Medal: Medal: Silver\ntext Best: 30m\ntext Score: 10m", run.Play("look"));
        run.Set("Motorcycle_Controller", "bikePos", 250f);
        run.Call("Menu_Ingame", "showRestartScreen");
        Assert.Contains("text Medal: Medal: Awesome", run.Play("look"));
    }

    [Fact]
    public void TiltTriplesEveryHoopAndItsHitRadiusAndOtherModesRestoreThem()
    {
        GameRun run = new GameRun();
        run.Play(GameRun.ToLevelSelect + "tap 1\nwait 5");
        // Accelerometer mode is switched on after the level has loaded, so resetScale is called by
        // hand on two hoops, and 2 waits let the change take effect.
        run.Set("Persistent", "accelerometer", true);
        foreach (string hoop in new[] { "Hoop0", "Hoop2" }) GameRun.Call(run.Find(hoop, "LoopScript"), "resetScale");
        run.Play("wait 2");
        foreach (string hoop in new[] { "Hoop0", "Hoop2" })
        {
            // In tilt mode the collider radius is 9, three times the 3 it returns to once tilt is
            // off, and the hoop's x scale is 3.
            Assert.Equal(9f, Field(run.Find(hoop, "UnityEngine.SphereCollider"), "radius"));
            Assert.Equal(3f, Field(run.Find(hoop), "transform.localScale.x"));
        }
        run.Set("Persistent", "accelerometer", false);
        GameRun.Call(run.Find("Hoop0", "LoopScript"), "resetScale");
        run.Play("wait 2");
        Assert.Equal(3f, Field(run.Find("Hoop0", "UnityEngine.SphereCollider"), "radius"));
    }

    [Fact]
    public void ButtonsIgnoreTapsWhileLockedAndFingersCarriedOverFromBefore()
    {
        GameRun run = new GameRun();
        // Digital tapped 60 waits after launch does nothing, while the same tap 30 waits later
        // works, so a new screen's buttons stay locked for a time.
        Assert.Contains("screen: intro", run.Play("wait 60\ntap Digital\nlook"));
        Assert.Contains("screen: levelselect", run.Play("wait 30\ntap Digital\nlook"));

        GameRun carried = new GameRun();
        // The finger lands on Continue before Escape opens the popup, so lifting it 40 waits later
        // must not press Continue; a fresh tap afterwards does close the popup.
        string held = carried.Play("wait 100\ntouch Continue\npress Escape\nrelease Escape\nwait 40\nlift Continue\nwait 3\nlook");
        Assert.Contains("(exit popup)", held.Substring(held.LastIndexOf("> look")));
        Assert.DoesNotContain("(exit popup)", carried.Play("tap Continue\nwait 2\nlook"));
    }

    [Fact]
    public void TiltHasADeadZoneFromTheCalibratedPoseAndTheJoystickAThreshold()
    {
        GameRun tilt = new GameRun();
        tilt.Set("Persistent", "accelerometer", true);
        // The tilt before tapping 1 is the calibrated pose. A tilt of 0.65 is 0.15 away from it
        // and stays in the dead zone, while 0.8 is 0.3 away and turns right with horzAmount 0.3.
        tilt.Play(GameRun.ToLevelSelect + "tilt 0.5 0 0\ntap 1\nwait 10\ntilt 0.65 0 0");
        Assert.False((bool)tilt.Get("ControlHandler", "rightDown"));
        tilt.Play("tilt 0.8 0 0");
        Assert.True((bool)tilt.Get("ControlHandler", "rightDown"));
        Assert.Equal(0.3f, (float)tilt.Get("ControlHandler", "horzAmount"), 3);

        GameRun stick = new GameRun();
        // A stick x of 0.2 is under the threshold, while 0.6 turns right with horzAmount 0.6.
        stick.Play("wait 100\ntap Analogue\nwait 40\ntap 1\nwait 10\nstick 0.2 0\nwait 1");
        Assert.False((bool)stick.Get("ControlHandler", "rightDown"));
        stick.Play("stick 0.6 0\nwait 1");
        Assert.True((bool)stick.Get("ControlHandler", "rightDown"));
        Assert.Equal(0.6f, (float)stick.Get("ControlHandler", "horzAmount"), 3);
        stick.Play("stick 0 0.9\nwait 1");
        // A stick y of 0.9 sets upDown but gives a vertAmount of 0.6, not 0.9.
        Assert.True((bool)stick.Get("ControlHandler", "upDown"));
        Assert.Equal(0.6f, (float)stick.Get("ControlHandler", "vertAmount"), 3);
        stick.Play("stick 0 0\nwait 1");
        // Centring the stick brings Joystick.staticPosition back to y 0.
        Assert.Equal(0f, Field(stick.Get("Joystick", "staticPosition"), "y"));
    }

    [Fact]
    public void TabletsGetTheLeaderboardBannerAndPlacementsFollowTheirCodes()
    {
        GameRun run = new GameRun();
        // isTablet is false at the starting dpi and true at 160; a dpi of 0 also counts as a
        // tablet.
        Assert.False((bool)run.Call("AdHandler", "isTablet"));
        run.Set("UnityEngine.Screen", "dpi", 160f);
        Assert.True((bool)run.Call("AdHandler", "isTablet"));
        // On a tablet the banner is IABLeaderboard, and the placement code picks the corner: 2
        // with true gives BOTTOM_RIGHT, 1 with false gives TOP_CENTER, and 5 with true gives
        // TOP_RIGHT.
        run.Call("AdHandler", "showTopRightAdvert", true, 2);
        Assert.EndsWith("IABLeaderboard BOTTOM_RIGHT\n", run.Output);
        run.Call("AdHandler", "showTopRightAdvert", false, 1);
        Assert.EndsWith("IABLeaderboard TOP_CENTER\n", run.Output);
        run.Call("AdHandler", "showTopRightAdvert", true, 5);
        Assert.EndsWith("IABLeaderboard TOP_RIGHT\n", run.Output);
        run.Set("UnityEngine.Screen", "dpi", 0f);
        Assert.True((bool)run.Call("AdHandler", "isTablet"));
    }

    /// <summary>
    /// Activates the WinScreen of Menu_Ingame, then looks up the MenuButton on its Next object.
    /// </summary>
    static object NextButton(GameRun run)
    {
        GameRun.Call(GameRun.Get(run.Get("Menu_Ingame", "self"), "WinScreen"), "SetActive", true);
        return run.Find("Next", "MenuButton");
    }

    [Fact]
    public void NextShowsTheRateScreenOnceFromLevelTwelveAndLevelTwentyGoesToLevelSelect()
    {
        GameRun run = new GameRun();
        run.Play(GameRun.ToLevelSelect);
        object next = NextButton(run);
        // The first Next from level 12 shows the rate screen instead of level 13 and saves
        // shownRateScreen as 1; YesRate then opens the store page and goes back to level select.
        run.Set("Menu_LevelSelect", "currentLevelID", 12);
        GameRun.Call(next, "doNextLevel");
        Assert.Contains("buttons: YesRate, NoRate", run.Play("look\nprefs"));
        Assert.Contains("shownRateScreen = 1", run.Output);
        string rated = run.Play("wait 35\ntap YesRate\nwait 2\nlook");
        Assert.Contains("[page] opened market://details?id=com.i6.AirplaneRCSimulator3d2", rated);
        Assert.Contains("menu: 1(open)", rated);
        // Because shownRateScreen is now saved, Next from level 12 goes on to level 13.
        run.Set("Menu_LevelSelect", "currentLevelID", 12);
        GameRun.Call(next, "doNextLevel");
        Assert.Contains("text HUDText: Level 13", run.Play("wait 5\nlook"));

        // Prefs start with levelMax 20 and the rate screen already shown, so Next from level 20
        // returns to level select and no interstitial is shown.
        GameRun last = new GameRun(GameRun.PrefsWith(20, "shownRateScreen\tint\t1\n"));
        last.Play(GameRun.ToLevelSelect + "tap 20\nwait 5");
        GameRun.Call(NextButton(last), "doNextLevel");
        Assert.Contains("menu: 1(open)", last.Play("wait 2\nlook"));
        Assert.DoesNotContain("interstitial shown", last.Output);
    }

    [Fact]
    public void CompletingALevelUnlocksTheNextOnlyFromTheHighestAndNeverPastTwenty()
    {
        // With levelMax 5, completing level 3 leaves it at 5 and completing level 5 raises it to
        // 6. With levelMax 20, completing level 20 keeps it at 20.
        GameRun run = new GameRun(GameRun.PrefsWith(5));
        run.Play(GameRun.ToLevelSelect + "tap 1\nwait 5");
        run.Set("Menu_LevelSelect", "currentLevelID", 3);
        run.Call("Menu_LevelSelect", "LevelComplete");
        Assert.Contains("levelMax = 5", run.Play("prefs"));
        run.Set("Menu_LevelSelect", "currentLevelID", 5);
        run.Call("Menu_LevelSelect", "LevelComplete");
        Assert.Contains("levelMax = 6", run.Play("prefs"));

        GameRun last = new GameRun(GameRun.PrefsWith(20));
        last.Play(GameRun.ToLevelSelect + "tap 20\nwait 5");
        last.Call("Menu_LevelSelect", "LevelComplete");
        Assert.Contains("levelMax = 20", last.Play("prefs"));
    }

    [Fact]
    public void BackKeyIsIgnoredForTenCallsAfterTheExitPopupOpens()
    {
        GameRun run = new GameRun();
        // hideBackScreen closes the popup by hand. An Escape press right after that falls inside
        // the ten ignored calls and does not reopen it, so only one "Exit Screen" line is printed;
        // the next press reopens the popup and prints a second one.
        run.Play("wait 100\npress Escape\nrelease Escape");
        run.Call("Menu_Ingame", "hideBackScreen");
        run.Play("press Escape\nwait 12\nrelease Escape\nwait 2");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Output, "Exit Screen"));
        run.Play("press Escape\nrelease Escape");
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(run.Output, "Exit Screen").Count);
    }

    [Fact]
    public void ACrashHappensOnceKeepsAReasonAlreadySetAndNotAfterAFinish()
    {
        GameRun run = new GameRun();
        run.Play(GameRun.ToLevelSelect + "tap 1\nwait 50");
        // crash_reason is set to 3 before the crash, and the crash keeps it, showing "Batteries
        // Empty!". The second doCrash adds no second "Level Failed".
        object trigger = run.Get("BodyTrigger", "currentTrigger");
        run.Set("Persistent", "crash_reason", 3);
        GameRun.Call(trigger, "doCrash");
        GameRun.Call(trigger, "doCrash");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Output, "Level Failed"));
        Assert.Contains("text CrashText: Batteries Empty!", run.Play("look"));

        GameRun finished = new GameRun();
        finished.Play(GameRun.ToLevelSelect + "tap 1\nwait 50");
        // Once finish is set, doCrash reports no failure.
        finished.Set("BodyTrigger", "finish", true);
        GameRun.Call(finished.Get("BodyTrigger", "currentTrigger"), "doCrash");
        Assert.DoesNotContain("Level Failed", finished.Output);
    }
}
