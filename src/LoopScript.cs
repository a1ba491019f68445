/*
 * Drives one ring in a numbered course. The ring whose id equals the shared static currentId is
 * the current one. FixedUpdate detects when a ring gains or loses that status, switches its
 * materials, and pulses and spins its outer ring while it is current. planeContact advances
 * currentId to the next ring or completes the level at the last one. In accelerometer mode, each
 * ring triples its scale and hitbox radius.
 */
using UnityEngine;

public class LoopScript : MonoBehaviour {
	public Material materialON;
    public Material materialONYellow;
	public Material materialOFF;
	public GameObject innerRing;
    public GameObject outerRing;

	public int id;
	public bool isLast;
    public bool isLanding;
    public bool popToast = false;
    public bool ringScaled = false;
	public Vector3 baseScale;
    public float baseHitbox;
	
    public static int currentId = 0;
	[HideInInspector] public bool isCurrent;
	
	private float totalTime = 0f;
	
	private bool lastCurrent;
	
	private float scaleVal = 1f;
    public SphereCollider ringCollider;
	
	/// <summary>
	/// Must run before setRingScale, because it captures the base scale and collider radius that
	/// the scaling multiplies. At the start only ring 0 is lit.
	/// </summary>
	void Start () {
        ringCollider = this.transform.GetComponent<SphereCollider>();
		baseScale = this.transform.localScale;
        baseHitbox = ringCollider.radius;
        setRingScale();
		this.GetComponent<MeshRenderer>().enabled = false;
		
		if(this.id == 0) {
			activateMe();
		}
		else {
			deactivateMe();
		}
	}
	
    /// <summary>
    /// Clearing the flag makes the next FixedUpdate reapply the scale for the current control mode.
    /// </summary>
    public void resetScale() {
        this.ringScaled = false;
    }

	public bool checkCurrent() {
		return currentId == id;
	}
	
	void FixedUpdate() {
		isCurrent = checkCurrent();

        if(!this.ringScaled) {
            setRingScale();
        }
		
		// Using lastCurrent means materials change only on the frame the status flips, not on
		// every step.
		if(isCurrent && !lastCurrent) {
			activateMe();
		}
		else if(lastCurrent && !isCurrent) {
			deactivateMe();
		}
		
		if(isCurrent) {
			totalTime += Time.fixedDeltaTime;
			// The outer ring's scale pulses between 1 and 1.2, with a period of about 1.57
			// seconds, and it turns 30 degrees per second.
			scaleVal = 1f + Mathf.Abs(Mathf.Sin(totalTime * 2f) * 0.2f);
			this.outerRing.transform.localScale = new Vector3(scaleVal, scaleVal, 1f);
            this.outerRing.transform.localEulerAngles = new Vector3(0f, 0f, totalTime * 30f);

            if(Motorcycle_Controller.isControllable && Persistent.self != null && Persistent.self.pointerThing != null) {
                Persistent.self.pointerThing.transform.LookAt(this.transform);
            }
		}
		
		lastCurrent = isCurrent;
	}

    public void setRingScale() {
        if(Persistent.accelerometer) {
            this.transform.localScale = this.baseScale * 3f;
            ringCollider.radius = this.baseHitbox * 3f;
        }
        else {
            this.transform.localScale = this.baseScale;
            ringCollider.radius = this.baseHitbox;
        }
        this.ringScaled = true;
    }
	
	void activateMe() {
		outerRing.SetActive(true);
		outerRing.renderer.material = materialONYellow;
		innerRing.renderer.material = materialON;
	}
	
	void deactivateMe() {
		outerRing.SetActive(false);
		outerRing.renderer.material = materialOFF;
		innerRing.renderer.material = materialOFF;
	}
	
	void Update () {
		isCurrent = checkCurrent();
	}
	
	/// <summary>
	/// Ignored unless this ring is current. A landing ring counts only when |forwardSpeed| is below
	/// 1, so 0.5 passes and 1.2 does not. Any other ring always counts.
	/// </summary>
	public void planeContact() {
        if(isCurrent && Motorcycle_Controller.self != null) {
            if(popToast) {
                Menu_LevelSelect.self.popToast();
            }
            bool goNext = false;
            if(isLanding) {
                //check for crash
                float vSpeed = Motorcycle_Controller.forwardSpeed;
                if(Mathf.Abs(vSpeed) < 1f) {
                    goNext = true;
                }
				else {
					goNext = false; 
				}
            }
            else {
                goNext = true; 
            }
            if(goNext) {
			    deactivateMe();
			    if(isLast) {
				    Menu_LevelSelect.LevelComplete();
			    }
			    else {
				    currentId += 1;
			    }
            }
        }
	}
}
