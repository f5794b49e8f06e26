/*
 * Extends an event with completion and milestone reward brackets, resolved from the settings' game
 * event reward tables using ids in the event's JSON metadata. Init must receive a node with a
 * metadata object and settings whose reward tables are loaded; the Has methods then report whether
 * each list was set.
 */
using System.Collections.Generic;
public class SKURewardEvent : SKUEvent
{
	public string completedRewardID;
	public string milestonesRewardID;
	
	public List<SKUEventRewardBracket> completeRewards;
	public List<SKUEventRewardBracket> milestoneRewards;
	
	public bool HasCompletedReward()
	{
		return completeRewards != null;
	}
	
	public bool HasMilestonesReward()
	{
		return milestoneRewards != null;
	}
	
	public virtual void Init(SimpleJSON.JSONNode node, SKUSettings settings)
	{
		base.Init(node);
		
		SimpleJSON.JSONClass metadata = (SimpleJSON.JSONClass)node["metadata"];		
		
		completedRewardID = metadata["completedRewardID"];
		milestonesRewardID = metadata["milestonesRewardID"];
		
		// An absent id leaves the list null, so HasCompletedReward returns false; an unknown id
		// falls back to the "defaultData" entry with a warning.
		if(completedRewardID != null)
		{
			if(settings.gameEventRewards.completeRewards.ContainsKey(completedRewardID))
			{				
				completeRewards = settings.gameEventRewards.completeRewards[completedRewardID];				
			}
			else
			{
				completeRewards = settings.gameEventRewards.completeRewards["defaultData"];
				UnityEngine.Debug.LogWarning("SKUEVENT: Completed Reward " + completedRewardID + " not found in SKU->gameEvents->completedRewards");
			}
		}
		
		if(milestonesRewardID != null)
		{
			if(settings.gameEventRewards.milestoneRewards.ContainsKey(milestonesRewardID))
			{
				milestoneRewards = settings.gameEventRewards.milestoneRewards[milestonesRewardID];
			}
			else
			{
				// Unknown milestone ids fall back to a per-event-type default; other event types
				// leave the list unset even though the warning is still logged.
				if(type == SKUEventType.Catacombs)
				{
					milestoneRewards = settings.gameEventRewards.milestoneRewards["catacombs1"];
				}
				else if(type == SKUEventType.WizardsTower)
				{
					milestoneRewards = settings.gameEventRewards.milestoneRewards["wizardsTower1"];
				}
				else if(type == SKUEventType.BossPortal)
				{
					milestoneRewards = settings.gameEventRewards.milestoneRewards["bossPortal1"];
				}
				
				UnityEngine.Debug.LogWarning("SKUEVENT: Milestone Reward " + milestonesRewardID + " not found in SKU->gameEvents->milestoneRewards");
			}
		}
		
	}
	
}
