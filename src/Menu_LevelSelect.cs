/*
 * Runs the level select screen and each level's lifecycle. Clicking a tile, a mesh named by its
 * level number whose renderer is hidden when unlocked, calls LoadLevel. A new level is cleared,
 * stored in levelCache and instantiated in the next LateUpdate. A restart keeps the level object
 * and spawns only a new bike. LoadingComplete starts play once both RegisterBikeDidLoad and
 * RegisterLevelDidLoad have been called. pauseGame and unPauseGame swap the game camera for the
 * second camera.
 */
using UnityEngine;

public class Menu_LevelSelect : MonoBehaviour {
	public GameObject loadingScreen;
	public mobileControlsCS mobControls;
	public iPhoneTextCS phoneText;
	public GUITexture moreGamesButton;
	public GameObject screen_ingame, screen_menu;
	
	public static Menu_LevelSelect self;
	public static bool playing = false;
	public static bool loading = false;
	/// <summary>
	/// Prefab name loaded from Resources for each spawned vehicle.
	/// </summary>
	public static string bikeString = "BluePlaneVehicle";
	/// <summary>
	/// Holds the level waiting for LateUpdate to instantiate it. -1 means nothing is pending.
	/// </summary>
	private static int levelCache = -1;
	public static bool has_selected_one_level = false;
	private static bool needsRefresh = false;
	
	
	public static string currentLevel = "lev_1";
	private int frameCount = 0;
	private bool escWasDown;
	
	
	private void Awake () {
		self = this;
	}
	
	private void Start () {
		menu_initial();		
	}
	
	
	
	
	/// <summary>
	/// Hides the renderer of tiles "1" up to levelMax, and a hidden renderer is what marks a tile
	/// as unlocked. levelMax defaults to 1, so level 1 is always open. Testing mode unlocks all 20.
	/// </summary>
	private void refresh () {
		needsRefresh = false;
		if (PlayerPrefs.GetInt("levelMax") == 0) {
			PlayerPrefs.SetInt("levelMax",1);
		}
		for (int i=1;i<PlayerPrefs.GetInt("levelMax")+1;i++) {
			if (GameObject.Find(i.ToString())) {
				GameObject.Find(i.ToString()).GetComponent<MeshRenderer>().enabled = false;
			}
		}
		if (Persistent.testing) {
			for (int i=1;i<=20;i++) {
				GameObject.Find(i.ToString()).GetComponent<MeshRenderer>().enabled = false;
			}
		}
	}
	
	private void FixedUpdate () {
		if (playing) {
			// levelFrameCount counts physics steps only while a level is being played.
			levelFrameCount++;
		}
		frameCount++;
	}
	
	private void LateUpdate () { //Lateupdate to allow camera to follow events
		// Runs only while this object is active. LoadLevel activates it, and continueLoadingLevel
		// deactivates it again.
		if (levelCache > -1) {
			continueLoadingLevel(levelCache);
		}
	}
	
	/// <summary>
	/// Enabling the second camera also makes Update here return early and lets popup buttons
	/// respond. The bike is paused only when a level is being played.
	/// </summary>
	public static void pauseGame () {
		CameraFollow2D.self.GetComponent<Camera>().enabled = false;
		Persistent.self.secondCamera.enabled = true;
		if (playing) {
			Motorcycle_Controller.pause();
		}
		
	
	}
	public static void unPauseGame () {
		Persistent.self.secondCamera.enabled = false;
		CameraFollow2D.self.GetComponent<Camera>().enabled = true;
		if (playing) {
			Motorcycle_Controller.unpause();	
		}
	}
	
	private void Update () {
		if (Persistent.self.secondCamera.enabled) {
			return ; //Paused
		}
		if (needsRefresh) {
			refresh();
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Input.GetKeyDown(KeyCode.F6) && !Persistent.testing) {
			Persistent.testing = true;
			refresh();
		}
		RaycastHit hit;
		
		// A mouse click on "undo" returns to the intro. Tiles whose renderer is still visible are
		// locked and ignored. Otherwise the tile's name is parsed as the level number. New touches
		// are raycast the same way and show the loading screen first.
		if (Physics.Raycast(ray,out hit) && Input.GetMouseButtonDown(0)) {
			if (hit.collider != null && hit.collider.gameObject.GetComponent<MeshRenderer>() != null) {
				if (hit.collider.gameObject.name == "undo") {
					if (Persistent.self != null) {
						Persistent.self.hitSource.Play ();
					}
					showIntro();
				} else if (hit.collider.gameObject.GetComponent<MeshRenderer>().enabled == false) {
					if (Persistent.self != null) {
						Persistent.self.hitSource.Play ();
					}
					int n = int.Parse(hit.collider.gameObject.name);
					
					Persistent.self.setCurScreen("Level "+n);
					
					LoadLevel(n);
				}
			}
			foreach (Touch th in Input.touches) {
				if (th.phase == TouchPhase.Began) {
					
					
					Ray ray2 = Camera.main.ScreenPointToRay(th.position);
					RaycastHit hit2;
		
					if (Physics.Raycast(ray2,out hit2) && hit2.collider.gameObject.GetComponent<MeshRenderer>() != null && hit2.collider.gameObject.GetComponent<MeshRenderer>().enabled == false) {
						if (loadingScreen != null) {
							loadingScreen.SetActive(true);
						}
						int n = int.Parse(hit2.collider.gameObject.name);
						LoadLevel(n);
					}
				
				}
			}
			
		}
		// Escape is checked only on the menu, not while loading or playing.
		if (!loading && !playing) {
			Persistent.checkEscapeKeyForExitScreen();

		}
	}
	private void menu_initial () {
		refresh();
	}
	public static void showIntro () {
		ClearLevel();
		Persistent.self.setCurScreen("Intro");

		// Resets LoopScript's id, which LoadLevel also resets.
		LoopScript.currentId = 0;
		self.gameObject.SetActive(false);
		
		GoogleAnalytics.recordEvent("Level Select");
		
	
		if (MenuButton.currentAdvertButton != null) {
			MenuButton.currentAdvertButton.reLockButton();
		}
		Menu_Intro.self.gameObject.SetActive(true);
	}
	private static GameObject bikeInstance;
	private static GameObject levelInstance;
	public static int currentLevelID = 0;
	
	public static int levelFrameCount = 0;
	
	
	/// <summary>
	/// With reloadingSameLevel set, the level object and currentLevelID are kept and only the bike
	/// is destroyed. Otherwise both go and the ID resets to 0. Clearing the load flags makes
	/// LoadingComplete wait for fresh registrations.
	/// </summary>
	public static void ClearLevel (bool reloadingSameLevel = false) {
		ControlHandler.throttleDown = false;
		BatteryIndicator.hideAll();
		Persistent.crash_reason = Persistent.CRASH_REASON_EMPTY;
		Persistent.self.pointerThing.SetActive(false);
		if (bikeInstance != null) {
			Destroy(bikeInstance);
			bike_has_loaded = false;
		}
		if (!reloadingSameLevel && levelInstance != null) {
			Destroy(levelInstance);
			level_has_loaded = false;
		}
		if (!reloadingSameLevel) {
			currentLevelID = 0;
		}
		Menu_Ingame.clearMe();
		ControlHandler.hideControls();
		iPhoneTextCS.clearMe();
		playing = false;
		levelFrameCount = 0;
		Wrapper.cleanup();
		self.screen_ingame.gameObject.SetActive(false);
		self.screen_menu.gameObject.SetActive(true);
	}
	public static void nextLevel () {
		if (!Persistent.disableAds) {
			AdHandler.showLargeAd();
		}
		LoadLevel(currentLevelID+1);
	}
	public static void restartLevel () {
		LoadLevel(currentLevelID);
	}
	
	
	/// <summary>
	/// Example: replaying level 5 calls ClearLevel(true), which keeps the level object and its
	/// loaded flag. So only the new bike's registration is needed to finish loading. Level 6
	/// instead clears everything, shows the loading screen and waits for LateUpdate.
	/// </summary>
	public static void LoadLevel (int inLevel) {



		
		loading = true;

		self.gameObject.SetActive(true);
		has_selected_one_level = true;
		
		levelCache = inLevel;

		LoopScript.currentId = 0;
		if (inLevel != currentLevelID) {
			ClearLevel(false);
			self.loadingScreen.SetActive(true);
		} else {
			ClearLevel(true);
			continueLoadingLevel(levelCache); //On restart, continue immediately since the level instance is kept.
		}
	}
	private static void continueLoadingLevel (int inLevel) {
		// Cleared first so that LateUpdate does not load the same level again.
		levelCache = -1;
		
		string levelName = "lev_"+inLevel.ToString();
		// The level prefab is instantiated only when the ID changes. A restart reuses the existing
		// instance.
		if (currentLevelID != inLevel) {
			levelInstance = Instantiate(Resources.Load(levelName,typeof(GameObject))) as GameObject;
		}
		bikeInstance = Instantiate(Resources.Load(bikeString,typeof(GameObject))) as GameObject;
		currentLevel = levelName;
		currentLevelID = inLevel;
		self.gameObject.SetActive(false);
	}
	public static bool shownIntroAdvert = false;
	
	private static bool adDidLoad = false;
	
	
	/// <summary>
	/// Requests the corner advert, clears any level, positions the camera and marks the tiles for
	/// refresh on the next Update.
	/// </summary>
	public static void show (bool goStraightToIntro = false) {
		if (Persistent.self != null && !Persistent.disableAds) {
			AdHandler.hideAdverts();
			AdHandler.showTopRightAdvert(true,1);
		}
		ClearLevel();
		CameraFollow2D.setCamPos();
		needsRefresh = true;
		if (self != null) {
			self.gameObject.SetActive(true);
		}
	}
	private static bool bike_has_loaded = false;
	/// <summary>
	/// The two registrations can arrive in either order, and whichever comes second triggers
	/// LoadingComplete.
	/// </summary>
	public static void RegisterBikeDidLoad () {
		bike_has_loaded = true;
		if (bike_has_loaded && level_has_loaded) {
			LoadingComplete();
		}
	}
	
	private static bool level_has_loaded = false;
	public static void RegisterLevelDidLoad () {
		level_has_loaded = true;
		if (bike_has_loaded && level_has_loaded) {
			LoadingComplete();
		}
	}
	
	private static void LoadingComplete () {
		BatteryIndicator.setValue(4);
		self.loadingScreen.SetActive(false);
		self.phoneText.gameObject.SetActive(true);
		iPhoneTextCS.setText();
		if (!Persistent.disableAds) {
			AdHandler.hideAdverts();
		}
		Persistent.toastTimer = 1;
		// numPlays is a lifetime counter kept in PlayerPrefs.
		int numPlays = PlayerPrefs.GetInt("numPlays",0);
		
		numPlays++;
		PlayerPrefs.SetInt("numPlays",numPlays);
		
		GoogleAnalytics.recordEvent("Num Plays: "+numPlays);
				
				
		playing = true;
		loading = false;

		
		Wrapper.spawnFrom(0f);
		
		self.screen_ingame.gameObject.SetActive(true);
		self.screen_menu.gameObject.SetActive(false);
		Persistent.self.pointerThing.SetActive(true);
		ControlHandler.showControls();
		
		// Only levels 1 and 11 trigger a toast when loading completes.
		if (currentLevelID == 1) {
			self.popToast();
		}
		if (currentLevelID == 11) {
			self.popToast();
		}
		
	}
	
	
	public void popToast () {
		if (currentLevelID == 1) {
			Persistent.Toast("Fly through the green hoops!",140);
		
		}
		if (currentLevelID == 3) {
			Persistent.Toast("Brake and land at the finish!",250);
		
		}
		if (currentLevelID == 11) {
			Persistent.Toast("Use your boost to help you \n complete the loop!",140);
		
		}
	}
	
	
	public static void LevelComplete () {
		BatteryIndicator.hideAll();
		BodyTrigger.finish = true;
		Motorcycle_Controller.isControllable = false;
		
		// Unlocks the next level by raising levelMax to currentLevelID + 1. Example: with levelMax
		// at 4, beating level 4 makes it 5, while replaying level 2 leaves it at 4. It is not
		// raised past 20.
		if (PlayerPrefs.GetInt("levelMax") <= currentLevelID && PlayerPrefs.GetInt("levelMax") != 20) {
			PlayerPrefs.SetInt("levelMax",currentLevelID+1);
		}
		ControlHandler.hideBottomControls();
		Menu_Ingame.showLevelPassed();
		GoogleAnalytics.recordEvent("Level Passed: "+currentLevelID);
		iPhoneTextCS.self.gameObject.SetActive(false);

		showLeftAdmob();
		
		Persistent.self.pointerThing.SetActive(false);
	}
	
	public static void LevelCrash () {
		BatteryIndicator.hideAll();
		Menu_Ingame.showRestartScreenBasic();
		GoogleAnalytics.recordEvent("Level Failed: "+currentLevelID);
		
		iPhoneTextCS.self.gameObject.SetActive(false);

		showLeftAdmob();
		
		Persistent.self.pointerThing.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Hides the adverts, then requests the corner advert with option 1. This is the same call
	/// show() makes.
	/// </summary>
	public static void showMiddleAdmob () {
		if (Persistent.self != null && !Persistent.disableAds) {
			AdHandler.hideAdverts();
			AdHandler.showTopRightAdvert(true,1);
		}
	}
	
	
	/// <summary>
	/// Same as showMiddleAdmob but passes 0 as the second argument. Level completion and crashes
	/// call it.
	/// </summary>
	public static void showLeftAdmob () {
		if (Persistent.self != null && !Persistent.disableAds) {
			AdHandler.hideAdverts();
			AdHandler.showTopRightAdvert(true,0);
		}
	}
	


}
