using UnityEngine;

/// <summary>
/// The script on the plane's trigger collider: hoops it touches get the contact, anything solid
/// that is not the plane itself is a crash.
/// </summary>
public class BodyTrigger : MonoBehaviour {
	public static bool finish = false;
	public static BodyTrigger currentTrigger;

	void Start () {
		finish = false;
		currentTrigger = this;
	}

	/// <summary>
	/// Crashes once: nothing happens after the level is finished or the plane has crashed. A
	/// reason already set (rough landing, timeout) is kept.
	/// </summary>
	public void doCrash () {
		if (finish || Motorcycle_Controller.crash) {
			return;
		}
		if (Persistent.crash_reason == Persistent.CRASH_REASON_EMPTY) {
			Persistent.crash_reason = Persistent.CRASH_REASON_CRASH;
		}
		Motorcycle_Controller.crash = true;
		Menu_LevelSelect.LevelCrash();
	}

	void OnTriggerEnter (Collider other) {
		touched(other);
	}

	// A landing hoop only counts once the plane is slow inside it, so the contact goes on.
	void OnTriggerStay (Collider other) {
		touched(other);
	}

	// Once the level is finished the trigger does nothing more.
	private void touched (Collider other) {
		if (finish) {
			return;
		}
		LoopScript hoop = other.GetComponent<LoopScript>();
		if (hoop != null) {
			hoop.planeContact();
		} else if (!other.isTrigger && other.transform.root != transform.root) {
			doCrash();
		}
	}
}
