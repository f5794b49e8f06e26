/*
 * Maps lowercase campaign background names to CampaignBackgroundType by exact comparison. Unlike
 * BackgroundTypeParser, it neither trims nor lowercases input.
 */
using UnityEngine;

public class CampaignBackgroundTypeParser
{
	// ==================================================================
	static public CampaignBackgroundType Parse(string type)
	{
		if (type == "forestedvalley")
			return CampaignBackgroundType.Forestedvalley;
		else if (type == "hillyplainswell")
			return CampaignBackgroundType.Hillyplainswell;
		else if (type == "barrenlands")
			return CampaignBackgroundType.Barrenlands;
	    else if (type == "mutatedlands")
	        return CampaignBackgroundType.Mutatedlands;
	    else if (type == "themaw")
	        return CampaignBackgroundType.Themaw;
        else if (type == "darkwoods")
            return CampaignBackgroundType.DarkWoods;
        else if (type == "nighthills")
            return CampaignBackgroundType.NightHills;
		else
		{
			// Unmatched names are logged and fall back to Forestedvalley instead of throwing.
			Debug.LogError("Unknown ParseCampaignBackgroundType: " + type);
			return CampaignBackgroundType.Forestedvalley;
		}
	}
}
