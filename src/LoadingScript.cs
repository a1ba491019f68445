/*
 * Counts launches in PlayerPrefs and reports the count as an analytics event. It then requests an
 * interstitial and loads scene index 1 once about a second has passed.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour {
    private float waitTimer = 0f;
    private bool calledLoad = false;

    void Awake() {
        int numLoads = PlayerPrefs.GetInt("numLoads", 0);
        numLoads++;
        PlayerPrefs.SetInt("numLoads", numLoads);
        GoogleAnalytics.recordEvent("Times Loaded: " + numLoads);
        AdHandler.requestInterstitial(false);
    }

    void LateUpdate() {
        // The calledLoad flag ensures LoadLevel is issued only once.
        if(!calledLoad && waitTimer >= 1f) {
            calledLoad = true;
            Application.LoadLevel(1);
        }
        waitTimer += Time.deltaTime;
    }
}
