/*
 * Holds references to the in-game overlay screens and their texts, and keeps one instance alive
 * across scene loads. Its static methods are called by MenuButton and Menu_LevelSelect to show or
 * hide those overlays. showRestartScreen turns the floored bike position into a score and keeps
 * the best score and medal in PlayerPrefs.
 */
using UnityEngine;

public class Menu_Ingame : MonoBehaviour {
	public static Menu_Ingame self;
	public GameObject WinScreen;
	public GameObject WinScreenLastLevel;
	public GameObject RestartScreen;
	public GameObject MenuBackground;
	public GameObject enjoyScreen;
	public GameObject rateScreen;
	public GameObject clickGuard;
	public GameObject RestartScreenBasic;

	public GameObject ControlChangeScreen;
	public GameObject ControlChangeVerifyScreen;
	
	public GUIText medalText1, medalText2;
	public GUIText bestScore1, bestScore2;
	public GUIText myScore1, myScore2;
	
	public GUIText restartText1, restartText2;
	
	public GameObject backScreen;
	private static bool created = false;
	
	/// <summary>
	/// Indexed by medalID in showRestartScreen, which assigns only 0 to 4.
	/// </summary>
	public static string[] medalNames = new string[]{"Bronze", "Silver", "Gold", "Platinum", "Awesome", "Cheater"};


	/// <summary>
	/// Pausing switches to the second camera, which is what lets MenuButton's popup buttons take
	/// clicks.
	/// </summary>
	public static void showBackScreen (int nextScreen = 0) {
		GoogleAnalytics.recordEvent("Exit Screen: "+Menu_LevelSelect.currentLevelID);
		Menu_LevelSelect.pauseGame();
		Persistent.isBackScreenOpen = true;
		AdHandler.hideAdverts();
	}
	/// <summary>
	/// Reverses showBackScreen by restoring the game camera, resuming the bike and clearing the
	/// open flag.
	/// </summary>
	public static void hideBackScreen () {
		Menu_LevelSelect.unPauseGame();
		Persistent.isBackScreenOpen = false;
		GoogleAnalytics.recordEvent("ExitMenu: Level Continued: "+Menu_LevelSelect.currentLevelID);
	}
	/// <summary>
	/// Hides every overlay, and does nothing if no instance has registered yet.
	/// </summary>
	public static void clearMe () {
		if (self != null) {
			self.WinScreen.SetActive(false);
			self.WinScreenLastLevel.SetActive(false);
			self.RestartScreen.SetActive(false);
			self.MenuBackground.SetActive(false);
			self.enjoyScreen.SetActive(false);
			self.rateScreen.SetActive(false);
			self.clickGuard.SetActive(false);
			self.RestartScreenBasic.SetActive(false);
			self.ControlChangeScreen.SetActive(false);
			self.ControlChangeVerifyScreen.SetActive(false);
		}
	}
	private void Awake () {
		// The first instance is kept and becomes self, and any later copy from a reloaded scene
		// destroys itself. clickGuard is stretched over the whole screen at the size it had then.
		if (!created) {
			DontDestroyOnLoad(gameObject);
			created = true;
			self = this;
			if (clickGuard != null) {
				clickGuard.GetComponent<GUITexture>().pixelInset = new Rect(0f,0f,Screen.width,Screen.height);
			}
		} else {
			Destroy(gameObject);
		}
	}
	public static void showEnjoyScreen () {
		Persistent.self.disableUI();
		self.enjoyScreen.SetActive(true);
		// The guard is shown alongside the popup, covering the screen behind it.
		self.clickGuard.SetActive(true);
	}
	public static void showRateScreen () {
		clearMe();
		iPhoneTextCS.clearMe();
		ControlHandler.hideControls();
		AdHandler.hideAdverts();
		self.rateScreen.SetActive(true);
		self.clickGuard.SetActive(true);
	}
	
	
	public static void showLevelPassed () {
		Persistent.self.setCurScreen("levelwin");
		ControlHandler.hideBottomControls();
		ControlHandler.hideRestartControl();
		// Level 20 has its own win screen.
		if (Menu_LevelSelect.currentLevelID != 20) {
			self.WinScreen.SetActive(true);
		} else {
			self.WinScreenLastLevel.SetActive(true);
		}
	}
	public static void showRestartScreenBasic () {
		Persistent.self.setCurScreen("levelfail");
		// Falls back to "Crashed!" for any crash reason other than the two checked below.
		string reason = "Crashed!";
		if (Persistent.crash_reason == Persistent.CRASH_REASON_ROUGH_LANDING) {
			reason = "Crash Landing!";
		}
		if (Persistent.crash_reason == Persistent.CRASH_REASON_TIMEOUT) {
			reason = "Batteries Empty!";
		}
		self.restartText1.text = reason;
		self.restartText2.text = reason;
		ControlHandler.hideBottomControls();
		ControlHandler.hideRestartControl();
		self.RestartScreenBasic.SetActive(true);
	}
	public static void showRestartScreen () {
		self.RestartScreen.SetActive(true);
		// Example: a best of 150 after this run sets medal 3, Platinum. The thresholds are strict,
		// so exactly 20 stays Bronze. The medal is recomputed only when the best score improves.
		float score = Mathf.Floor(Motorcycle_Controller.bikePos);
		float bestScore = PlayerPrefs.GetFloat("best",0f);
		int medalID = PlayerPrefs.GetInt("medal",0);
		if (score > bestScore) {
			bestScore = score;
			PlayerPrefs.SetFloat("best",bestScore);
			if (bestScore > 20) {
				medalID = 1;
			}
			if (bestScore > 40) {
				medalID = 2;
			}
			if (bestScore > 100) {
				medalID = 3;
			}
			if (bestScore > 200) {
				medalID = 4;
			}
			PlayerPrefs.SetInt("medal",medalID);
		}
		string medalMessage = "Medal: "+medalNames[medalID];
		self.medalText1.text = medalMessage;
		self.medalText2.text = medalMessage;
		string bestScoreTxt = bestScore+"m";
		self.bestScore1.text = bestScoreTxt;
		self.bestScore2.text = bestScoreTxt;
		string currentScore = score+"m";
		self.myScore1.text = currentScore;
		self.myScore2.text = currentScore;
		
		
		
	}
	
}
