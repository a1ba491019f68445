/*
 * A serializable record that pairs a screen number with a list of slot ID strings, stored in
 * private serialized fields and exposed through properties.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IAS_Grouping
{
	[SerializeField]
	int _ScreenID;
	[SerializeField]
	List<string> _SlotIDs = new List<string>();


	public int ScreenID
	{
		get { return _ScreenID; }
		set
		{
			_ScreenID = value;
		}
	}

	public List<string> SlotIDs
	{
		get { return _SlotIDs; }
		set
		{
			_SlotIDs = value;
		}
	}

}
