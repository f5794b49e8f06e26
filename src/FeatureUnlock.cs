/*
 * Serializable state for one feature: unlocked and seen flags plus one integer of extra data.
 */
using UnityEngine;

[System.Serializable]
public class FeatureUnlock
{
	public FeatureUnlockType featureType;
	public bool unlocked;
	public bool seen;
	public int extraData;
	
	public FeatureUnlock()
	{
		
	}

}
