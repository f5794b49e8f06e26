/*
 * One lord level's XP threshold, rewards and feature unlocks. FeatureUnlockDef pairs an unlock
 * type with an extra value that other lookups also match on.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lord level definition for ONE level
/// Contains all the rewards, etc.
/// </summary>

[Serializable]
public class LordLevelDef
{
	public int totalFoodConsumed;
	public int rewardFood;
	public int rewardTP;
	public int rewardSP;
	public int rewardFoodStorageSize;
	public List<FeatureUnlockDef> featureUnlocks;

	/// <summary>
	/// Returns the first unlock of this type whatever its extraData, or null if there is none.
	/// </summary>
	public FeatureUnlockDef GetFeatureUnlock(FeatureUnlockType unlockType)
	{
		foreach (FeatureUnlockDef unlock in featureUnlocks)
		{
			if (unlock.featureUnlockType == unlockType)
			{
				return unlock;
			}
		}

		return null;
	}
}

[Serializable]
public class FeatureUnlockDef
{
	public FeatureUnlockType featureUnlockType;
	public int extraData;	
}
