/*
 * Converts a feature-unlock name to its enum value, ignoring case. Null or empty input returns
 * None, and an unmatched name logs an error and returns None.
 */
using UnityEngine;

public class FeatureUnlockTypeParser
{
	public static FeatureUnlockType Parse(string type)
	{
		if(string.IsNullOrEmpty(type))
		{
			return FeatureUnlockType.None;
		}
		
		FeatureUnlockType unlockType;
		try
		{
			unlockType =  (FeatureUnlockType)System.Enum.Parse(typeof(FeatureUnlockType), type, true);
		}
		catch(System.ArgumentException)
		{
			Debug.LogError("Unknown Feature Unlock Type: " + type);
			return FeatureUnlockType.None;
		}

		return unlockType;

	}

}
