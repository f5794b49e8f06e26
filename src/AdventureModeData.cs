/*
 * Holds one difficulty of an adventure: its saved completion flag, plus non-serialized links to
 * the reward definition and prerequisite. InitDataDef sets those links and copies the difficulty
 * from the reward definition. A prerequisite adventure id of -1 means always unlocked; otherwise
 * the named adventure in the player profile must have the named difficulty completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Secure;

[System.Serializable]
public class AdventureModeData
{
    public Difficulty mode;
    public bool completed;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public AdventureRewardDef adventureRewardDef;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    PreReqDef preRequisiteDef;


    public AdventureModeData() { }

    public void InitDataDef(AdventureRewardDef advRewardDef, PreReqDef preReqDef)
    {
        adventureRewardDef = advRewardDef;
        preRequisiteDef = preReqDef;

        mode = adventureRewardDef.difficulty;
    }

    public List<ILoot> GetRewardsByType(LootType rewardType)
    {
        return adventureRewardDef.lootSet.GetRewardsByType(rewardType);
    }

    public bool IsUnlocked()
    {
        if ( preRequisiteDef.preReqAdvID == -1 )
        {
            return true;
        }

        AdventureData adv = PlayerProfile.Instance.GetAdventure(preRequisiteDef.preReqAdvID);

        if ( adv == null )
        {
            adv = PlayerProfile.Instance.GetLastAdventure();
        }

        return adv.IsModeCompleted( preRequisiteDef.preReqDiff );
    }

    public string GetPreReqStr()
    {
        if( preRequisiteDef.preReqAdvID == -1 )
        {
            return Localization.Instance.GetText( "PlayModeDlg.NoPrerequisite" );
        }

        //Find the campaign ( which holds the adventure ) and the adventure ( which holds the preReqMode)
        CampaignData campData = null;
        AdventureData advData = null;

        // Building the text needs both the campaign and the adventure; if they are not found, the
        // last campaign and adventure are used, as in IsUnlocked.
        bool campaignAndAdvFound = PlayerProfile.Instance.GetCampaignAndAdventure( preRequisiteDef.preReqAdvID, ref campData, ref advData);

        if (!campaignAndAdvFound)
        {
            campData = PlayerProfile.Instance.GetLastCampaign();
            advData = PlayerProfile.Instance.GetLastAdventure();
        }

		//If the adventure is from a DynamicCampaign then we should not show any campaign numbers
		if ( campData.campaignDef is DynamicCampaignAsset )
		{
			// Empty campaign fields let dynamic campaigns use the same localized template.
			return Localization.Instance.GetFormatedText("PlayModeDlg.Prerequisite",
				new string[] {"CampaignId", "PrereqCampaignId", "AdventureName", "Difficulty"},
				new string[] { "", "", advData.AdventureName, DifficultyUtil.GetString( preRequisiteDef.preReqDiff) } );
		}

        // The adventure number is its 1-based position in the campaign's adventure list, so the
        // third adventure shows as 3.
        return Localization.Instance.GetFormatedText( "PlayModeDlg.Prerequisite",
            new string[] {"CampaignId", "PrereqCampaignId", "AdventureName", "Difficulty"}, 
            new string[] { campData.campaignID.ToString(), 
                           ( campData.campaignDef.adventures.IndexOf( advData.adventureDef ) + 1 ).ToString(),
                           advData.AdventureName, 
                           DifficultyUtil.GetString( preRequisiteDef.preReqDiff) } );
    }

    public bool IsChestAvailable()
    {
        // A chest is offered only for a difficulty that is unlocked and not yet completed, so
        // completing it removes the chest.
        return (completed == false) && IsUnlocked();
    }

}
