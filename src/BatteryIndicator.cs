using UnityEngine;

/// <summary>
/// Shows one of five indicator objects for values 0 to 4. Any other value, such as -1, hides all of
/// them.
/// </summary>
public class BatteryIndicator : MonoBehaviour
{
	public static BatteryIndicator self;
	public GameObject indicator_0;
	public GameObject indicator_1;
	public GameObject indicator_2;
	public GameObject indicator_3;
	public GameObject indicator_4;
	/// <summary>
	/// lastBatteryValue starts at 0, so the first Update sees a change and hides everything.
	/// </summary>
	static int batteryValue = -1;
	private static int lastBatteryValue;
	private int frameCount;

	void Awake()
	{
		self = this;
	}

	void Start()
	{
		self = this;
	}

	void Update()
	{
		//Battery hack fix
		if(frameCount % 50 == 0) //Check every 50 frames
		{
			// Values 0 and 1 swap every 50 frames to make a blink, about every 0.83 s at 60 fps.
			if(batteryValue == 0) //If the value was 0 (Battery empty)
			{
				batteryValue = 1; //Set to low
			}
			else if(batteryValue == 1)
			{
				batteryValue = 0;
			}
		}
		
		//Update display values
		if(batteryValue != lastBatteryValue) //Check if states have changed for optimization
		{
			updateValues();
		}
		lastBatteryValue = batteryValue;

		//Count frames
		frameCount += 1;
	}

	public static void setValue(int inValue)
	{
		// && binds before ||. Any value of 2 or more is taken. 0 or 1 is taken only when coming
		// from 2 or more or from hidden (-1), so repeated low readings don't reset the blink.
		if(inValue < 2 && (batteryValue >= 2 || batteryValue < 0) || inValue >= 2)
		{
			batteryValue = inValue;
			updateValues();
		}
	}

	public static void updateValues()
	{
		//Update visuals
		if(self != null)
		{
			self.indicator_0.SetActive(batteryValue == 0);
			self.indicator_1.SetActive(batteryValue == 1);
			self.indicator_2.SetActive(batteryValue == 2);
			self.indicator_3.SetActive(batteryValue == 3);
			self.indicator_4.SetActive(batteryValue == 4);
		}
	}

	public static void hideAll()
	{
		batteryValue = -1;
		updateValues();
	}
}
