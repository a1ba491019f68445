using UnityEngine;

public class MoreGamesButton : MonoBehaviour {
	
	bool buttonActive;
	
	private bool downIn;
	
	public GUITexture myTexture;
	
	private void Start () {
		myTexture = GetComponent<GUITexture>();
	}
	
	private bool wasDown;
	
	/// <summary>
	/// A touch fires only in the frame it begins over the button, so one long press opens the link
	/// once.
	/// </summary>
	private bool clicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			foreach (Touch t in Input.touches) {
				if (t.phase == TouchPhase.Began && GetComponent<GUITexture>().HitTest(t.position)) {
					return true;
				}
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {
				if (GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
					return true;
				}
			}
		}
		return false;
	}
	
	private void Update () {
		// Only works while a level is being played and has not crashed or finished.
		if (myTexture != null && Menu_LevelSelect.playing && !Motorcycle_Controller.crashed && !BodyTrigger.finish) {
			
			if (clicked()) {
				Application.OpenURL(Persistent.moreGamesURL);
			}
			
		}
	}
	
	
	
}
