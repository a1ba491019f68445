/*
 * Turns on-screen GUITexture buttons, keyboard and axes, device tilt and a virtual joystick into
 * static direction, throttle and brake flags plus analogue amounts, rebuilt from false and zero
 * every Update. Input is gathered only while Menu_LevelSelect.playing is set and a
 * Motorcycle_Controller exists. Its static show and hide helpers toggle the buttons through the
 * instance stored in self and do nothing before Start has run. showControls also recalibrates the
 * tilt baseline.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour {
    /// <summary>
    /// Set by Start with no duplicate check, so the most recent instance to start is the one the
    /// static helpers act on.
    /// </summary>
    public static ControlHandler self = null;

    public GUITexture btnUp;
    public GUITexture btnDown;
    public GUITexture btnLeft;
    public GUITexture btnRight;
    public GUITexture btnThrottle;
    public GUITexture btnBrake;
    public GUITexture btnControls;
    public GUITexture btnExit;
    public GUITexture btnRestart;

    public GameObject joystick;

    /// <summary>
    /// Tilt baseline captured by resetAxes. curAc is measured relative to it, so the device's
    /// orientation when controls were shown counts as level.
    /// </summary>
    public Vector3 zeroAc;
    public static Vector3 curAc;

    public float GetAxisH;
    public float GetAxisV;

    public float virtual_pc_axis_x;
    public float virtual_pc_axis_y;

    public float sensH = 10.0f;
    public float sensV = 10.0f;
    
    public static bool upDown;
    public static bool downDown;
    public static bool leftDown;
    public static bool rightDown;
    public static bool throttleDown;
    public static bool brakeDown;

    public static float vertAmount;
    public static float horzAmount;

    public static int frameCount = 0;

    void Start() {
        ControlHandler.self = this;
    }

    /// <summary>
    /// Unlike hideControls, this leaves the exit and restart buttons visible.
    /// </summary>
    public static void hideBottomControls() {
        if(ControlHandler.self != null) {
            ControlHandler.self.btnUp.gameObject.SetActive(false);
            ControlHandler.self.btnDown.gameObject.SetActive(false);
            ControlHandler.self.btnLeft.gameObject.SetActive(false);
            ControlHandler.self.btnRight.gameObject.SetActive(false);
            ControlHandler.self.btnThrottle.gameObject.SetActive(false);
            ControlHandler.self.btnBrake.gameObject.SetActive(false);
            ControlHandler.self.joystick.gameObject.SetActive(false);
            ControlHandler.self.btnControls.gameObject.SetActive(false);
        }
    }

    public static void hideRestartControl() {
        if(ControlHandler.self != null) {
            ControlHandler.self.btnRestart.gameObject.SetActive(false);
        }
    }

    public static void hideControls() {
        if(ControlHandler.self != null) {
            ControlHandler.self.btnUp.gameObject.SetActive(false);
            ControlHandler.self.btnDown.gameObject.SetActive(false);
            ControlHandler.self.btnLeft.gameObject.SetActive(false);
            ControlHandler.self.btnRight.gameObject.SetActive(false);
            ControlHandler.self.btnThrottle.gameObject.SetActive(false);
            ControlHandler.self.btnBrake.gameObject.SetActive(false);
            ControlHandler.self.joystick.gameObject.SetActive(false);
            ControlHandler.self.btnControls.gameObject.SetActive(false);
            ControlHandler.self.btnExit.gameObject.SetActive(false);
            ControlHandler.self.btnRestart.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// In accelerometer mode the joystick is hidden and the arrow buttons are left as they are. The
    /// throttle, brake, controls, exit and restart buttons are shown in every mode.
    /// </summary>
    public static void showControls() {
        if(ControlHandler.self != null) {
            if(Persistent.analogue) {
                ControlHandler.self.joystick.gameObject.SetActive(true);
            }
            else if(Persistent.accelerometer) {
                ControlHandler.self.joystick.gameObject.SetActive(false);
            }
            else {
                ControlHandler.self.btnUp.gameObject.SetActive(true);
                ControlHandler.self.btnDown.gameObject.SetActive(true);
                ControlHandler.self.btnLeft.gameObject.SetActive(true);
                ControlHandler.self.btnRight.gameObject.SetActive(true);
            }
            ControlHandler.self.btnThrottle.gameObject.SetActive(true);
            ControlHandler.self.btnBrake.gameObject.SetActive(true);
            ControlHandler.self.btnControls.gameObject.SetActive(true);
            ControlHandler.self.btnExit.gameObject.SetActive(true);
            ControlHandler.self.btnRestart.gameObject.SetActive(true);
            ControlHandler.self.resetAxes();
        }
    }

    private void resetAxes() {
        zeroAc = Input.acceleration;
        curAc = Vector3.zero;
    }
	
	void Update () {
        // Runs on frames 0, 50, 100 and so on, since frameCount starts at zero and is incremented
        // at the end of Update.
        if(frameCount % 50 == 0 && ControlHandler.self != null) {
            ControlHandler.self.refresh();
        }
        upDown = false;
        downDown = false;
        leftDown = false;
        rightDown = false;
        throttleDown = false;
        brakeDown = false;
        vertAmount = 0f;
        horzAmount = 0f;
        if(Menu_LevelSelect.playing && Motorcycle_Controller.self != null) {
            foreach(Touch thisTouch in Input.touches) { 
                // Touch arrow buttons are ignored in joystick mode. Throttle and brake are tested
                // for each touch in every mode.
                if(!Persistent.analogue) {
                    if(btnUp.HitTest(thisTouch.position)) {
                        upDown = true;
                    }
                    if(btnDown.HitTest(thisTouch.position)) {
                        downDown = true;
                    }
                    if(btnLeft.HitTest(thisTouch.position)) {
                        leftDown = true;
                    }
                    if(btnRight.HitTest(thisTouch.position)) {
                        rightDown = true;
                    }
                }
                if(btnThrottle.HitTest(thisTouch.position)) {
                    throttleDown = true;
                }
                if(btnBrake.HitTest(thisTouch.position)) {
                    brakeDown = true;
                }
            }
            // GetKeyDown is true only on the frame a key goes down. The raw axis check covers a
            // key that is held.
            if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetAxisRaw("Vertical") > 0f) {
                upDown = true;
            }
            if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetAxisRaw("Vertical") < 0f) {
                downDown = true;
            }
            if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0f) {
                leftDown = true;
            }
            if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0f) {
                rightDown = true;
            }
            if(Input.GetButton("Jump")) {
                throttleDown = true;
            }
            if(Input.GetButton("Fire2")) {
                brakeDown = true;
            }
            // Digital input gives full strength. The accelerometer or joystick branch below may
            // replace these values.
            if(upDown || downDown) {
                vertAmount = 1f;
            }
            if(leftDown || rightDown) {
                horzAmount = 1f;
            }
            // Here the direction flags are assigned rather than added to, so tilt overrides any
            // touch or keyboard direction, while throttle and brake are kept.
            if(Persistent.accelerometer) {
                curAc = Input.acceleration - zeroAc;
                GetAxisV = Mathf.Clamp((curAc.z * sensV), -5f, 5f);
                GetAxisH = Mathf.Clamp((curAc.x * sensH), -5f, 5f);

                // A threshold of 2 on the clamped range ±5 acts as a dead zone. With the default
                // sensitivity 10, curAc.x = -0.25 gives -2.5, which sets leftDown. Positive Z tilt
                // maps to down.
                leftDown  = (GetAxisH <= -2f) ? true : false;
                rightDown = (GetAxisH >=  2f) ? true : false;
                downDown  = (GetAxisV >=  2f) ? true : false;
                upDown    = (GetAxisV <= -2f) ? true : false;

                // Horizontal amount tops out at 0.5 (5 / 10) and vertical at 1 (5 / 5).
                horzAmount = Mathf.Abs(GetAxisH / 10f);
                vertAmount = Mathf.Abs(GetAxisV / 5f);
            }
            else if(Persistent.analogue) {
                //USE VIRTUAL JOYSTICK
                float thresh = 0.3f;
                // Past the 0.3 dead zone, the joystick flags are added to any touch or keyboard
                // flags rather than replacing them.
                if(Joystick.staticPosition.x < -thresh) {
                    leftDown = true;
                }
                if(Joystick.staticPosition.x > thresh) {
                    rightDown = true;
                }
                if(Joystick.staticPosition.y < -thresh) {
                    downDown = true;
                }
                if(Joystick.staticPosition.y > thresh) {
                    upDown = true;
                }
                if(Joystick.staticPosition.x < -thresh) {
                    horzAmount = Mathf.Abs(Joystick.staticPosition.x);
                }
                if(Joystick.staticPosition.x > thresh) {
                    horzAmount = Mathf.Abs(Joystick.staticPosition.x);
                }
                if(Joystick.staticPosition.y < -thresh) {
                    // Vertical strength is scaled down: y = 0.9 gives 0.6.
                    vertAmount = Mathf.Abs(Joystick.staticPosition.y) / 1.5f;
                }
                if(Joystick.staticPosition.y > thresh) {
                    vertAmount = Mathf.Abs(Joystick.staticPosition.y) / 1.5f;
                }
            }
        }
        frameCount++;
	}

    /// <summary>
    /// Takes the same route as hideControls, including the exit and restart buttons.
    /// </summary>
    public static void clearMe() {
        if(ControlHandler.self != null) {
            ControlHandler.hideControls();
        }
    }

    public void refresh() {
    }
}
