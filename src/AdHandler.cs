/*
 * Wraps the AdMobAndroid plugin as static state for one banner and one interstitial, and skips
 * requests and displays while Persistent.disableAds is set. init flags the class as initialised
 * and then asks for an interstitial, and that first request triggers setTestDevices, which
 * subscribes the plugin event handlers once. The received events clear the waiting flags, and the
 * dismiss event forces a request for the next interstitial. showLargeAd displays an interstitial
 * only after its received event has cleared waiting_for_interstitial.
 */
using UnityEngine;

public class AdHandler {
    
	public static bool initialised = false;

	public static bool waiting_for_banner = false;
	public static bool waiting_for_interstitial = false;

	private static bool has_set_test_devices = false;

	 public static string ID_BANNER = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX"; 

	public static void init(bool force = false){
		if( !initialised || force){
			// Set before requestInterstitial so the setTestDevices call inside it passes its
			// initialised check and subscribes the handlers.
			initialised = true;
			requestInterstitial(true);
			Debug.Log("requesting ads...");
		}
	}

	public static bool willAdvertShow(){
		if(Persistent.disableAds){
			return false;
		}
		return true;
	}


	static void setTestDevices(){
		if(initialised && !has_set_test_devices){
			has_set_test_devices = true; //stop this function running again
			AdMobAndroid.setTestDevices(new string[0]);
			AdMobAndroidManager.interstitialDismissingScreenEvent  += HandleAdMobAndroidManagerinterstitialDismissingScreenEvent;
			AdMobAndroidManager.interstitialFailedToReceiveAdEvent  += HandleAdMobAndroidManagerinterstitialFailedToReceiveAdEvent;
			AdMobAndroidManager.failedToReceiveAdEvent  += HandleAdMobAndroidManagerfailedToReceiveAdEvent;
			AdMobAndroidManager.receivedAdEvent  += HandleAdMobAndroidManagerreceivedAdEvent;
			AdMobAndroidManager.interstitialReceivedAdEvent += HandleAdMobAndroidManagerinterstitialReceivedAdEvent;
			AdMobAndroidManager.leavingApplicationEvent += HandleAdMobAndroidManagerleavingApplicationEvent;
		}
	}

	static void HandleAdMobAndroidManagerleavingApplicationEvent ()
	{
	}

	static void HandleAdMobAndroidManagerinterstitialReceivedAdEvent ()
	{
		waiting_for_interstitial = false;
	}

	static void HandleAdMobAndroidManagerreceivedAdEvent ()
	{
		waiting_for_banner = false;
	}

	static void HandleAdMobAndroidManagerfailedToReceiveAdEvent (string obj)
	{
	}

	static void HandleAdMobAndroidManagerinterstitialFailedToReceiveAdEvent (string obj)
	{
	}

	static void HandleAdMobAndroidManagerinterstitialDismissingScreenEvent ()
	{
		dismissed();
	}

	public static bool isTablet(){
		float  width = Screen.currentResolution.width;
		float height = Screen.currentResolution.height;
		float dpi = Screen.dpi;
	
		// Diagonal in inches, floored to two decimals: 1080x1920 at 440 dpi gives 5.0066, floored
		// to 5.00, which is not above 5, so it counts as a phone.
		float screenSizeInInches =  Mathf.Floor((Mathf.Sqrt(Mathf.Pow(width/dpi,2)+Mathf.Pow(height/dpi,2)))*100)/100;
		if(screenSizeInInches > 5){	
			return true;
		}
		return false;
	}

	public static void showTopRightAdvert(bool bottom = false, int x_pos = 0){
		setTestDevices();
		if(!willAdvertShow()){
			return;
		}
		
		// Stays TOP_RIGHT when x_pos is outside 0 to 2, even with bottom set: bottom = true and
		// x_pos = 5 still places the banner top right.
		AdMobAdPlacement pos = AdMobAdPlacement.TOP_RIGHT;
		if(bottom){
			switch (x_pos){
			case 0:
				pos = AdMobAdPlacement.BOTTOM_LEFT;
				break;
			case 1:
				pos = AdMobAdPlacement.BOTTOM_CENTER;
				break;
			case 2:
				pos = AdMobAdPlacement.BOTTOM_RIGHT;
				break;
			}
		}else{
			switch (x_pos){
			case 0:
				pos = AdMobAdPlacement.TOP_LEFT;
				break;
			case 1:
				pos = AdMobAdPlacement.TOP_CENTER;
				break;
			case 2:
				pos = AdMobAdPlacement.TOP_RIGHT;
				break;
			}
		}

		// The previous banner is destroyed before the new one is created at the chosen placement.
		AdMobAndroid.destroyBanner();
		// Tablets get the leaderboard size; all other screens get the standard banner size.
		if(isTablet()){
			AdMobAndroid.createBanner( ID_BANNER,AdMobAndroidAd.IABLeaderboard, pos);
		}else{
			AdMobAndroid.createBanner( ID_BANNER ,AdMobAndroidAd.IABBanner, pos);
		}
	}

	public static void requestInterstitial(bool force = false){
		setTestDevices();
		// When an interstitial is already loaded and force is not set, no new request is made.
		// init and dismissed pass force.
		if(AdMobAndroid.isInterstitialReady() && !force){
			waiting_for_interstitial = false;
			return;
		}
		if(willAdvertShow()){
			// Set before the request. Only interstitialReceivedAdEvent clears it, because the
			// failure handler is empty, so showLargeAd stays blocked until a later request
			// succeeds.
			waiting_for_interstitial = true;
			AdMobAndroid.requestInterstitial( "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY");
		}
	}

	public static void showLargeAd(){
		if(!waiting_for_interstitial && willAdvertShow()){
			// The banner is removed before the interstitial is displayed.
			AdMobAndroid.destroyBanner();
			AdMobAndroid.displayInterstitial();
			Persistent.isShowingInterstitial = true;
		}
	}


	public static void dismissed(){
		// Called from the dismissing-screen handler. Force is needed because the shown
		// interstitial was just used.
		requestInterstitial(true);
	}


	public static void hideAdverts(){
		// When ads are disabled, nothing is destroyed.
		if(willAdvertShow()){		
			destroyStuff();
		}
	}

	public static void destroyStuff(bool killContext = false){
		AdMobAndroid.destroyBanner();
	}
	
}
