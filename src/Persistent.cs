/*
 * Holds app-wide state, mostly as static fields, plus one instance (self) that survives scene
 * loads. Awake keeps the first instance, starts the pools and ads and builds the hit sound source,
 * and Start shows the intro menu. It also opens the back screen on Escape, counts down on-screen
 * toasts per physics step, reacts to function-key commands and switches the control scheme.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{

	public static string curScreen;
	/// <summary>
	/// Its material is set by the motorcycle controller on each ground/air transition.
	/// </summary>
	public GameObject pointerThing;

	public AudioClip hitSound;
	public AudioSource hitSource;
	
	public static string packageName = "com.i6.AirplaneRCSimulator3d2";
	public static string moreGamesURL = "https://play.google.com/store/apps/developer?id=i6+Games";
	public static string rateURL = "market://details?id=" + packageName;

    public static bool testing = false;

    public static bool disableAds = false;
    public static bool disableIAS = false;

    public static bool lockCamera = false;

    public static bool isShowingInterstitial = false;
    public static bool isBackScreenOpen = false;
    public static bool shownRateScreen = false;
    public static bool shownInitialInterstitial = false;

    public GameObject introMenu;


    private static bool m_created = false;

    /// <summary>
    /// -1 means no toast is counting. Otherwise it drops by one per physics step and the toast
    /// hides when it reaches -1, so the default 140 hides after 141 steps.
    /// </summary>
    public static int toastTimer = -1;

	
    /// <summary>
    /// Set to one of the reason codes below just before a crash is triggered.
    /// </summary>
    public static int crash_reason = 0;
    public static int CRASH_REASON_EMPTY = 0;
    public static int CRASH_REASON_CRASH = 1;
    public static int CRASH_REASON_ROUGH_LANDING = 2;
    public static int CRASH_REASON_TIMEOUT = 3;
	
	public GameObject yogaPants;
	
	public static bool analogue = false;
	public static bool accelerometer = false;
	
	// Bike control settings
	public static int pendingControlSwitch = 1;

	public static Persistent self;

	public GameObject RTLight;
	public GameObject bgVehicles;

	static bool escWasDown = false;

	/// <summary>
	/// After the back screen opens, this is set to 10 and counts down so the next ten calls ignore
	/// Escape.
	/// </summary>
	static int ignoreEscapeCount = -1;

	/// <summary>
	/// Acts only while the second camera exists and is disabled. The back screen opens on key-up
	/// only if key-down was seen by an earlier checked call, so a press that began during the
	/// ignore window does nothing.
	/// </summary>
	public static void checkEscapeKeyForExitScreen() {
		if (ignoreEscapeCount > -1) {
			ignoreEscapeCount--;
		}
		
		if (ignoreEscapeCount == -1 && self != null && self.secondCamera != null && self.secondCamera.enabled == false) {
			
			if (Input.GetKeyUp(KeyCode.Escape)) {
				if (escWasDown) {
					ignoreEscapeCount = 10;
					escWasDown = false;
					Menu_Ingame.showBackScreen(0);
				}
				
				escWasDown = false;
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				escWasDown = true;
			}
		}
	}

    /// <summary>
    /// Only the first instance is kept and survives scene loads; later copies are destroyed, so
    /// PoolManager.init and AdHandler.init run once.
    /// </summary>
    private void Awake()
    {
        if (!m_created)
        {
            m_created = true;

            self = this;

            DontDestroyOnLoad(gameObject);

			PoolManager.init();
			AdHandler.init();
			
        	// Created at runtime rather than set in the scene; it does not play on its own and
        	// fades linearly with distance.
        	hitSource = gameObject.AddComponent<AudioSource>();

			hitSource.playOnAwake = false;
			hitSource.rolloffMode = AudioRolloffMode.Linear; 
			hitSource.clip = hitSound;

        }
        else
        {
            Destroy(gameObject);
        }
    }

	// Use this for initialization
	void Start () {
		introMenu.SetActive(true);
		setCurScreen("intro");
		
		// Keeps the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void setCurScreen(string screen) {
		curScreen = screen;

	}

	public bool checkCurScreen(string screen) {
		if (curScreen == screen) return true;
		return false;
	}

    /// <summary>
    /// The static paused flag follows application focus.
    /// </summary>
    void OnApplicationFocus(bool focusStatus) {
        if (focusStatus)
        {
            paused = false;
        }
        else {
            paused = true;
        }
    }

	/// <summary>
	/// Shows the same text on both labels and starts the countdown that FixedUpdate uses to hide
	/// them.
	/// </summary>
	public static void Toast(string inString, int time = 140)
	{
		if (self != null) {
            self.toast1.text = inString;
            self.toast2.text = inString;
			toastTimer = time;
            self.toast1.gameObject.SetActive(true);
            self.toast2.gameObject.SetActive(true);
		}
	}
	

    public GUIText toast1;
    public GUIText toast2;

	
    public static void ForceRemoveToast()
    {
		if (self != null) {
            self.toast1.text = string.Empty;
            self.toast2.text = string.Empty;
			// A timer of 0 is counted down to -1 on the next physics step, which hides the labels
			// again.
			toastTimer = 0;
            self.toast1.gameObject.SetActive(false);
            self.toast2.gameObject.SetActive(false);
		}
	}
    
    void FixedUpdate()
    {
		if (toastTimer > -1) {
			toastTimer--;
			
			    if (toastTimer == -1) {
				
				self.toast1.gameObject.SetActive(false);
				self.toast2.gameObject.SetActive(false);
			}
		}
    }

	bool checkDisableAds = true;
	
	/// <summary>
	/// Function keys: F7 hides the UI, F8 toggles the camera lock, F9 erases all PlayerPrefs and F6
	/// sets testing.
	/// </summary>
	void Update() {
		
		if (checkDisableAds) {	
			checkAdDisablePackage();
		}
		
		
		if (Input.GetKeyDown(KeyCode.F7)) {
			disableUI();
		}
		if (Input.GetKeyDown(KeyCode.F8)) {
			
			lockCamera = !lockCamera;
		}
		
		if (Input.GetKeyDown(KeyCode.F9)) {
			
			PlayerPrefs.DeleteAll();
		}
		
		if (Input.GetKeyDown(KeyCode.F6)) {
			
			testing = true;
		}
	}


    /// <summary>
    /// Clearing the flag makes Update call this only once.
    /// </summary>
    public void checkAdDisablePackage()
    {
        checkDisableAds = false;
    }
	

	/// <summary>
	/// Both flags are cleared before one is set, so any other name leaves both false.
	/// </summary>
	public void setControl(string control) {
		
		NativeTools.doToast("Switched to " + control + " controls!");
		
		analogue = accelerometer = false;
		
		switch (control) {
			case "accelerometer":
				accelerometer = true;
				break;
			case "analogue":
				analogue = true;
				break;
			default:
				break;
			
		}
	}
	
    public static bool billingSupport = false;

    public Camera secondCamera;

    public static bool paused = false;
	
	/// <summary>
	/// Hides the pointer, battery and instruction objects, clears the control and in-game menus,
	/// and hides adverts.
	/// </summary>
	public void disableUI() {
		
		self.pointerThing.gameObject.SetActive(false);
		BatteryIndicator.self.gameObject.SetActive(false);
		GameObject.Find("menu_instruction").SetActive(false);
		
		
		if (self != null) {
			if (ControlHandler.self != null) {
				ControlHandler.clearMe();
			}
		}
		
		Menu_Ingame.clearMe();
		
		AdHandler.hideAdverts();
		
		
	}
}
