using UnityEngine;

/// <summary>
/// The on-screen analogue stick. staticPosition is where the finger that went down on the stick
/// is, from its centre over its half size, -1 to 1 on each axis; zero again once that finger lifts.
/// </summary>
public class Joystick : MonoBehaviour {
	public static Vector2 staticPosition = Vector2.zero;
	private int fingerId = -1;

	void Update () {
		GUITexture stick = GetComponent<GUITexture>();
		bool fingerDown = false;
		foreach (Touch t in Input.touches) {
			if (fingerId == -1 && t.phase == TouchPhase.Began && stick.HitTest(t.position)) {
				fingerId = t.fingerId;
			}
			if (t.fingerId == fingerId && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
				fingerDown = true;
				Rect area = stick.GetScreenRect();
				staticPosition = new Vector2(
					Mathf.Clamp((t.position.x - area.center.x) / (area.width / 2f), -1f, 1f),
					Mathf.Clamp((t.position.y - area.center.y) / (area.height / 2f), -1f, 1f));
			}
		}
		if (!fingerDown) {
			fingerId = -1;
			staticPosition = Vector2.zero;
		}
	}
}
