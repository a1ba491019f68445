/*
 * Runs one on-screen GUITexture button, whose public flags pick what a click does. Update counts
 * down a lock timer each frame and handles keyboard shortcuts once it is unlocked. It then polls
 * clicked(), which needs a press and a release over the texture: touches on iPhone and Android,
 * the mouse elsewhere. When the second camera is on, only popup buttons respond. A click re-locks
 * the button, plays a sound and hands off to level loading, menus, URLs or the control-switch
 * popups. Those popups are tracked in static flags that every instance shares.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
	/// <summary>
	/// Lock length in Update frames. A button set to 30 rejects clicks for 30 updates and accepts
	/// one on the 31st, when the countdown reaches -1.
	/// </summary>
	private const int clickTimerDefault = 30;
	public bool buttonActive;
	public bool restartButton;
	public bool menuButton;
	public bool nextButton;
	public bool yesEnjoyButton;
	public bool yesRateButton;
	
	public bool noRateButton;
	
	public bool fastButton;
	public bool analogueButton;
	public bool digitalButton;	
	public bool restartIngame;
	public bool exitIngame;
	public bool submitButton;
	public bool highScoresButton;
	public bool adButton;
	public bool moreGamesButton;
	
	public bool preExit_AdButton;
	public bool preExit_ContinueButton;
	public bool preExit_ExitButton;

	public bool rateMeButton;
	
	public bool switchControls;
	public bool setControlDigital, setControlAnalog, setControlTilt;
	public bool yesVerifyControlSwitch, noVerifyControlSwitch;
	public bool closeControlSwitch;
	
	/// <summary>
	/// Opened by ad buttons when they are clicked.
	/// </summary>
	public static string adURL = string.Empty;
	
	/// <summary>
	/// Set when a press starts over the button. A click counts only if the release comes while this
	/// is still set.
	/// </summary>
	private bool wasDownInside;
	/// <summary>
	/// Touch count seen on the previous clicked() call. A drop in the count while wasDownInside is
	/// set is treated as the release.
	/// </summary>
	private int lastNumTouches;
	
	public Vector3 startSize;
	/// <summary>
	/// Starting at the default means every new button ignores input for its first 30 frames.
	/// </summary>
	private int clickTimer = clickTimerDefault;


	/// <summary>
	/// Stays false until a frame where nothing is over the button, and clicked() returns false
	/// until then. Update sets it true after each click, so this arming happens only once per
	/// instance.
	/// </summary>
	private bool had_period_where_no_fingers_down = false; //On iphone we've seen the clicked() function going mad, thinking the buttons are being pressed when they aren't. 
	
	private void Start () {		
	}
	/// <summary>
	/// Ad buttons stay locked for 120 frames and all others for 30. Menu_LevelSelect.showIntro also
	/// calls this through currentAdvertButton.
	/// </summary>
	public void reLockButton () {
		if (adButton) {
			clickTimer = 120;
		} else {
			clickTimer = clickTimerDefault;
		}
	}
	/// <summary>
	/// The ad button that ran Awake most recently. showIntro re-locks it so a tap carried over from
	/// the level select can't open the link.
	/// </summary>
	public static MenuButton currentAdvertButton;
	
	private void Awake () {
		if (adButton) {
			currentAdvertButton = this;
		}
		// Kept so the pressed-state enlargement in clicked() can be undone exactly.
		startSize = transform.localScale;
	}
	
	
	
	
	/// <summary>
	/// Returns true if any touch (on mobile) or the mouse pointer (elsewhere) is over the texture.
	/// On desktop this tests hover only, not whether a mouse button is held.
	/// </summary>
	private bool anyFingersDown () {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			foreach (Touch t in Input.touches) {
				if (GetComponent<GUITexture>().HitTest(t.position)) {
					return true;
				}
			}
		} else {
			return GetComponent<GUITexture>().HitTest(Input.mousePosition);
		}
		return false;
	}
	
	
	private bool escWasDown;


	private int frameCount = 0;
	private int numResets;


	bool clicked () {
		
		
		
		// Buttons in the second-camera popups respond only while that camera is enabled. All other
		// buttons respond only while it is disabled, which is how a pause overlay blocks the
		// buttons beneath it.
		bool secondCamPopupIsVisible = (preExit_AdButton || preExit_ExitButton || preExit_ContinueButton || rateMeButton);
		
		if (Persistent.self.secondCamera.enabled && !secondCamPopupIsVisible) {
			return false;
		}
		if (!Persistent.self.secondCamera.enabled && secondCamPopupIsVisible) {
			return false;		
		}
		
		
		
		// The first frame with nothing over the button arms it, but that frame still reports no
		// click.
		if (!had_period_where_no_fingers_down) {
			had_period_where_no_fingers_down = !anyFingersDown();
			return false;
		}




		// While locked, any press in progress is dropped, so a press that started during the lock
		// can't finish as a click.
		if (clickTimer > -1) {
			wasDownInside = false;
			return false;
		}
				
	
		// On touch devices a release is inferred from the touch count. Example: last frame had 2
		// touches with one over the button, this frame has 1, so a click is reported.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			bool not_down_inside = true;
			int numTs = Input.touches.Length;
			foreach (Touch t in Input.touches) {
				if (GetComponent<GUITexture>().HitTest(t.position)) {
					not_down_inside = false;
				}
			}
			if (!not_down_inside) {
				wasDownInside = true;
			}
			if (wasDownInside && lastNumTouches > numTs) {
				wasDownInside = false;
				lastNumTouches = numTs;
				return true;
			}
			// If no touch is over the button, the pending press is cancelled.
			if (not_down_inside) {
				wasDownInside = false;
			}
			lastNumTouches = numTs;			
		} else {
			// On desktop, both the mouse-down and the mouse-up must happen with the pointer over
			// the texture. Moving off it cancels the press.
			if (GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
				if (Input.GetMouseButtonDown(0)) {
					wasDownInside = true;
				}
				if (Input.GetMouseButtonUp(0)) {
					if (wasDownInside) {
						wasDownInside = false;
						return true;
					}
					wasDownInside = false;
				}
			} else {
				wasDownInside = false;
			}
		}
		// While held, non-ad buttons grow by 0.01 on each axis, and they return to startSize once
		// released.
		if (!adButton && !preExit_AdButton) {
			if (wasDownInside) {
				transform.localScale = startSize + new Vector3(0.01f,0.01f,0.01f);
			} else if (!adButton) {
				transform.localScale = startSize;
			}
		}
		return false;
	}
		
	private void Update () {
		// The countdown stops at -1, which is the unlocked state checked below and in clicked().
		if (clickTimer > -1) {
			clickTimer--;
		}
		// Keyboard shortcuts work only when unlocked. Return or Space drive next and restart, R
		// restarts in game, and Escape drives the pre-exit continue button.
		if (clickTimer == -1) {
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
				if (nextButton) {
					reLockButton();
					doNextLevel();
				}
				if (restartButton) {
					reLockButton();
					Menu_LevelSelect.restartLevel();
				}
			}
			if (Input.GetKeyDown(KeyCode.R)) {
				reLockButton();
				if (restartIngame) {
					Menu_LevelSelect.restartLevel();
				}
			}
			// Acts on release only after this button has seen the press. The up test comes before
			// the down test, so a press and release in the same frame do not trigger it.
			if (Input.GetKeyUp(KeyCode.Escape) && escWasDown) {
				escWasDown = false;
				if (preExit_ContinueButton) {
					reLockButton();
					Menu_Ingame.hideBackScreen();
				}
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				
				escWasDown = true;
			}
		}

		if (clicked()) {
			// Keeps the next click from waiting for another frame with no finger down.
			had_period_where_no_fingers_down = true;
			reLockButton();


			// Only these flags play the tap sound. The control-switch flags below stay silent.
			if (adButton || submitButton || highScoresButton || restartButton || restartIngame || menuButton || exitIngame || nextButton || noRateButton || yesEnjoyButton || yesRateButton || moreGamesButton || preExit_AdButton || preExit_ContinueButton || preExit_ExitButton || rateMeButton || analogueButton || digitalButton) {
				if (Persistent.self != null) {
					Persistent.self.hitSource.Play ();
				}
			}
			if (adButton) {
				Application.OpenURL(adURL);
			}
			if (restartButton || restartIngame) {
				Menu_LevelSelect.restartLevel();
				GoogleAnalytics.recordEvent("Level Restarted: "+Menu_LevelSelect.currentLevelID);
				// numResets belongs to this instance. A large ad is shown on its 5th, 10th, 15th
				// and later multiples of 5.
				numResets++;
				if (numResets >= 5 && numResets %5 == 0) {
					AdHandler.showLargeAd();
				}
			}
			if (menuButton || exitIngame) {
				GoogleAnalytics.recordEvent("Level Exited: "+Menu_LevelSelect.currentLevelID);
				Persistent.ForceRemoveToast();
				Persistent.self.setCurScreen("levelselect");
				Menu_LevelSelect.show();
			}
			if (nextButton) {
				doNextLevel();
			}
			if (noRateButton) {

				doNextLevel();
			}
			if (yesEnjoyButton) {
				Menu_Ingame.showRateScreen();
			}
			if (yesRateButton) {
				Application.OpenURL(Persistent.rateURL);
				Menu_LevelSelect.show();
			}
			if (moreGamesButton) {
				Application.OpenURL(Persistent.moreGamesURL);
			}
			if (preExit_ContinueButton) {
				Menu_Ingame.hideBackScreen();
			}
			if (preExit_ExitButton) {
				GoogleAnalytics.recordEvent("ExitMenu: game quit "+Menu_LevelSelect.currentLevelID);
				Application.Quit();
			}
			if (rateMeButton) {
				Application.OpenURL(Persistent.rateURL);
			}
			// Choosing a control scheme only works while both the Persistent and intro singletons
			// exist.
			if (Persistent.self != null && Menu_Intro.self != null) {
				if (digitalButton) {
					Persistent.analogue = false;
					Menu_Intro.goToLevelSelect();
					NativeTools.doToast("Don't forget to rate the game if you enjoy it!");
				}
				if (analogueButton) {
					Persistent.analogue = true;
					Menu_Intro.goToLevelSelect();
					NativeTools.doToast("Don't forget to rate the game if you enjoy it!");
				}
			}
			// Opens or closes the switch-controls popup and pauses or unpauses time. If the verify
			// popup is already up, it is toggled shut, and the 1 passed here is then ignored.
			if (switchControls) {
				toggleSwitchControlsPopup(true);	//Called from "Continue" menu button - has to do a pause.			
				if (switchControlsVerifyPopped) {
					toggleVerifyControlChoice(1,false);
				}
			}
			// Maps the flag to option 1 for digital, 2 for analogue or 3 for tilt. The first popup
			// is toggled without changing timeScale, and then the verify popup opens holding that
			// option.
			if (setControlAnalog || setControlDigital || setControlTilt) {
				toggleSwitchControlsPopup(false); //Called from scrollwheel menu button/key
				toggleVerifyControlChoice(setControlDigital ? 1 : setControlAnalog ? 2 : setControlTilt ? 3 : 1, false);				
			}
			
			// Closes the verify popup and restores timeScale to 1 before applying the pending
			// option, which restarts the level.
			if (yesVerifyControlSwitch) {
				toggleVerifyControlChoice(0,true);	//Called from "Are You Sure?" pop up yes, currently it's "Cancel", with an ok button displayed too. 	
				setNewControlChoice();
			}
			
			if (noVerifyControlSwitch) {
				toggleVerifyControlChoice(0,true);	//Called from "Are You Sure?" pop up no, currently it's "Cancel", with an ok button displayed too. 	
			}
			
			if (closeControlSwitch) {
				toggleSwitchControlsPopup(true);	//called from Cancel button on the switch control menu.	
			}
			
			
			
		}
	}
	
	
	/// <summary>
	/// Static, so every button sees the same popup state no matter which one opened it.
	/// </summary>
	public static bool switchControlsPopped = false;
	public static bool switchControlsVerifyPopped = false;
	

	/// <summary>
	/// Flips visibility of the control-change screen. Time stops or restarts only when togglePause
	/// is true.
	/// </summary>
	private void toggleSwitchControlsPopup(bool togglePause){
		if (!switchControlsPopped){
			if (togglePause){ Time.timeScale=0.0f; }
			Menu_Ingame.self.ControlChangeScreen.SetActive(true);
			
			
			
		} else {
			if (togglePause){ Time.timeScale=1.0f; }
			Menu_Ingame.self.ControlChangeScreen.SetActive(false);
			
		}
		switchControlsPopped = !switchControlsPopped;
	}
	
	
	/// <summary>
	/// Opening stores optionID in Persistent.pendingControlSwitch for setNewControlChoice. Closing
	/// ignores optionID.
	/// </summary>
	private void toggleVerifyControlChoice(int optionID = 1, bool togglePause = false){
		if (!switchControlsVerifyPopped){
			 
			Persistent.pendingControlSwitch = optionID;
			Menu_Ingame.self.ControlChangeVerifyScreen.SetActive(true);
		} else {
			if (togglePause){ Time.timeScale = 1.0f; }
			
			Menu_Ingame.self.ControlChangeVerifyScreen.SetActive(false);
		}
		switchControlsVerifyPopped = !switchControlsVerifyPopped;
	
	
	}
	
	/// <summary>
	/// Clears both control flags, then sets the one for the pending option. Any other value leaves
	/// digital, with both flags false. Hoops are told to reset their scale, and the level restarts
	/// under the new scheme.
	/// </summary>
	private void setNewControlChoice(){
		
		Persistent.analogue = false;
		Persistent.accelerometer = false;
		
		switch(Persistent.pendingControlSwitch){
			case 1:
				Debug.Log("Set digital");
				Persistent.analogue = false;
				break;
			case 2:
				Debug.Log("Set analogue");
				Persistent.analogue = true;
				break;
			case 3:
				Debug.Log("Set tilt");
				Persistent.accelerometer = true;
				break;
		}
		
		//Reset hoop scale. 
		GameObject[] hoops = GameObject.FindGameObjectsWithTag("HoopTrigger");
		foreach (GameObject hoop in hoops) {
        	hoop.SendMessage("resetScale");
		}
		

		Menu_LevelSelect.restartLevel();
		
		
	}
	
	
	
	
	/// <summary>
	/// From level 12 on, the rate screen is shown once ever, guarded by a PlayerPrefs key and a
	/// static flag. That call replaces advancing to the next level. After level 20 the level select
	/// is shown instead of a next level.
	/// </summary>
	private void doNextLevel () {
		if (Menu_LevelSelect.currentLevelID >= 12 && PlayerPrefs.GetInt("shownRateScreen") != 1 && !Persistent.shownRateScreen) {

			PlayerPrefs.SetInt("shownRateScreen",1);
			Persistent.shownRateScreen = true;
			
			Menu_Ingame.showRateScreen();
			
		} else if (Menu_LevelSelect.currentLevelID != 20) {
			Menu_LevelSelect.nextLevel();
		} else {
			Menu_LevelSelect.show();
		}
	}
	
	
	/// <summary>
	/// The hover flag follows Unity's mouse enter and exit events.
	/// </summary>
	private void OnMouseEnter () {
		buttonActive = true;
	}
	private void OnMouseExit () {
		buttonActive = false;
	}
	
	
}
