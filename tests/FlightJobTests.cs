/*
 * Drives whole game runs through GameRun scripts and checks flight from what the run prints and
 * from fields read by reflection: loading a level, take-off and climb, joystick flight, hoops, the
 * landing hoop of level three, crashes and a drained battery. State carries across Play calls on
 * one run, so each later script continues from where the last one stopped, and a new GameRun
 * starts from launch again.
 */
using Xunit;

public class FlightJobTests
{
    [Fact]
    public void LoadingALevelShowsItsHudAndControlsAndHoldsThePlaneStill()
    {
        GameRun run = new GameRun();
        // Tapping 1 and waiting 30 with no throttle must leave the plane at its start height of
        // 0.80, and the saved play counter must read 1 after this first load.
        string held = run.Play(GameRun.ToLevelSelect + "tap 1\nwait 30\nlook\nprefs");
        Assert.Contains("text Toast: Fly through the green hoops!", held);
        Assert.Contains("text HUDText: Level 1", held);
        Assert.Contains("buttons: MoreGamesIngame, Up, Down, Left, Right, Brake, Throttle, SwitchControls, ExitIngame, RestartIngame, Battery4", held);
        Assert.Contains("plane: at (0.00, 0.80, 0.00)", held);
        Assert.Contains("numPlays = 1", held);
        Assert.DoesNotContain("Exception", held);
        // The same run goes on: holding Space, which is the throttle press in TakeOff, for 30
        // waits is not enough to leave the ground.
        Assert.Contains("text HUDText: On Ground", run.Play("press Space\nwait 30\nlook"));

        GameRun eleven = new GameRun();
        // F6 unlocks every level (MenuJobTests checks this), so level 11 can be tapped, and its
        // toast differs from level 1's.
        Assert.Contains("complete the loop!", eleven.Play(GameRun.ToLevelSelect + "press F6\nrelease F6\ntap 11\nwait 5\nlook"));
    }

    [Fact]
    public void FlyingClimbsDrainsTheBatteryMovesTheCameraAndAimsThePointer()
    {
        GameRun run = new GameRun();
        // After 20 more waits the HUD shows a height of 3-point-something, and by the second look
        // the indicator has dropped from Battery4 to Battery3.
        string flying = run.Play(GameRun.ToLevelSelect + GameRun.TakeOff + "wait 20\nlook\nwait 740\nlook");
        Assert.Contains("text HUDText: Height : 3.", flying);
        Assert.Contains("Battery3", flying);
        // The camera must have followed the plane past z 50, and the pointer must face almost
        // straight along +z, with forward.z above 0.9.
        object camera = GameRun.Get(run.Get("CameraFollow2D", "self"), "transform");
        Assert.True((float)GameRun.Get(GameRun.Get(camera, "position"), "z") > 50f);
        object pointer = GameRun.Get(run.Find("Pointer"), "transform");
        Assert.True((float)GameRun.Get(GameRun.Get(pointer, "forward"), "z") > 0.9f);
    }

    [Fact]
    public void JoystickFliesThePlaneInAnalogueMode()
    {
        GameRun run = new GameRun();
        // No ToLevelSelect here, because this run picks Analogue on the intro; "stick x y" sets
        // the joystick, first on y, then on x, then back to the centre.
        string flying = run.Play("wait 100\ntap Analogue\nwait 40\ntap 1\nwait 45\nlook\npress Space\nwait 60\nstick 0 -0.9\nwait 15\nstick 0.9 0\nwait 20\nstick 0 0\nwait 60\nlook");
        // In analogue mode the Up, Down, Left and Right buttons give way to a Joystick button.
        Assert.Contains("buttons: MoreGamesIngame, Brake, Throttle, SwitchControls, ExitIngame, RestartIngame, Joystick, Battery4", flying);
        Assert.Contains("text HUDText: Height : ", flying);
        // The pattern accepts an x from 0.10 to 0.99, so the plane must have drifted sideways from
        // its start x of 0.00.
        Assert.Matches(@"plane: at \(0\.[1-9]\d, ", flying);
    }

    [Fact]
    public void HoopsLightInTurnAndTheLastWinsTheLevel()
    {
        GameRun run = new GameRun();
        // TakeOff ends in level flight. The first look shows Hoop0 lit, the look 300 waits later
        // shows Hoop1, and 650 waits after that the level is won, with the win screen, a
        // bottom-left banner and levelMax raised to 2.
        string shown = run.Play(GameRun.ToLevelSelect + GameRun.TakeOff + "look\nwait 300\nlook\nwait 650\nlook\nprefs");
        Assert.Contains("lit hoop: Hoop0", shown);
        Assert.Contains("lit hoop: Hoop1", shown);
        Assert.Contains("[analytics] Level Passed: 1", shown);
        Assert.Contains("screen: levelwin", shown);
        Assert.Contains("buttons: Next, WinMenu", shown);
        Assert.Contains("IABBanner BOTTOM_LEFT", shown);
        Assert.Contains("levelMax = 2", shown);
    }

    [Fact]
    public void TheLandingHoopOfLevelThreeCountsOnlyWhenThePlaneIsSlowInIt()
    {
        // Replace changes the level tapped inside TakeOff, so the same take-off is flown on level
        // 3 once F6 has unlocked it.
        string level3 = GameRun.ToLevelSelect + "press F6\nrelease F6\n" + GameRun.TakeOff.Replace("tap 1", "tap 3");
        GameRun landed = new GameRun();
        // Releasing Space and holding LeftAlt after 790 waits slows the plane while it is inside
        // the last hoop, and only then does level 3 count as passed.
        string shown = landed.Play(level3 + "wait 790\nlook\nrelease Space\npress LeftAlt\nwait 300\nlook");
        Assert.Contains("text Toast: Brake and land at the finish!", shown);
        Assert.Contains("[analytics] Level Passed: 3", shown);

        GameRun flownThrough = new GameRun();
        // Kept at speed for 1000 waits, the plane passes through Hoop2 and lights it, yet the
        // level is never passed.
        string fast = flownThrough.Play(level3 + "wait 1000\nlook");
        Assert.Contains("lit hoop: Hoop2", fast);
        Assert.DoesNotContain("Level Passed", fast);
    }

    [Fact]
    public void FlyingIntoTheGroundCrashesAndHoldingThrottleRestarts()
    {
        GameRun run = new GameRun();
        // Holding UpArrow after TakeOff, with no release, keeps the plane heading down until it
        // hits the ground.
        string crash = run.Play(GameRun.ToLevelSelect + GameRun.TakeOff + "press UpArrow\nwait 100\nlook");
        Assert.Contains("text CrashText: Crashed!", crash);
        Assert.Contains("[analytics] Level Failed: 1", crash);
        Assert.Contains("screen: levelfail", crash);
        // Space is still held from TakeOff; releasing UpArrow and waiting 40 restarts the level,
        // which shows as a second counted play.
        Assert.Contains("[analytics] Num Plays: 2", run.Play("release UpArrow\nwait 40"));
    }

    [Fact]
    public void TouchingDownTooFastIsACrashLanding()
    {
        GameRun run = new GameRun();
        // Throttle is cut and LeftAlt is held before DownArrow is pressed for 20 waits, and the
        // plane then reaches the ground too fast to count as a landing.
        string shown = run.Play(GameRun.ToLevelSelect + GameRun.TakeOff + "wait 90\nrelease Space\npress LeftAlt\nwait 115\npress DownArrow\nwait 20\nlook");
        Assert.Contains("text CrashText: Crash Landing!", shown);
    }

    [Fact]
    public void AnEmptyBatteryEndsTheFlight()
    {
        GameRun run = new GameRun();
        // With no take-off at all, 3700 waits drain the battery and end the flight.
        Assert.Contains("text CrashText: Batteries Empty!", run.Play(GameRun.ToLevelSelect + "tap 1\nwait 3700\nlook"));
    }
}
