/*
 * An adventure built from a JSON node. It reads id and level, creates empty stages, gives each
 * listed difficulty a fixed gold reward, and copies prerequisites. Its name comes from
 * deAdventure, which must be set before AdventureName is read, and its description is always
 * empty.
 */
using System.Collections.Generic;
using SimpleJSON;

public class DynamicAdventureDef : AdventureDef
{
	public DEAdventure deAdventure;

	public DynamicAdventureDef()
	{

	}

	public DynamicAdventureDef(JSONNode node)
		: base()
	{
		this.advId = node["adventureID"].AsInt;
		this.adventureLevel = node["advLevel"].AsInt;

		//Stages - Loosely Defined
		this.normalStages = new List<StageDef>();
		JSONNode stages = node["stages"];
		// Each stage child adds one stage with no units, so GetStageCount matches the JSON.
		foreach (JSONNode stage in stages.Children)
		{
			StageDef StageDef = new StageDef();
			StageDef.units = new List<TeamMemberDef>();
			this.normalStages.Add(StageDef);
		}

		//Rewards - Loosely Defined
		this.rewards = new List<AdventureRewardDef>();
		JSONClass rewards = (JSONClass)node["rewards"];
		// Each key of rewards is parsed as a difficulty. Each gets a bronze combat LootSet holding
		// a fixed 77 gold.
		foreach (string diffString in rewards.ChildNames)
		{
			JSONNode reward = rewards[diffString];
			AdventureRewardDef reward1 = new AdventureRewardDef();
			reward1.difficulty = DifficultyParser.Parse(diffString);

			reward1.lootSet = new LootSet(false, AnalyticsManager.LootSources.CombatBronze);
			reward1.lootSet.AddGold(77,0);

			this.rewards.Add(reward1);
		} // EACH REWARD

		//PreRequisites - Full Control
		this.preRequisites = new List<PreReqDef>();
		JSONClass preReqs = (JSONClass)node["preReqs"];
		// Each key of preReqs is the difficulty being unlocked, and its value gives the required
		// adventure's advID and difficulty.
		foreach (string diffString in preReqs.ChildNames)
		{
			JSONNode preReq = preReqs[diffString];
			PreReqDef def = new PreReqDef();
			def.difficulty = DifficultyParser.Parse(diffString);
			def.preReqDiff = DifficultyParser.Parse(preReq["difficulty"]);
			def.preReqAdvID = preReq["advID"].AsInt;
			this.preRequisites.Add(def);
		}
	}


	public override string AdventureName
	{
		get
		{
			return this.deAdventure.GetAdventureName();
		}
	}

	public override string Description
	{
		get
		{
			return string.Empty;
		}
	}
}
