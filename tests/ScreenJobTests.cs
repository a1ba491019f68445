/*
 * Tests that feed GameRun scripted text commands and check the returned transcript and the values
 * read back through Get and Find. A GameRun keeps its state between Play calls, so later scripts
 * continue where earlier ones stopped.
 */
using Xunit;

public class ScreenJobTests
{
    [Fact]
    public void WinScreenNextShowsAnInterstitialAndLoadsTheNextLevelAndMenuGoesToLevelSelect()
    {
        GameRun next = new GameRun();
        string shown = next.Play(GameRun.WinLevel1 + "wait 40\ntap Next\nwait 5\nlook");
        // Searching only after the echoed "> tap Next" makes sure the interstitial comes from that
        // tap and not from anything earlier.
        Assert.Contains("[ads] interstitial shown", shown.Substring(shown.IndexOf("> tap Next")));
        Assert.Contains("text HUDText: Level 2", shown);

        GameRun menu = new GameRun();
        Assert.Contains("screen: levelselect", menu.Play(GameRun.WinLevel1 + "wait 40\ntap WinMenu\nwait 5\nlook"));
    }

    [Fact]
    public void RestartsByButtonAndKeyAndEveryFifthFromOneButtonShowsAnInterstitial()
    {
        GameRun run = new GameRun();
        // Starting level 1 counts as play 1, so the first restart brings Num Plays to 2.
        string once = run.Play(GameRun.ToLevelSelect + "tap 1\nwait 80\ntap RestartIngame\nwait 5\nlook");
        Assert.Contains("[analytics] Level Restarted: 1", once);
        Assert.Contains("[analytics] Num Plays: 2", once);
        Assert.Contains("[analytics] Num Plays: 3", run.Play("wait 40\npress R\nrelease R\nwait 5"));
        // Together with the tap before, these make four RestartIngame restarts, and none of them
        // shows an ad. The R-key restart is not part of this count, going by the test name.
        string four = run.Play("wait 40\ntap RestartIngame\nwait 40\ntap RestartIngame\nwait 40\ntap RestartIngame\nwait 40");
        Assert.DoesNotContain("interstitial shown", four);
        // This fifth button restart is the one that must show the interstitial.
        Assert.Contains("[ads] interstitial shown", run.Play("tap RestartIngame\nwait 5"));
    }

    [Fact]
    public void SwitchingControlsInFlightAsksThenSetsTiltWithLargerHoopsAndRestarts()
    {
        GameRun run = new GameRun();
        string popup = run.Play(GameRun.ToLevelSelect + "tap 1\nwait 45\ntap SwitchControls\nwait 35\nlook\ntap SetTilt\nwait 35\nlook");
        Assert.Contains("screen: Level 1 (paused)\ncamera: Main Camera\nbuttons: SetDigital, SetAnalog, SetTilt, CloseControls", popup);
        Assert.Contains("buttons: VerifyYes, VerifyNo", popup);
        // Choosing SetTilt only opens the VerifyYes/VerifyNo popup, so the setting stays false
        // until it is confirmed.
        Assert.False((bool)run.Get("Persistent", "accelerometer"));
        string chosen = run.Play("tap VerifyYes\nwait 50\nlook");
        Assert.Contains("[log] Set tilt", chosen);
        Assert.Contains("[analytics] Num Plays: 2", chosen);
        Assert.Contains("buttons: MoreGamesIngame, Brake, Throttle, SwitchControls", chosen);
        Assert.True((bool)run.Get("Persistent", "accelerometer"));
        // After tilt is confirmed, the first hoop must have a local x scale of 3.
        Assert.Equal(3f, GameRun.Get(GameRun.Get(GameRun.Get(run.Find("Hoop0"), "transform"), "localScale"), "x"));
        // The script levels the tilt, starts with Space, tilts on z for 15 waits, then levels
        // again, and expects the Height readout.
        Assert.Contains("text HUDText: Height : ", run.Play("tilt 0 0 0\npress Space\nwait 60\ntilt 0 0 0.4\nwait 15\ntilt 0 0 0\nwait 70\nlook"));

        // VerifyNo keeps tilt and does not restart, so Num Plays stays at 2. CloseControls
        // unpauses the level.
        string kept = run.Play("wait 35\ntap SwitchControls\nwait 35\ntap SetDigital\nwait 35\ntap VerifyNo\nwait 35\ntap CloseControls\nwait 5\nlook");
        Assert.True((bool)run.Get("Persistent", "accelerometer"));
        Assert.DoesNotContain("Num Plays: 3", kept);
        Assert.Contains("screen: Level 1\n", kept);
        Assert.Contains("[log] Set analogue", run.Play("wait 35\ntap SwitchControls\nwait 35\ntap SetAnalog\nwait 35\ntap VerifyYes\nwait 5"));
        Assert.True((bool)run.Get("Persistent", "analogue"));
    }

    [Fact]
    public void InGameToastHidesAfterItsTimeAndMenuRemovesIt()
    {
        GameRun run = new GameRun();
        string shown = run.Play(GameRun.ToLevelSelect + "tap 1\nwait 100\nlook\nwait 50\nlook");
        Assert.Contains("text Toast: Fly through the green hoops!", shown);
        // After 150 waits in total, the last look must no longer list the toast.
        Assert.DoesNotContain("text Toast", shown.Substring(shown.LastIndexOf("> look")));

        GameRun menu = new GameRun();
        string removed = menu.Play(GameRun.ToLevelSelect + "tap 1\nwait 50\ntap ExitIngame\nlook");
        Assert.Contains("screen: levelselect", removed);
        Assert.Contains("[analytics] Level Exited: 1", removed);
        // ExitIngame removes the toast at once, with no wait.
        Assert.DoesNotContain("text Toast", removed.Substring(removed.LastIndexOf("> look")));
    }
}
