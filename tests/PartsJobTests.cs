/*
 * Calls game methods directly through GameRun reflection to cover the ad handler, public methods
 * that no button reaches yet, and small scene scripts, then checks the printed output and fields.
 * A requested interstitial loads at once and a shown one is dismissed at once, so show, dismiss
 * and the next request appear in order in the output.
 */
using Xunit;

public class PartsJobTests
{
    [Fact]
    public void AdsShowDismissAndPreloadAndNothingShowsWithAdsDisabled()
    {
        GameRun run = new GameRun();
        run.Play("wait 60");
        Assert.Contains("IABBanner BOTTOM_CENTER", run.Output);
        // After 60 waits the interstitial requested at launch has already loaded, so the handler
        // is no longer waiting for one.
        Assert.False((bool)run.Get("AdHandler", "waiting_for_interstitial"));
        run.Call("AdHandler", "showLargeAd");
        // The dismissal is followed straight away by a fresh request, so the next interstitial is
        // preloaded.
        Assert.EndsWith("[ads] interstitial shown\n[ads] interstitial dismissed\n[ads] interstitial requested ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY\n", run.Output);
        Assert.True((bool)run.Get("Persistent", "isShowingInterstitial"));

        // With disableAds set, none of the four ad calls may print anything, which equal output
        // lengths before and after confirm.
        run.Set("Persistent", "disableAds", true);
        int before = run.Output.Length;
        run.Call("AdHandler", "showLargeAd");
        run.Call("AdHandler", "requestInterstitial", true);
        run.Call("AdHandler", "hideAdverts");
        run.Call("AdHandler", "showTopRightAdvert", true, 1);
        Assert.Equal(before, run.Output.Length);
    }

    [Fact]
    public void PublicCallsThatNothingCallsYetWork()
    {
        GameRun run = new GameRun();
        run.Play(GameRun.ToLevelSelect);
        object persistent = run.Get("Persistent", "self");
        // setControl takes a mode name: accelerometer sets its flag and shows a toast, while
        // digital clears both the accelerometer flag and the analogue flag.
        GameRun.Call(persistent, "setControl", "accelerometer");
        Assert.True((bool)run.Get("Persistent", "accelerometer"));
        Assert.Contains("java.lang.String(\"Switched to accelerometer controls!\")", run.Output);
        GameRun.Call(persistent, "setControl", "digital");
        Assert.False((bool)run.Get("Persistent", "accelerometer") || (bool)run.Get("Persistent", "analogue"));

        // A bikePos of 105.7 becomes a best of 105m and the Platinum medal, which is saved as
        // medal = 3.
        run.Set("Motorcycle_Controller", "bikePos", 105.7f);
        run.Call("Menu_Ingame", "showRestartScreen");
        string screen = run.Play("look\nprefs");
        Assert.Contains("text Medal: Medal: Platinum", screen);
        Assert.Contains("text Best: 105m", screen);
        Assert.Contains("medal = 3", screen);
        run.Call("Menu_Ingame", "showEnjoyScreen");
        Assert.Contains("buttons: YesEnjoy, NoEnjoy", run.Play("look"));

        // Only the start and the closing show() of the DatePickerDialog call are checked, because
        // the date arguments between them vary.
        run.Call("NativeTools", "getDate");
        Assert.Contains("[android] new android.app.DatePickerDialog(com.unity3d.player.UnityPlayer.currentActivity, android.app.DatePickerDialog$OnDateSetListener, ", run.Output);
        Assert.EndsWith(").show()\n", run.Output);
        run.Call("Menu_LevelSelect", "showMiddleAdmob");
        Assert.EndsWith("IABBanner BOTTOM_CENTER\n", run.Output);
        // PoolManager.make returns an object named "PoolManager is Disabled" rather than a ramp.
        Assert.Equal("PoolManager is Disabled", GameRun.Get(run.Call("PoolManager", "make", "ramp"), "name"));

        // pause and unpause set Time.timeScale to 0 and then back to 1.
        run.Call("Motorcycle_Controller", "pause");
        Assert.Equal(0f, run.Get("UnityEngine.Time", "timeScale"));
        run.Call("Motorcycle_Controller", "unpause");
        Assert.Equal(1f, run.Get("UnityEngine.Time", "timeScale"));
    }

    [Fact]
    public void ScenePartsBobTheCoinHideTheStartMarkerAndStretchTheLoadingScreen()
    {
        GameRun run = new GameRun();
        // The coin is sampled 10 waits apart: its height must change, and its y spin must grow by
        // 23 to 25 degrees.
        run.Play(GameRun.ToLevelSelect + "tap 1\nwait 10");
        object coin = GameRun.Get(run.Find("Coin"), "transform");
        float y = (float)GameRun.Get(GameRun.Get(coin, "localPosition"), "y");
        float spin = (float)GameRun.Get(GameRun.Get(coin, "localEulerAngles"), "y");
        run.Play("wait 10");
        Assert.NotEqual(y, (float)GameRun.Get(GameRun.Get(coin, "localPosition"), "y"));
        Assert.InRange((float)GameRun.Get(GameRun.Get(coin, "localEulerAngles"), "y") - spin, 23f, 25f);
        // The StartPoint renderer is hidden, the loading screen's pixelInset is 1280 wide, and a
        // StartTrigger component exists in the level.
        Assert.False((bool)GameRun.Get(run.Find("StartPoint", "UnityEngine.MeshRenderer"), "enabled"));
        object loading = GameRun.Get(run.Get("Menu_LevelSelect", "self"), "loadingScreen");
        object inset = GameRun.Get(loading, "guiTexture");
        Assert.Equal(1280f, GameRun.Get(GameRun.Get(inset, "pixelInset"), "width"));
        Assert.NotNull(run.Find("StartTrigger", "StartTrigger"));
    }
}
