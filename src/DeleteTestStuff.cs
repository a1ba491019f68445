/*
 * Destroys its object when no level has been selected, and calls RegisterLevelDidLoad once, from
 * its first LateUpdate.
 */
using UnityEngine;

public class DeleteTestStuff : MonoBehaviour {
    private bool didSet = false;

	void Start () {
        if(!Menu_LevelSelect.has_selected_one_level) { 
            Destroy(this.gameObject);
        }
	}

    void LateUpdate() {
        if(!didSet) {
            didSet = true;
            Menu_LevelSelect.RegisterLevelDidLoad();
        }
    }
}
