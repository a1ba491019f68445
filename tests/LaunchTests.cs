/*
 * Checks what a first launch prints and saves, and that the load counter carries over when a
 * second run reuses the first run's prefs file.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchCountsTheLoadAndOpensTheIntroWithABottomBanner()
    {
        GameRun first = new GameRun();
        first.Play("wait 60\nlook\nprefs");
        string shown = first.Output;
        Assert.Contains("[analytics] Times Loaded: 1", shown);
        Assert.Contains("[ads] interstitial requested", shown);
        Assert.Contains("screen: intro", shown);
        Assert.Contains("IABBanner BOTTOM_CENTER", shown);
        Assert.Contains("numLoads = 1", shown);

        // Booting alone prints the load count, so the second run needs no Play call before its
        // output is checked.
        GameRun second = new GameRun(first.Prefs);
        Assert.Contains("[analytics] Times Loaded: 2", second.Output);
    }
}
