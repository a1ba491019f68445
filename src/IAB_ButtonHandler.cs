/*
 * Handles picking the player vehicle from package buttons on the level select, win and fail
 * screens. isIAB3D picks the mode: 3D raycasts against mesh objects, and 2D hit-tests GUITextures.
 * A valid tap goes through setVehicle, which sets Menu_LevelSelect.bikeString, records the
 * selected button, highlights its container and saves the vehicle and button name to PlayerPrefs.
 * LoadSelectedVehicle reads those keys back on Start and OnEnable. Packages 1 and 2 unlock once
 * PlayerPrefs levelMax is above 7 and 12, and updateLockDisplay shows their lock visuals until
 * then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAB_ButtonHandler : MonoBehaviour
{
	/// <summary>
	/// Picks the input path, the highlight path and the type of selected-button reference for the
	/// whole component.
	/// </summary>
	public bool isIAB3D = true;
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened handler.
	/// </summary>
	public static IAB_ButtonHandler Instance;

	//Container objects
	public GameObject IAB_Container_0;
	public GameObject IAB_Container_1;
	public GameObject IAB_Container_2;
	//Container objects

	public GUITexture IAB_Package_0;
	/// <summary>
	/// In 2D mode setVehicle looks these fields up by name through reflection. Each field name must
	/// equal the button name saved in PlayerPrefs, or GetField returns null and the lookup throws.
	/// </summary>
	public GUITexture IAB_Package_1;
	public GUITexture IAB_Package_2_1;
	public GUITexture IAB_Package_2_2;
	public GUITexture IAB_Package_2_3;

	/// <summary>
	/// Used only in 2D mode. In 3D mode updateLockDisplay uses scene objects of the same names
	/// instead.
	/// </summary>
	public GUITexture IAB_Package_1_Lock;
	public GUITexture IAB_Package_2_Lock;

	/// <summary>
	/// The 2D buttons' base colour, read from IAB_Package_0 in Start. pulseAlpha_2D resets each
	/// pulsed button to it.
	/// </summary>
	Color ButtonColor_2D;
	/// <summary>
	/// Selected button per mode. The pulse coroutines loop while their button equals this field, so
	/// reassigning it ends the old pulse on its next frame.
	/// </summary>
	GameObject selectedVehicleButton_3D;
	GUITexture selectedVehicleButton_2D;

	bool Show_IAB_Debug_Reset = false;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Restores the saved vehicle, or the default one, when the component starts.
		LoadSelectedVehicle();

		if(IAB_Package_0 != null)
		{
			ButtonColor_2D = IAB_Package_0.color;
		}
	}

	void OnEnable()
	{
		// Runs on every activation, so a levelMax raised while the object was inactive updates the
		// locks and selection.
		updateLockDisplay();
		LoadSelectedVehicle();
	}

	private void LoadSelectedVehicle()
	{
		//Load the previously selected vehicle
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("playerVehicle")) && !string.IsNullOrEmpty(PlayerPrefs.GetString("playerVehicleBtn")))
		{
			// The saved pair is used only when both keys are non-empty; otherwise the default
			// vehicle and its button are selected.
			setVehicle(PlayerPrefs.GetString("playerVehicle"), PlayerPrefs.GetString("playerVehicleBtn"));
		}
		else //Otherwise load the default vehicle
		{
			setVehicle("BluePlaneVehicle", "IAB_Package_0");
		}
	}
	
	public void updateLockDisplay()
	{
		if(isIAB3D)
		{
			// These locals shadow the GUITexture fields of the same name and are found in the
			// scene by object name.
			GameObject IAB_Package_1_Lock = GameObject.Find("IAB_Package_1_Lock");
			GameObject IAB_Package_2_Lock = GameObject.Find("IAB_Package_2_Lock");
			if(IAB_Package_1_Lock.GetComponent<MeshRenderer>() != null)
			{
				// The lock renderer stays visible while levelMax is 7 or less; a levelMax of 8
				// hides it.
				IAB_Package_1_Lock.GetComponent<MeshRenderer>().enabled = PlayerPrefs.GetInt("levelMax") > 7 ? false : true;
			}
			if(IAB_Package_2_Lock.GetComponent<MeshRenderer>() != null)
			{
				// Same rule with threshold 12: a levelMax of 13 or more hides the package 2 lock.
				IAB_Package_2_Lock.GetComponent<MeshRenderer>().enabled = PlayerPrefs.GetInt("levelMax") > 12 ? false : true;
			}
		}
		else
		{
			IAB_Package_1_Lock.enabled = PlayerPrefs.GetInt("levelMax") > 7 ? false : true;
			IAB_Package_2_Lock.enabled = PlayerPrefs.GetInt("levelMax") > 12 ? false : true;
		}
	}

	void Update()
	{
		//STOP FUNCTIONALITY IF CAMERA IS DEACTIVATED
		if(!CameraFollow2D.self.GetComponent<Camera>().enabled)
		{
			return;
		}

		if(Persistent.self.checkCurScreen("levelselect") || Persistent.self.checkCurScreen("levelwin") || Persistent.self.checkCurScreen("levelfail")) //Only allow from Start/Level Select/Win/Fail
		{
			//Options for 2D mode
			if(!isIAB3D)
			{
				// Pulses whichever 2D button is currently selected.
				StartCoroutine(pulseAlpha_2D(selectedVehicleButton_2D, 0.2f, 0.6f));

				// Each branch needs both a press this frame and the pointer over that GUITexture.
				// The else-if chain handles one button per click, tested in field order.
				if(IAB_Package_0.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0))
				{
					if(Persistent.self != null)
					{
						Persistent.self.hitSource.Play();
					}
					setVehicle("BluePlaneVehicle", this.IAB_Package_0.name);
				}
				else if(IAB_Package_1.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0))
				{
					if(Persistent.self != null)
					{
						Persistent.self.hitSource.Play();
					}
					// levelMax must be at least 8; otherwise the selection is unchanged and a
					// toast is shown.
					if(PlayerPrefs.GetInt("levelMax") > 7)
					{
						setVehicle("WhitePlaneVehicle", this.IAB_Package_1.name);
					}
					else
					{
						Persistent.Toast("Finish level 7 to unlock!", 140);
					}
				}
				else if(IAB_Package_2_1.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0))
				{
					if(Persistent.self != null)
					{
						Persistent.self.hitSource.Play();
					}
					if(PlayerPrefs.GetInt("levelMax") > 12)
					{
						setVehicle("OrangePlaneVehicle", this.IAB_Package_2_1.name);
					}
					else
					{
						Persistent.Toast("Finish level 12 to unlock!", 140);
					}
				}
				else if(IAB_Package_2_2.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0))
				{
					if(Persistent.self != null)
					{
						Persistent.self.hitSource.Play();
					}
					if(PlayerPrefs.GetInt("levelMax") > 12)
					{
						setVehicle("BlackPlaneVehicle", this.IAB_Package_2_2.name);
					}
					else
					{
						Persistent.Toast("Finish level 12 to unlock!", 140);
					}
				}
				else if(IAB_Package_2_3.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0))
				{
					if(Persistent.self != null)
					{
						Persistent.self.hitSource.Play();
					}
					if(PlayerPrefs.GetInt("levelMax") > 12)
					{
						setVehicle("MotorcycleCSM", this.IAB_Package_2_3.name);
					}
					else
					{
						Persistent.Toast("Finish level 12 to unlock!", 140);
					}
				}
			}
			else
			{
				//Options for 3D mode
				Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				StartCoroutine(pulseAlpha_3D(selectedVehicleButton_3D, 0.2f, 0.6f));

				RaycastHit hit; //Create raycast input
				// Casts from the main camera through the pointer. Only a collider whose object has
				// a MeshRenderer can select a package.
				if(Physics.Raycast(cameraRay, out hit)) //Player clicked something
				{
					//Check IAB button clicks
					if(Input.GetMouseButtonDown(0) && hit.collider != null && hit.collider.gameObject.GetComponent<MeshRenderer>() != null) //Check to see if a 3D object was clicked
					{
						// Matching uses Contains, so objects such as IAB_Package_1_Lock also pass
						// the checks below; package 1 selects its own button even through its lock.
						// The order 0, 1, 2 decides which branch takes a name.
						if(hit.collider.gameObject.name.Contains("IAB_Package"))
						{
							if(Persistent.self != null)
							{
								Persistent.self.hitSource.Play();
							}

							if(hit.collider.gameObject.name.Contains("IAB_Package_0"))
							{
								setVehicle("BluePlaneVehicle", hit.collider.gameObject.name);
							}
							else if(hit.collider.gameObject.name.Contains("IAB_Package_1"))
							{
								// When package 1 is still locked, a 3D tap does nothing and shows
								// no toast, unlike the 2D path. The fixed button name ensures a
								// hit on its lock object still highlights the package button
								// itself.
								if(PlayerPrefs.GetInt("levelMax") > 7)
								{
									setVehicle("WhitePlaneVehicle", "IAB_Package_1");
								}
							}
							else if(hit.collider.gameObject.name.Contains("IAB_Package_2"))
							{
								// Exact names only: an object such as IAB_Package_2_Lock passes
								// the Contains test but lands in default and just logs.
								switch(hit.collider.gameObject.name)
								{
								case "IAB_Package_2_1": //OrangePlaneVehicle
									if(PlayerPrefs.GetInt("levelMax") > 12)
									{
										setVehicle("OrangePlaneVehicle", hit.collider.gameObject.name);
									}
									else
									{
										Persistent.Toast("Finish level 12 to unlock!", 140);
									}
									break;
								case "IAB_Package_2_2": //BlackPlaneVehicle
									if(PlayerPrefs.GetInt("levelMax") > 12)
									{
										setVehicle("BlackPlaneVehicle", hit.collider.gameObject.name);
									}
									else
									{
										Persistent.Toast("Finish level 12 to unlock!", 140);
									}
									break;
								case "IAB_Package_2_3": //Motorcycle
									if(PlayerPrefs.GetInt("levelMax") > 12)
									{
										setVehicle("MotorcycleCSM", hit.collider.gameObject.name);
									}
									else
									{
										Persistent.Toast("Finish level 12 to unlock!", 140);
									}
									break;
								default:
									Debug.Log("Unknown IAB Package 2 selection!");
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	//Update button color fade in (3D)
	IEnumerator pulseAlpha_3D(GameObject button, float alphaValue, float fadeTime)
	{
		// Starts from opaque white, so buttonAlpha is 1 and the pulse lerps from 1 toward
		// alphaValue.
		Color mainColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		button.transform.renderer.material.color = mainColor;

		float buttonAlpha = button.renderer.material.color.a;
		float t = 0.0f;
		bool directionDown = false; //Color fades up initially

		// When the selection moves, the old button keeps whatever alpha it had on its last frame.
		while(selectedVehicleButton_3D == button)
		{
			//Update direction
			if(directionDown)
			{
				// t bounces between 0 and 1. It can overshoot by one step, which Mathf.Lerp
				// clamps. At 60 fps with fadeTime 0.6 each step is about 0.028, so a full
				// up-and-down cycle takes about 1.2 s.
				if(t <= 0.0f)
				{
					directionDown = false;
				}
			}
			else 
			{
				if(t >= 1.0f)
				{
					directionDown = true;
				}
			}
			
			//Update delta
			if(directionDown)
			{
				t -= Time.deltaTime / fadeTime;
			}
			else
			{
				t += Time.deltaTime / fadeTime;
			}

			// With the arguments from Update, alpha is Lerp(1, 0.2, t), so t = 0.5 gives 0.6.
			Color newColor = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(buttonAlpha, alphaValue, t));
			button.transform.renderer.material.color = newColor;

			yield return null;
		}
	}

	//Update button color fade in (2D)
	IEnumerator pulseAlpha_2D(GUITexture button, float alphaValue, float fadeTime)
	{
		// Starts from the stored 2D colour rather than white, so buttonAlpha is that colour's
		// alpha.
		button.color = ButtonColor_2D;

		float buttonAlpha = button.color.a;
		float t = 0.0f;
		bool directionDown = false; //Color fades up initially
		
		while(selectedVehicleButton_2D == button)
		{
			//Update direction
			if(directionDown)
			{
				// The lower turning point is 0.5, not 0. After the first rise, alpha swings
				// between the midpoint of the base alpha and alphaValue and alphaValue itself:
				// base 0.5 gives a range of 0.35 to 0.2.
				if(t <= 0.5f)
				{
					directionDown = false;
				}
			}
			else 
			{
				if(t >= 1.0f)
				{
					directionDown = true;
				}
			}
			
			//Update delta
			if(directionDown)
			{
				t -= Time.deltaTime / fadeTime;
			}
			else
			{
				t += Time.deltaTime / fadeTime;
			}
			
			// Only alpha changes; RGB stays at the stored button colour.
			Color newColor = new Color(ButtonColor_2D.r, ButtonColor_2D.g, ButtonColor_2D.b, Mathf.Lerp(buttonAlpha, alphaValue, t));
			button.color = newColor;
			
			yield return null;
		}
	}

	void setVehicle(string vehicleName, string buttonName) //Sets the player vehicle used and the button visible material with an alpha glow effect
	{
		// The vehicle name is written first, before the button is resolved.
		Menu_LevelSelect.bikeString = vehicleName;
		if(isIAB3D)
		{
			// GameObject.Find resolves by name, so the saved button name must match an active
			// scene object.
			selectedVehicleButton_3D = GameObject.Find(buttonName);
		}
		else
		{
			// Reads the GUITexture field named buttonName from this component; see the field note
			// above.
			selectedVehicleButton_2D = (GUITexture)this.GetType().GetField(buttonName).GetValue(this);
		}

		//Activate background highlight for the selected button
		setSelectedPackage(buttonName);

		//Save to the player prefs
		PlayerPrefs.SetString("playerVehicle", vehicleName);
		// These two keys are what LoadSelectedVehicle reads back.
		PlayerPrefs.SetString("playerVehicleBtn", buttonName);
	}

	public void setSelectedPackage(string buttonName)
	{
		Color UnselectedBackgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.3f);
		Color SelectedBackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		//Reset
		if(isIAB3D)
		{
			// Every container is dimmed first, so exactly one is bright afterwards, or none when
			// the name matches no package.
			IAB_Container_0.transform.renderer.material.color = UnselectedBackgroundColor;
			IAB_Container_1.transform.renderer.material.color = UnselectedBackgroundColor;
			IAB_Container_2.transform.renderer.material.color = UnselectedBackgroundColor;
		}
		else
		{
			IAB_Container_0.guiTexture.color = UnselectedBackgroundColor;
			IAB_Container_1.guiTexture.color = UnselectedBackgroundColor;
			IAB_Container_2.guiTexture.color = UnselectedBackgroundColor;
		}

		//Search for relavent name (for when more packages are added)
		if(buttonName.Contains("IAB_Package_0"))
		{
			if(isIAB3D)
			{
				IAB_Container_0.transform.renderer.material.color = SelectedBackgroundColor;
			}
			else
			{
				IAB_Container_0.guiTexture.color = SelectedBackgroundColor;
			}
		}
		else if(buttonName.Contains("IAB_Package_1"))
		{
			if(isIAB3D)
			{
				IAB_Container_1.transform.renderer.material.color = SelectedBackgroundColor;
			}
			else
			{
				IAB_Container_1.guiTexture.color = SelectedBackgroundColor;
			}
		}
		else if(buttonName.Contains("IAB_Package_2"))
		{
			if(isIAB3D)
			{
				IAB_Container_2.transform.renderer.material.color = SelectedBackgroundColor;
			}
			else
			{
				IAB_Container_2.guiTexture.color = SelectedBackgroundColor;
			}
		}
	}
}
