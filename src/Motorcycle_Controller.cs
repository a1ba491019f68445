/*
 * Flies a player-controlled aircraft made of a body and two wheel rigidbodies, reading input from
 * the static flags on ControlHandler. Start places the rig at StartPoint, freezes the body and
 * points the camera at it. Update registers the load on its first call, then handles the crash
 * state, restarts the level on throttle after a crash, and sets the engine sound pitch.
 * FixedUpdate frees the body once Update has run more than 40 times. After that, each physics step
 * applies thrust, steering, lift, ground detection, the landing check and the battery countdown.
 * Other classes read the static fields, and pause/unpause reach the live instance through self.
 */
using UnityEngine;

public class Motorcycle_Controller : MonoBehaviour
{
	public Material groundMaterial;
	public Material flightMaterial;
	static bool useDirt;
	public GameObject propellor;
	public Rigidbody body;
	public Rigidbody frontWheel;
	public Rigidbody rearWheel;
	public GameObject camTargPos;
	public GameObject camTargPosUP;
	/// <summary>
	/// Shared output for every raycast in this class; each call overwrites it.
	/// </summary>
	RaycastHit hit;
	AudioSource audioSource;
	/// <summary>
	/// Base engine pitch. Update lowers it by 2 per second and clamps it to 0.5–1.8, so from its
	/// start value of 0 it sits at 0.5 on the first pass.
	/// </summary>
	float pitch;
	
	/// <summary>
	/// Assigned only at the end of Start, so it stays null until then; pause and unpause check for
	/// that.
	/// </summary>
	public static Motorcycle_Controller self;
	public static float bikePos;
	/// <summary>
	/// Local forward (z) velocity of the body, written on each controlled physics step in
	/// doRotations.
	/// </summary>
	public static float forwardSpeed;
	
	public GameObject aileronL;
	public GameObject aileronR;
	public GameObject elevators;
	public GameObject rudder;
	
	/// <summary>
	/// Control-surface target angles in degrees; doRotations resets them to 0 each step and then
	/// sets them from the held directions.
	/// </summary>
	public float aileronLtarg;
	public float aileronRtarg;
	public float elevatorsTarg;
	public float rudderTarg;
	
	/// <summary>
	/// Displayed angles; each step moves them one tenth of the way toward their targets.
	/// </summary>
	public float aileronLactual;
	public float aileronRactual;
	public float elevatorsActual;
	public float rudderActual;
	
	/// <summary>
	/// Start sets this false, FixedUpdate sets it true when it frees the body, and Update sets it
	/// false again when it handles a crash.
	/// </summary>
	public static bool isControllable=true;
	
	/// <summary>
	/// Battery charge; each controlled physics step removes 0.025, so a full 90 lasts 3600 steps.
	/// </summary>
	public float timeLeft;
	public float timeMax=90f;
	
	
	static bool flappy;
	
	/// <summary>
	/// crash is read by Update; crashed marks it as handled so the crash branch runs once.
	/// </summary>
	public static bool crash=false;
	public static bool crashed=false;
	
	bool paused=false;
	
	bool escWasDown=false;
	
	public static void started() {
	
	}
	/// <summary>
	/// A time scale of 0 stops FixedUpdate and scaled deltaTime; audio is muted through self if the
	/// controller exists.
	/// </summary>
	public static void pause() {
		Time.timeScale = 0;
		if (self != null) {
			self.paused = true;
			self.audioSource.volume = 0;
		}
		
	}
	public static void unpause() {
		
		Time.timeScale = 1;
		if (self != null) {
			self.paused = false;
			self.audioSource.volume = 1;
		}
	}
	
	
	
	/// <summary>
	/// Stays true until FixedUpdate releases the frozen body.
	/// </summary>
	[HideInInspector]
	public bool locked=true;
	
	
	// Use this for initialization
	void Start () {
	
		// Accelerometer control lowers top speed and thrust by a factor of 1.25: 6 becomes 4.8 and
		// 600 becomes 480.
		if (Persistent.accelerometer) {
			maxSpeed/=1.25f;
			forwardForce/=1.25f;
		}
		
		timeLeft = timeMax;
		
	
		// Moves and rotates the parent object, not this one, so everything under the parent is
		// placed at the start point.
		if (StartPoint.self != null) {
			transform.parent.transform.position = StartPoint.self.transform.position;
			transform.parent.transform.rotation = StartPoint.self.transform.rotation;
		}
	
		bikePos = 0;
		
		// Without a selected level the whole parent is destroyed and the rest of the setup is
		// skipped, so self is never assigned.
		if (!Menu_LevelSelect.has_selected_one_level) {
			Destroy(gameObject.transform.parent.gameObject);
			return;
		}
		
		// The body stays fully frozen until FixedUpdate removes the constraints.
		body.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		Input.multiTouchEnabled = true;
		crash = false;
		crashed = false;
		// isControllable false together with locked true is the state FixedUpdate waits for before
		// freeing the body.
		isControllable = false;
		
		locked=true;
		
		CameraFollow2D.self.target=body.transform;
		
		CameraFollow2D.self.camTargPos = camTargPos;
		
		audioSource = body.GetComponent<AudioSource>();
		
		self = this;
		
	}
	
	bool didRegister = false;
	/// <summary>
	/// A restart needs at least one frame with no touches after the crash delay, so a finger held
	/// down through the crash does not restart the level at once.
	/// </summary>
	bool had_a_small_period_where_nothing_was_getting_touched = false;
	
	// Update is called once per frame
	void Update () {
	
		if (!didRegister) {
			didRegister = true;
			Menu_LevelSelect.RegisterBikeDidLoad();
			return;
		}
		
		if (crashed) {
			// Counts Update calls since the crash was handled and resets on every frame without a
			// crash.
			crashCounter++;
		} else {
			crashCounter = 0;
		}
		
		if (Menu_LevelSelect.playing && !Menu_LevelSelect.loading) {
			Persistent.checkEscapeKeyForExitScreen();
		}
		
		if (crashCounter > 30) { // had to build in a delay, to make sure the bike lands on the ground
			
			if (Input.touchCount == 0) {
				had_a_small_period_where_nothing_was_getting_touched = true;
			}
			if (had_a_small_period_where_nothing_was_getting_touched) {
				
				bool oneTouchIsInThrottlePos = false;
				
				// Throttle being held is taken as a touch in the throttle position.
				if (ControlHandler.throttleDown) {
					oneTouchIsInThrottlePos = true;
				}
				
				if (oneTouchIsInThrottlePos) {
					
					Menu_LevelSelect.restartLevel();
				}
			}
		}
		
		
		
		if (isControllable) {
			// Runs once per crash because crashed is then true. Clearing the camera target stops
			// the camera from following the body.
			if (crash && !crashed) {
				
				CameraFollow2D.self.target=null;
				
				GoogleAnalytics.recordEvent("Crash on level: " + Menu_LevelSelect.currentLevelID);
				
				isControllable=false;
				crashed = true;
			
			}
			
		}
		
		
		// onGround comes from the last physics step. On the ground the target is 0.4 with brake, 1
		// with throttle and 0.8 idle. In the air it is 1.2 with throttle, 0.8 with brake and 1
		// idle.
		if (crash || BodyTrigger.finish) {
			pitchTarg = 0f;
		} else if (onGround) {
			if (ControlHandler.brakeDown) {
				pitchTarg = 0.4f;
			} else if (ControlHandler.throttleDown) {
				pitchTarg = 1f;
			} else {
				pitchTarg = 0.8f;
			}
			
		} else {
			if (ControlHandler.throttleDown) {
				pitchTarg = 1.2f;
			} else if (ControlHandler.brakeDown) {
				pitchTarg = 0.8f;
			} else {
				pitchTarg = 1f;
			}
		}
		// Eases by one tenth per frame; from 0 toward 1 it goes 0.1, 0.19, 0.271 and so on.
		pitchPercent += ((pitchTarg - pitchPercent)/10f);
		pitch = Mathf.Clamp(pitch - (Time.deltaTime*2f),0.5f,1.8f);
		// Base plus eased offset; with the base at its 0.5 floor and full airborne throttle the
		// pitch reaches 1.7.
		audioSource.pitch = pitch + pitchPercent;
		
		frameCount++;
	}
	
	int crashCounter = 0;
	
	
	int frameCount = 0;
	/// <summary>
	/// frameCount is incremented in Update, so the unlock waits for Update calls, not physics
	/// steps.
	/// </summary>
	void FixedUpdate() {
		
		if (locked && !isControllable && frameCount> 40) {
			
			locked=false;
			isControllable=true;
			body.rigidbody.constraints = RigidbodyConstraints.None;
		}
		
		// All flight logic is skipped before the unlock, after the finish and after a crash.
		if (isControllable && !BodyTrigger.finish && !crash) {
		
		doRotations();
		
		// Each wheel casts a ray along the body's down axis, reaching half the wheel collider's
		// height plus 0.2. A hit from either wheel counts as grounded.
		onGround=false;
		if ( Physics.Raycast(frontWheel.position,-(body.transform.up), out hit, frontWheel.collider.bounds.extents.y+0.2f) ) {
			onGround=true;
		}
		if ( Physics.Raycast(rearWheel.position,-(body.transform.up), out hit, rearWheel.collider.bounds.extents.y+0.2f) ) {
			onGround=true;
		}
		
		
		// On touchdown, the falling speed stored in the last airborne step is compared with -2. A
		// descent faster than 2 along the body's down axis counts as a rough-landing crash, but
		// only when a current trigger exists.
		if (onGround && !lastOnGround) {
			if (lastFallingSpeed < maxFallingSpeed) {
				if (BodyTrigger.currentTrigger != null) {
					Debug.Log("Fallingspeed "+fallingSpeed);
					Debug.Log("lastFallingspeed "+lastFallingSpeed);
					Debug.Log("maxf "+maxFallingSpeed);
					Persistent.crash_reason = Persistent.CRASH_REASON_ROUGH_LANDING;
					BodyTrigger.currentTrigger.doCrash();
				}
			}
		}
		
		// The raised camera target is used on the ground and for the first 10 airborne steps.
		if (onGround || timeOffGround < 10) {
		CameraFollow2D.self.camTargPos = camTargPosUP;
		} else {
		CameraFollow2D.self.camTargPos = camTargPos;
		}

		
		// The pointer material is changed only on transitions between ground and air, not on every
		// step.
		if (Persistent.self != null && Persistent.self.pointerThing != null) {
			if (onGround && !lastOnGround) {
				
				Persistent.self.pointerThing.renderer.material = groundMaterial;
				
			} else if (!onGround && lastOnGround) {
				
				Persistent.self.pointerThing.renderer.material = flightMaterial;
			}
		}
		
		
		timeLeft-=0.025f;
		
		float percent = timeLeft / timeMax;
		
		// Four battery bars by remaining share; for example, timeLeft 50 of 90 gives 0.556, which
		// shows 3.
		if (percent>.75f) {
			BatteryIndicator.setValue(4);
		} else if (percent>.5f) {
			BatteryIndicator.setValue(3);
		} else if (percent > .25f) {
			BatteryIndicator.setValue(2);
		} else {
			BatteryIndicator.setValue(1);
		}
		
		// When the charge runs out, the timeout reason is recorded and the crash goes through the
		// current trigger.
		if (timeLeft <= 0) {
			
			Persistent.crash_reason = Persistent.CRASH_REASON_TIMEOUT;
			BodyTrigger.currentTrigger.doCrash();
			
		}
		
			if (!onGround) {
				timeOffGround++;
			} else {
				timeOffGround=0;
			}
		
		// Stored for the next step's touchdown, camera and material transition checks.
		lastOnGround = onGround;
		lastFallingSpeed = fallingSpeed;
		
		}
		
	}
	
	bool lastOnGround=false;
	bool onGround=false;
	
	int timeOffGround=0;
	
	
	/// <summary>
	/// Ring buffer of 15 samples for MovAverage, with its running sum, write position and filled
	/// count.
	/// </summary>
	Vector3 [] filter;
	int sizeFilter = 15;
	Vector3 filterSum=Vector3.zero;
	int posFilter=0;
	int qSamples=0;
	float maxSpeed = 6f;
	float forwardForce = 600f;
	
	
	/// <summary>
	/// Moving average over the last 15 samples. The buffer is created when no sample has been taken
	/// yet, and the running sum adds the new sample minus the one it replaces. The divisor grows
	/// until the buffer is full. Example: (3,0,0) then (1,0,0) gives 3, then 4/2 = 2.
	/// </summary>
	Vector3 MovAverage(Vector3 sample) {
		 if (qSamples==0) {
			 filter = new Vector3 [sizeFilter];
		 }
		 filterSum += sample-filter[posFilter];
		 filter [posFilter++]=sample;
		 if (posFilter>qSamples) qSamples=posFilter;
		 posFilter = posFilter % sizeFilter;
		 return filterSum/qSamples;
	}
	
	/// <summary>
	/// enginePercent follows engineTarg one tenth per step and scales thrust, braking, lift and
	/// propeller spin.
	/// </summary>
	float enginePercent=0f;
	float engineTarg=0f;
	
	float pitchTarg;
	float pitchPercent;
	
	
	/// <summary>
	/// Each step scales angular velocity by 0.8 and velocity by 0.94 when grounded on both this
	/// step and the last, otherwise by 0.95, which gives drag.
	/// </summary>
	void doRotations() {
		
		if (onGround && lastOnGround) {
			body.angularVelocity = body.angularVelocity*0.8f;
			body.velocity*=0.94f;
		} else {
			body.angularVelocity = body.angularVelocity*0.8f;
			body.velocity *=0.95f;
		}
		
		
		// Rates for roll (amount), yaw (v) and pitch (p) used by the turn inputs.
		float amount = 0.25f;
		float v = 0.35f;
		float p = 0.25f;
		
		
		aileronLtarg = 0;
		aileronRtarg = 0;
		rudderTarg = 0;
		elevatorsTarg = 0;
		
		// Aileron, elevator and rudder deflections in degrees: norm for a normal input, max for
		// the side that leads a combined turn.
		float max = 40;
		float norm = 20;
		
		
		// Eases toward the target set on the last step, so a change of target acts one step later.
		enginePercent += ((engineTarg-enginePercent)/10f);
		// Braking on the ground drops the engine target to 0, while braking in the air keeps the
		// engine running. With a 0.02 s step and a full engine the push is 0.02 × 600 = 12 along
		// forward.
		if (!onGround || !ControlHandler.brakeDown) {
			if (ControlHandler.throttleDown) {
				engineTarg = 1f;
			} else {
				engineTarg = 0.65f;
			}
			Vector3 AddedForce = body.transform.forward*Time.fixedDeltaTime*forwardForce*enginePercent *1f;
			body.AddForce(AddedForce);
			
		} else {
			engineTarg = 0;
		}
		
		
		// Braking pushes backward at 0.2 of thrust scale, also scaled by enginePercent, so on the
		// ground it fades as the engine winds down.
		if (ControlHandler.brakeDown) {
			Vector3 brakingForce = body.transform.forward*Time.fixedDeltaTime*forwardForce*-0.2f*enginePercent;
			body.AddForce(brakingForce);
		}
		
		
		// Multiplying by Quaternion.identity leaves each vector as it is. Left adds roll about
		// forward, a small pitch term and yaw about up.
		if (ControlHandler.leftDown) {
			
			body.angularVelocity += (Quaternion.identity * (body.transform.forward*amount*ControlHandler.horzAmount));
			body.angularVelocity += (Quaternion.identity * (body.transform.right*(p*-1)*0.2f*ControlHandler.vertAmount));
			body.angularVelocity += (Quaternion.identity * (body.transform.up*(v*-1)*0.2f*ControlHandler.horzAmount));
			
			aileronLtarg = norm;
			aileronRtarg = norm*-1;
			rudderTarg = norm;
		}
		
		// Mirrors the left turn, with the roll and yaw signs flipped; the pitch term keeps its
		// sign.
		if (ControlHandler.rightDown) {
			
			body.angularVelocity += (Quaternion.identity * (body.transform.forward*(amount*-1)*ControlHandler.horzAmount));
			body.angularVelocity += (Quaternion.identity * (body.transform.right*(p*-1)*0.2f*ControlHandler.vertAmount));
			body.angularVelocity += (Quaternion.identity * (body.transform.up*(v*-1)*-0.2f*ControlHandler.horzAmount));
			
			aileronLtarg = norm*-1;
			aileronRtarg = norm;
			rudderTarg = norm*-1;
		}
		
		
		// Up replaces the aileron targets set by left or right; a held turn direction picks which
		// aileron gets the max deflection.
		if (ControlHandler.upDown) {
			
			body.angularVelocity += (Quaternion.identity * (body.transform.right*p*ControlHandler.vertAmount));
			
			if (ControlHandler.leftDown) {
				aileronLtarg = max*-1;
				aileronRtarg = norm*-1;
			} else if (ControlHandler.rightDown) {
				aileronLtarg = norm*-1;
				aileronRtarg = max*-1;
			} else {
				aileronLtarg = max*-1;
				aileronRtarg = max*-1;
			}
			
			elevatorsTarg = norm*-1;
		}
		
		if (ControlHandler.downDown) {
			
			body.angularVelocity += (Quaternion.identity * (body.transform.right*p*-1*ControlHandler.vertAmount));
			
			if (ControlHandler.leftDown) {
				aileronLtarg = max;
				aileronRtarg = norm;
			} else if (ControlHandler.rightDown) {
				aileronLtarg = norm;
				aileronRtarg = max;
			} else {
				aileronLtarg = max;
				aileronRtarg = max;
			}
			
			elevatorsTarg = norm;
		
		}
		
		aileronLactual+=((aileronLtarg-aileronLactual)/10f);
		aileronRactual+=((aileronRtarg-aileronRactual)/10f);
		rudderActual+=((rudderTarg-rudderActual)/10f);
		elevatorsActual+=((elevatorsTarg-elevatorsActual)/10f);
		
		// Angles are set absolutely from the eased values each step, not added.
		aileronL.transform.localEulerAngles = new Vector3(aileronLactual,0,0);
		aileronR.transform.localEulerAngles = new Vector3(aileronRactual,0,0);
		rudder.transform.localEulerAngles = new Vector3(0,rudderActual,0);
		elevators.transform.localEulerAngles = new Vector3(elevatorsActual,0,0);
		
		
		float rolldeg = getRollDegrees();
		
		
		
		// With no direction held, a roll beyond ±2 degrees gets a corrective spin of roll/180, at
		// least 0.2 in size. For example, 10 degrees gives 0.056, which is raised to 0.2, while 90
		// degrees gives 0.5.
		if (!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown) {
			
			if ( (rolldeg < -2f) || (rolldeg > 2f) ) {
				float rollNormal = rolldeg / 180f;
				
				
				if ( (rollNormal < 0f) && (rollNormal > -0.2f)) {
					rollNormal = -0.2f;
				}
				if ( (rollNormal > 0f) && (rollNormal < 0.2f)) {
					rollNormal = 0.2f;
				}
				body.angularVelocity += (Quaternion.identity * (body.transform.forward*(1f)*(rollNormal*-1)));
			}
		}
		
		// In body space, z is forward speed and y is speed along the body's up axis, which is
		// negative while descending.
		Vector3 localSpace = body.transform.InverseTransformDirection(body.velocity);
		
		forwardSpeed = localSpace.z;
		
		fallingSpeed = localSpace.y;
		
		float speedUse = forwardSpeed;
		
		if (speedUse > maxSpeed) speedUse = maxSpeed;
		
		// Speed is capped at maxSpeed, so the lift share runs up to 1; negative forward speed
		// gives a negative share. At full speed and engine, 1 × 9.8 × 1 × 2 = 19.6, which is cut
		// to 9.8.
		float percentOfMove = speedUse/maxSpeed;
		
		float upForce = percentOfMove * 9.8f * enginePercent * 2f;
		
		
		
		if (upForce>9.8f) upForce = 9.8f;
		
		
		// The same upward acceleration goes to the body and both wheels, so the whole rig is
		// lifted together.
		body.AddForce(Vector3.up*upForce,ForceMode.Acceleration);
		frontWheel.AddForce(Vector3.up*upForce,ForceMode.Acceleration);
		rearWheel.AddForce(Vector3.up*upForce,ForceMode.Acceleration);
		
		// animations
		
		propellor.transform.localEulerAngles += new Vector3(0,0,enginePercent*100);
		
		// World-down rays from both wheels reach 50 beyond half their collider height. The sum of
		// the hit distances is halved, so a miss adds 0; then 0.05 is taken off, the result is
		// floored at 0 and forced to 0 on the ground.
		altitude = 0;
		
		if(Physics.Raycast(rearWheel.position,Vector3.up*-1,out hit, rearWheel.collider.bounds.extents.y+50f) ) {
			altitude += hit.distance;
		}
		if(Physics.Raycast(frontWheel.position,Vector3.up*-1,out hit, frontWheel.collider.bounds.extents.y+50f) ) {
			altitude += hit.distance;
		}
		
		
		altitude*=0.5f;
		
		altitude-=0.05f;
		
		if (altitude < 0) {
			altitude = 0;
		}
		
		if (onGround) {
			altitude = 0;
		}
		
		// An empty string leaves the label unchanged. The format "#.#" drops the leading zero, so
		// 0.46 shows as ".5".
		string useShow = string.Empty;
		
		if (onGround) {
			
			useShow="On Ground";
		} else {
			if (altitude > 0) {
				useShow="Height : " + altitude.ToString("#.#");
			}
		}
		
		if (iPhoneTextCS.self != null) {
		if (useShow != string.Empty) {
			
			iPhoneTextCS.self.GetComponent<GUIText>().text = useShow;
			iPhoneTextCS.self.subFont.GetComponent<GUIText>().text = useShow;
		}
		}
		
	}
		
	float fallingSpeed;
	float lastFallingSpeed;
	
	float maxFallingSpeed = -2f;
	
	public static float altitude;
	
	/// <summary>
	/// Brings the local z Euler angle into the range -180 to 180; for example, 350 becomes -10.
	/// </summary>
	public float getRollDegrees() {
		
	
		float angleTest = body.transform.localEulerAngles.z;
	
		for (;angleTest<0;angleTest+=360) {}
		for (;angleTest> 360;angleTest-=360) {}
		
		if (angleTest > 180) angleTest-=360;
	
		return angleTest;
	
	}
}
