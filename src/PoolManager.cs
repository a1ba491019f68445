/*
 * Pools inactive copies of prefabs loaded from Resources under one holder object. pooledNames and
 * pooledObjects are parallel, so a name's index is also its list's index. With disableMe true,
 * init only logs and inst returns an empty GameObject. When enabled, init builds the holder and
 * preloads poolMax copies per name; make hands out copies and killGameObject returns them to their
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{

    public static GameObject poolHolder;
    
    //Start is called just before any of the
    //Update methods is called the first time.
	
    void Start()
    {
    }
	
    //Update is called once per frame
    void Update()
    {
    }
	
	/// <summary>
	/// Gate for the whole pool; while it is true no prefab is loaded.
	/// </summary>
	public static bool disableMe = true;
	
	public static void init() {
	
		if (!disableMe) {
	
		// The holder and pools are built once; later init calls find the holder and skip this.
		if (poolHolder == null) {
				poolHolder = new GameObject();
        		poolHolder.transform.localPosition = new Vector3(0,0,0);
        		poolHolder.name = "OUTILS_1POOL_HOLDER";
				
				makePools();
		}
		} else {
			Debug.Log("Pool Manager is disabled");
		}
	}
	
	public static bool useCache=true;
	
	public static void cleanup() {
		clearPools();
    }
	
	public static List<string> pooledNames;
	public static List<List<GameObject>> pooledObjects = new List<List<GameObject>>();
	public static void clearPools() {
		if (!disableMe) {
			
		// Lists are removed from index 0 until none remain, each with its name, so killGameObject
		// still finds a name's list at the name's index.
		while (pooledObjects.Count > 0) {
				
				if (pooledObjects[0] != null) {
				
				while (pooledObjects[0].Count > 0) {
					
					if (pooledObjects[0][0] != null) {
						killGameObject(pooledObjects[0][0]);
					}
					
					pooledObjects[0].RemoveAt(0);
				}
				}
				//clear current index
				pooledObjects.RemoveAt(0);
				pooledNames.RemoveAt(0);
			}
		}
		
		
	}
	
	/// <summary>
	/// Upper limit per name; killGameObject destroys returned objects once a pool holds this many.
	/// </summary>
	public static int poolMax= 3;
	public static void makePools() {
	
		if (!disableMe) {
		
		clearPools();
		
		if (useCache) {
			
		
			// Each name is a path passed to Resources.Load by inst.
			pooledNames = new List<string>(new [] {
													"ramp",
													"tube",
													"gapramp",
													"crate",
													"cratelong",
													"steelbar",
													"steelbarlong"
													});
			
			for (int i=0; i<pooledNames.Count; i++) {
				pooledObjects.Add(new List<GameObject>());
			}
			
			GameObject pooledCopy;
			
			for (int i=0; i<pooledNames.Count; i++) {
					
			for (int o=0; o<poolMax; o++) {
				
					pooledObjects[i].Add(pooledCopy = inst(pooledNames[i]));
					pooledCopy.transform.parent = poolHolder.transform;
					// Stripping known suffixes before adding "_POOL" keeps names from stacking;
					// "crate(Clone)" becomes "crate_POOL".
					pooledCopy.name = pooledCopy.name.Replace("_POOL",string.Empty).Replace("(Clone)",string.Empty).Replace("_REPOOL",string.Empty);
					pooledCopy.name += "_POOL";
					pooledCopy.SetActive(false);
					
				}
			}
			
		}
		}
	}
	
	
    /// <summary>
    /// For a pooled name, index 0 stays as the template. If more than one copy is stored, the one
    /// at index 1 is taken out; otherwise the template is cloned. With 3 stored, two calls take
    /// copies and later calls clone. Names not in the list are loaded from Resources.
    /// </summary>
    public static GameObject make(string inString) {
	
		if (!disableMe) {
		
		if (pooledNames == null || pooledNames.IndexOf(inString) > -1) {
			if (useCache == true && pooledNames != null && pooledNames.Count > 0 && pooledObjects != null && pooledObjects.Count > 0) {
				
				int idx = pooledNames.IndexOf(inString);
				
					// we already have the prefab loaded in the pool
					if (pooledObjects[idx].Count > 0 && pooledObjects[idx][0] != null) {
						
						GameObject prefabReference;
						if (pooledObjects[idx].Count > 1) {
						
							prefabReference = pooledObjects[idx][1];
							pooledObjects[idx].Remove(prefabReference);
						} else {
							prefabReference = Instantiate(pooledObjects[idx][0].gameObject) as GameObject;
						}
						
						// The name is stripped back to the bare name so killGameObject can find
						// its pool.
						prefabReference.name = prefabReference.name.Replace("_POOL",string.Empty).Replace("(Clone)",string.Empty).Replace("_REPOOL",string.Empty);
						prefabReference.SetActive(true);
						prefabReference.transform.parent = null;
						return prefabReference;
					}
					
					
				return inst(inString);	
				
			} else {
				return inst(inString);
			}
			
		}
		
		return inst(inString);
		}
		
		return inst("null");
    }
	
	
	/// <summary>
	/// Loads and instantiates the named Resources prefab; while disabled it returns a new empty
	/// object.
	/// </summary>
	public static GameObject inst(string inString)
    {
		
		if (!disableMe) {
        var prefabReference = Resources.Load(inString, typeof(GameObject));
        return Instantiate(prefabReference) as GameObject;
		} else {
			return new GameObject("PoolManager is Disabled");
		}
		
    }
	
	public static GameObject foop;
	
	/// <summary>
	/// Looks up the pool by the object's name with its suffixes stripped. An unknown name is
	/// destroyed at once, and an object already in its pool is left alone. Otherwise it is
	/// destroyed if the pool is full, or else deactivated, moved under the holder and tagged
	/// "_REPOOL".
	/// </summary>
	public static void killGameObject (GameObject inObj, bool childrenOnly = false) {
		
		if (inObj != null) {
			
			string newTrimName = inObj.name.Replace("_POOL",string.Empty).Replace("(Clone)",string.Empty).Replace("_REPOOL",string.Empty);
			
			int idx = pooledNames.IndexOf(newTrimName);
			
			if (idx > -1) {

				if (pooledObjects[idx].IndexOf(inObj) == -1) {
					
					int num_in_pool = pooledObjects[idx].Count;

					if (num_in_pool >= poolMax)
					{
						GameObject.DestroyImmediate(inObj);
					} else
					{
					
						pooledObjects[idx].Add(inObj);
	
						inObj.SetActive(false);
	
						inObj.transform.parent = poolHolder.transform;
	
						inObj.name = inObj.name + "_REPOOL";
					}

				}
					
			} else {
				GameObject.DestroyImmediate(inObj);
			}
			
		} else {
			Debug.Log("passed a null object");
		}
    }
	
	
}
