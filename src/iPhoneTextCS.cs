using UnityEngine;

/// <summary>
/// The in-flight HUD label; subFont is its shadow and shows the same text.
/// </summary>
public class iPhoneTextCS : MonoBehaviour {
	public static iPhoneTextCS self;
	public GameObject subFont;

	void Awake () {
		self = this;
	}

	public static void setText () {
		if (self != null) {
			self.show("Level " + Menu_LevelSelect.currentLevelID);
		}
	}

	public static void clearMe () {
		if (self != null) {
			self.show(string.Empty);
		}
	}

	private void show (string text) {
		GetComponent<GUIText>().text = text;
		subFont.GetComponent<GUIText>().text = text;
	}
}
