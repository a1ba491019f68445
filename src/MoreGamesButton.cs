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
	/// Unlike MenuButton, any touch over the button fires on every frame it is held, so one long
	/// press can open the link several times.
	/// </summary>
	private bool clicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			foreach (Touch t in Input.touches) {
				if (GetComponent<GUITexture>().HitTest(t.position)) {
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
