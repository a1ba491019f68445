/*
 * Drives the intro screen. Each frame it requests the corner advert once per visit and checks for
 * the escape key. It hands over to level select through goToLevelSelect, which MenuButton's
 * control-choice buttons call. In testing mode, Start wipes the stored rate, medal and best-score
 * prefs.
 */
using UnityEngine;

public class Menu_Intro : MonoBehaviour {
	private int frameCount = 0;
	bool buttonActive;
	
	public GameObject levelSelect;
	
	public GameObject moreGamesButton;
	
	private int framesSinceIAS = -1;
	
	private static bool addedIAS = false;
	private static bool addedAdmob = false;
	

	public static Menu_Intro self = null;
	private void Start () {
		self = this;
		gameObject.SetActive(true);
		if (Persistent.testing) {
			PlayerPrefs.SetInt("shownRateScreen",0);
			PlayerPrefs.SetInt("medal",0);
			PlayerPrefs.SetFloat("best",0f);
			PlayerPrefs.Save();
		}
	}
	private void Update () {
		// The corner advert is requested once. The static flag stays set until showLevelSelect
		// clears it for the next visit to the intro.
		if (Persistent.self != null && !Persistent.disableAds && !addedAdmob) {
			addedAdmob = true;
			AdHandler.showTopRightAdvert(true,1);
		}
		

		Persistent.checkEscapeKeyForExitScreen();

		
		
		frameCount++;
	}
	
	/// <summary>
	/// Does nothing before an intro instance has run Start.
	/// </summary>
	public static void goToLevelSelect () {
		if (self != null) {
			self.showLevelSelect();
		}
	}
	
	private bool escWasDown;

	
	/// <summary>
	/// Shows the level select, then hides the intro and resets its counters and flags for the next
	/// visit.
	/// </summary>
	private void showLevelSelect () {
		Persistent.self.setCurScreen("levelselect");
		levelSelect.SetActive(true);
		Menu_LevelSelect.show();
		gameObject.SetActive(false);
		
		addedIAS = false;
		addedAdmob = false;
		frameCount = 0;
		framesSinceIAS = -1;
	}
	
}
