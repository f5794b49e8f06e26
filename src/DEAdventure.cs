/*
 * Holds one editable adventure of a dynamic campaign: its stages, its rewards per difficulty and
 * its display settings. It converts both ways with the game's definitions. CreateFromAdventureDef
 * copies from an AdventureDef. CreateAdventure builds a DynamicAdventureDef and, as a side effect,
 * binds the adventure to its DECampaign, which GetAdventureName later relies on.
 * SetupAdventurePrereqs chains a built list of adventures by difficulty. Write and Read stream the
 * fields in one fixed order with numbers narrowed to 16-bit shorts, and DECampaign calls them once
 * per adventure.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Secure.Maths;
using Random = System.Random;
using Newtonsoft.Json;
using System.Xml.Serialization;

//read and write enums at the end to be backward compatiable
[System.Serializable]
public class DEAdventure
{
	// when not editing..easier to just recreate this structure
	[System.NonSerialized, JsonIgnore, XmlIgnore]
	public DECampaign deCampaign;

	// Advecture ID is calcualted based on its position ie. adventures.IndexOf(adventure)
	public string name;
	public int order;
	public int advLevel = 0;
	public DESoulAIMode soulAIMode = DESoulAIMode.Normal;
	public string mapIconUrl = null;
	public BackgroundType backgroundType = BackgroundType.None; // when none, defauls to campaign 
	public List<DEStage> stages = new List<DEStage>();
	public List<AdventureRewardDef> rewards = new List<AdventureRewardDef>();

	public DEAdventure ()
	{
	}

	/// <summary>
	/// Returns the reward entry for the difficulty. On the first request for a difficulty it
	/// creates, resets and appends one, so the result is never null and later calls return that
	/// same object. If the list holds several entries for one difficulty, the first one wins.
	/// </summary>
	public AdventureRewardDef GetRewards(Difficulty difficulty)
	{
		foreach(AdventureRewardDef r in rewards)
		{
			if(r.difficulty == difficulty)
			{
				return r;
			}
		}

		// dosn't exist, so create it
		AdventureRewardDef r2 = new AdventureRewardDef();
		r2.difficulty = difficulty;
		r2.lootSet = new LootSet(true, AnalyticsManager.LootSources.Combat);
		r2.Reset();
		rewards.Add(r2);
		return r2;
	}

	/// <summary>
	/// Makes sure reward entries exist for Normal, Hard and Extreme before the adventure is turned
	/// into game data.
	/// </summary>
	public void Validate()
	{
		GetRewards(Difficulty.Normal);
		GetRewards(Difficulty.Hard);
		GetRewards(Difficulty.Extreme);
	}

	/// <summary>
	/// Copies the name, order, level, background and only the normal stages. Each reward is added
	/// through its Clone(), and mapIconUrl starts empty.
	/// </summary>
	static public DEAdventure CreateFromAdventureDef(AdventureDef adv)
	{
		DEAdventure da = new DEAdventure();
		da.name = adv.AdventureName;
		da.order = adv.advId;
		da.advLevel = adv.adventureLevel;
		da.backgroundType = adv.backgroundType;
		da.stages = new List<DEStage>();

		// setup stages
		foreach(StageDef sd in adv.normalStages)
		{
			DEStage s = DEStage.CreateFromStageDef(sd);
			da.stages.Add(s);
		}

		// rewards
		da.rewards = new List<AdventureRewardDef>();
		foreach(AdventureRewardDef r in adv.rewards)
		{
			da.rewards.Add(r.Clone());
		}

		da.mapIconUrl = string.Empty;

		return da;
	}

	/// <summary>
	/// Builds the playable adventure from this editor data. The campaign resolves each stage unit's
	/// ID to a built-in or custom unit, and every stage goes into normalStages. The reward list is
	/// assigned by reference, so the two objects share one list.
	/// </summary>
	public DynamicAdventureDef CreateAdventure(DECampaign campaign, DataAsset dataAsset)
	{
		this.deCampaign = campaign;

		DynamicAdventureDef adventure = new DynamicAdventureDef();
		adventure.Init();
		adventure.deAdventure = this;

		// A background of None is replaced by the campaign default and also written back into this
		// adventure, so after the first call the field is no longer None unless the default is
		// None.
		adventure.backgroundType = this.backgroundType = (this.backgroundType == BackgroundType.None) ? campaign.defaultAdvBackgroundType : this.backgroundType;

		// The ID comes from this adventure's index in campaign.adventures, so reordering that list
		// changes the IDs.
		int advId		= campaign.GetAdventureID(this);
		adventure.advId = advId;
		adventure.adventureLevel = this.advLevel;

		// loop stages
		foreach(DEStage stg in this.stages)
		{
			StageDef sd = new StageDef();
			sd.Init();

			// add all players
			foreach(DEStageUnit u in stg.units)
			{
				DEUnit deUnit = campaign.GetUnit(u.unitID);
				TeamMemberDef tmd = u.CreateTeamMember(deUnit);
				sd.units.Add(tmd);
			}

			// for now stick everything in normal
			adventure.normalStages.Add(sd);			
		}

		// assing rewards
		adventure.rewards = rewards;
		
		return adventure;
	}

	/// <summary>
	/// An unnamed adventure gets the campaign name plus its 1-based position, e.g. the third
	/// adventure of "Woods" becomes "Woods 3". This path needs deCampaign, which CreateAdventure
	/// sets and which is not serialized.
	/// </summary>
	public string GetAdventureName()
	{
		if(string.IsNullOrEmpty(name))
		{
			string campName = deCampaign.GetCampaignName();
			int idx = deCampaign.adventures.IndexOf(this);
			return campName +" "+ (idx + 1);
		}
		else
		{
			return name;
		}
	}

	/// <summary>
	/// Gives each adventure three prerequisites. Normal needs the previous adventure's Normal, or
	/// -1 for the first adventure. Hard needs this adventure's Normal, and Extreme needs this
	/// adventure's Hard. Any existing prerequisites are replaced, and an adventure with no stages
	/// only causes a warning.
	/// </summary>
	static public void SetupAdventurePrereqs(List<AdventureDef> adventures)
	{	
		// setup prerequirements
		AdventureDef prev_adv = null;
		for(int i = 0; i < adventures.Count; i++)
		{
			AdventureDef adv = adventures[i];
			if(adv.normalStages.Count == 0)
			{
				Debug.LogWarning("No stages found " + adv.advId + " " + adv.AdventureName);
			}

			adv.preRequisites = new List<PreReqDef>();
			PreReqDef rNormal = new PreReqDef();
			rNormal.difficulty 	= Difficulty.Normal;
			rNormal.preReqDiff 	= Difficulty.Normal;
			rNormal.preReqAdvID = (i == 0) ? -1 : prev_adv.advId;

			PreReqDef rHard = new PreReqDef();
			rHard.difficulty 	= Difficulty.Hard;
			rHard.preReqDiff 	= Difficulty.Normal;
			rHard.preReqAdvID 	= adv.advId;

			PreReqDef rExtreme 	= new PreReqDef();
			rExtreme.difficulty = Difficulty.Extreme;
			rExtreme.preReqDiff = Difficulty.Hard;
			rExtreme.preReqAdvID= adv.advId;

			adv.preRequisites.Add(rNormal);
			adv.preRequisites.Add(rHard);
			adv.preRequisites.Add(rExtreme);

			prev_adv = adv;
		}
	}

	/// <summary>
	/// The field order here must match Read exactly. order, advLevel, the enums and the list counts
	/// are cast to short, so values outside that range won't read back the same. A null mapIconUrl
	/// is stored back as empty before it is written.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write(name ?? string.Empty);
		// shorts
		writer.Write((short)order);
		writer.Write((short)advLevel);
		writer.Write((short)soulAIMode);
		writer.Write((short)backgroundType);

		// stages
		writer.Write((short)stages.Count);
		foreach(DEStage s in stages)
		{
			s.Write(writer);	
		}

		// rewards
		writer.Write((short)rewards.Count);
		foreach(AdventureRewardDef r in rewards)
		{
			r.Write(writer);
		}

		if(mapIconUrl == null)
		{
			mapIconUrl = string.Empty;
		}
		writer.Write(mapIconUrl);
	}

	/// <summary>
	/// version is only passed on to the stage and reward readers; the adventure's own layout is the
	/// same in every version.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		name = reader.ReadString();
		// shorts
		order  = reader.ReadInt16();
		advLevel = reader.ReadInt16();
		soulAIMode = (DESoulAIMode)reader.ReadInt16();
		backgroundType = (BackgroundType)reader.ReadInt16();

		// stages
		int stagesCount = reader.ReadInt16();
		stages = new List<DEStage>();
		for(int i = 0; i < stagesCount; i++)
		{
			DEStage s = new DEStage();
			s.Read(reader, version);
			stages.Add(s);
		}

		// rewards
		int rewardsCount = reader.ReadInt16();
		rewards = new List<AdventureRewardDef>();
		for(int i = 0 ; i < rewardsCount; i++)
		{
			AdventureRewardDef r = new AdventureRewardDef();
			r.Read(reader, version);
			rewards.Add(r);
		}

		mapIconUrl = reader.ReadString();
	}
}
