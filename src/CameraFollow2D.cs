/*
 * Keeps one persistent camera that eases toward the camTargPos object while a level is playing,
 * and keeps it looking at target. Position state is kept in static fields, so setCamPos can snap
 * the camera back to its recorded start without an instance reference. The first instance to run
 * Start survives scene loads; any later one destroys itself.
 */
using UnityEngine;

public class CameraFollow2D : MonoBehaviour {
    private static bool created = false;
	
	public Transform target;
	public GameObject camTargPos;
	private Transform cam;
    public static CameraFollow2D self;
    public static Vector3 startPos;
    private static float targX;
    private static float targY;
    private static float targZ;
    private static float followX;
    private static float followY;
    private static float followZ;

    /// <summary>
    /// Every instance's Awake, including one later destroyed as a duplicate, records its position
    /// as the shared start and seeds both target and follow values with it.
    /// </summary>
    void Awake() {
        CameraFollow2D.startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        CameraFollow2D.targX = CameraFollow2D.startPos.x;
        CameraFollow2D.targY = CameraFollow2D.startPos.y;
        CameraFollow2D.targZ = CameraFollow2D.startPos.z;
        CameraFollow2D.followX = CameraFollow2D.targX;
        CameraFollow2D.followY = CameraFollow2D.targY;
        CameraFollow2D.followZ = CameraFollow2D.targZ;
    }

    void Start () {
        if(!created) {
            created = true;
            DontDestroyOnLoad(gameObject);
            CameraFollow2D.self = this;
            cam = this.transform;
        }
        else {
            Destroy(gameObject);
        }
	}
	
    void LateUpdate() {
        if(cam != null && target != null && camTargPos != null && Menu_LevelSelect.playing) {
            // This is the fraction of the remaining gap covered this frame. At 60 fps it is 0.0167
            // * 3.6 ≈ 0.06, so a follow X of 0 with a target of 10 becomes 0.6.
            float speedVal = Time.deltaTime * 3.6f;
            CameraFollow2D.targX = camTargPos.transform.position.x;
            CameraFollow2D.targY = camTargPos.transform.position.y;
            CameraFollow2D.targZ = camTargPos.transform.position.z;
            CameraFollow2D.followX += (CameraFollow2D.targX - CameraFollow2D.followX) * speedVal;
            CameraFollow2D.followY += (CameraFollow2D.targY - CameraFollow2D.followY) * speedVal;
            CameraFollow2D.followZ += (CameraFollow2D.targZ - CameraFollow2D.followZ) * speedVal;
            // The eased height never goes below -7.
            if(CameraFollow2D.followY < -7f) {
                CameraFollow2D.followY = -7f;
            }
            if(CameraFollow2D.targY < -7f) {
                CameraFollow2D.targY = -7f;
            }
            // The move is skipped only while Persistent.self exists and lockCamera is set. The
            // follow values keep advancing meanwhile, so the camera jumps to them once unlocked.
            if(Persistent.self != null && !Persistent.lockCamera || Persistent.self == null) {
                cam.position = new Vector3(CameraFollow2D.followX, CameraFollow2D.followY, CameraFollow2D.followZ);
            }
            cam.transform.LookAt(target);
        }
	}

    /// <summary>
    /// Does nothing until Start has set self. Resetting the follow values to the start stops
    /// LateUpdate from easing back from the old spot.
    /// </summary>
    public static void setCamPos() {
        if(CameraFollow2D.self != null) {
            CameraFollow2D.self.gameObject.transform.position = new Vector3(CameraFollow2D.startPos.x, CameraFollow2D.startPos.y, CameraFollow2D.startPos.z);
            CameraFollow2D.targX = CameraFollow2D.startPos.x;
            CameraFollow2D.targY = CameraFollow2D.startPos.y;
            CameraFollow2D.targZ = CameraFollow2D.startPos.z;
            CameraFollow2D.followX = CameraFollow2D.targX;
            CameraFollow2D.followY = CameraFollow2D.targY;
            CameraFollow2D.followZ = CameraFollow2D.targZ;
            CameraFollow2D.self.gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
    }
}
