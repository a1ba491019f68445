/*
 * Calls Android through Unity's Java bridge to show a toast or a date picker. Each builds a
 * runnable and passes it to the current activity's runOnUiThread, so the widget is created on the
 * UI thread. The picked date goes into the static selectedDate, which also sets the start date of
 * the next dialog.
 */
using UnityEngine;

public class NativeTools : MonoBehaviour
{
    /// <summary>
    /// Holds a .NET date with months 1–12, while Android months run 0–11, so both directions
    /// convert.
    /// </summary>
    static System.DateTime selectedDate = System.DateTime.Now;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void doToast(string inString) {
		
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass toastie = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject stringie = new AndroidJavaObject("java.lang.String",inString);
		AndroidJavaRunnable runner = delegate() {
			// A duration of 0 is Android's short toast length.
			AndroidJavaObject toaster = toastie.CallStatic<AndroidJavaObject>("makeText",activity,stringie,0);
			toaster.Call("show");
		};

		activity.Call("runOnUiThread", runner);
	
	}
	
	
	/// <summary>
	/// Implements Android's date-set listener through a proxy; Java calls onDateSet by name.
	/// </summary>
	class DateCallback : AndroidJavaProxy{
		public DateCallback() : base("android.app.DatePickerDialog$OnDateSetListener") {}
		void onDateSet(AndroidJavaObject view,int year,int monthOfYear,int dayOfMonth){
			// Android's 0-based month becomes the .NET 1-based month; for example, 0 becomes
			// January.
			selectedDate = new System.DateTime(year,monthOfYear+1,dayOfMonth);
		}
	}
	
    public static void getDate()
    {
		
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaRunnable runner = delegate() {
	    	// The dialog opens on the last picked date, with the month turned back to 0-based.
	    	AndroidJavaObject dateDial = new AndroidJavaObject("android.app.DatePickerDialog",activity,new DateCallback(),selectedDate.Year,selectedDate.Month-1,selectedDate.Day);
			dateDial.Call("show");
		};
		
		activity.Call("runOnUiThread", runner);
		
    }
}
