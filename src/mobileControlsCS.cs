using UnityEngine;

/// <summary>
/// Referenced by Menu_LevelSelect.mobControls; nothing calls a member.
/// </summary>
public class mobileControlsCS : MonoBehaviour {
}
