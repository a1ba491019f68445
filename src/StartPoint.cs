using UnityEngine;

public class StartPoint : MonoBehaviour {

	public static StartPoint self=null;
	
	/// <summary>
	/// Set in Awake so the controller's Start finds the spawn point.
	/// </summary>
	void Awake() {
		self = this;
	}
	
	// Use this for initialization
	void Start () {
		self = this;
		GetComponent<MeshRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
