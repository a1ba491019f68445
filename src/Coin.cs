/*
 * Makes its object bob up and down by 0.05 around its starting local position, with a period of
 * about 2.1 seconds, while spinning 120 degrees per second about Y with a fixed -90 X tilt.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    private Transform myTransform;
    private Vector3 startPos;
    private float tVal;
    private float bVal;

	void Awake () {
        startPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        myTransform = this.transform;
	}
	
    void Update () {
        tVal += Time.deltaTime;
        bVal = Mathf.Sin(tVal * 3f) * 0.05f;
        myTransform.localPosition = startPos + new Vector3(0f, bVal, 0f)	;
        myTransform.localEulerAngles = new Vector3(-90f, tVal * 120f, 0f);
	}
}
