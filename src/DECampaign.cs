/*
 * Describes a user-built dynamic campaign: party limits, icons, backgrounds, music, its adventures
 * and any custom units. CreateCampaignAsset turns it into a DynamicCampaignAsset by building each
 * adventure and chaining their prerequisites, and ValidateData registers that asset with
 * PlayerProfile. The campaign ID comes from the creation day stamp plus uniqueID, and adventure
 * IDs also depend on list position. Serialize writes a versioned binary layout, gzips it and
 * base64-encodes it inside quotes. Deserialize reverses those steps, and Read uses the stored
 * version to skip fields that older data lacks.
 */
using UnityEngine;
using Secure;
using Secure.Maths;
using System.Collections.Generic;
using System.IO;
using Renromex;
using Renromex.DotNetZip;
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Secure.CommonAssets;

[System.Serializable]
public class DECampaign
{
	/// <summary>
	/// Written at the head of every serialized campaign. Read compares the stored value against 3,
	/// 5 and 6 to decide which fields are present.
	/// </summary>
	public static int currentVersion = 7;

	// Campaign ID is calculated by combining daystamp and uniqueID, for current campaingns stored in playerpref
	public int uniqueID;
	public int dayTimestamp;
	public DateTime dateCrated;
	public string campaignName = "New";

	// stats
	public int maxPartySize = 4;
	// new max party size system type
	public bool localized;
	public UnitCode localizedUnitCode;
	public int localizedXValue;
	public List<UnitCode> requiredHeroes;
	// new max units allowed, include custom units
	public int minKeeperLevel;
	public int maxHeroes = 4;
	public int maxMonsters;
	public int maxMachines;
	// end
	public CampaignBackgroundType backgroundType = CampaignBackgroundType.DarkWoods;
	public BackgroundType defaultAdvBackgroundType = BackgroundType.DarkWoods;
	public string defaultAdvIconURL;
	public string icon;
	public string lockedIcon;

	public List<DEAdventure> adventures = new List<DEAdventure>();
	// I added this variable, but may be better to compute programically to reduce size of campaign
	public List<DEUnit> customUnits = new List<DEUnit>();
	public int customUnitIDIndex = -1;
	public AudioEffectType bgMusic = AudioEffectType.BGM_CAMPAIGN1;

	/// <summary>
	/// Holds the version that Read found in the data; Write ignores this field and writes
	/// currentVersion instead.
	/// </summary>
	public int version = 6;

	/// <summary>
	/// Static switch between the DEUnit Write/Read format and the WriteOverride/ReadOverride format
	/// for custom units. The stream records nothing about this choice, so it must have the same
	/// value when data is written and when it is read.
	/// </summary>
	static public bool useCompactData = false;

	/// <summary>
	/// Every new instance stamps the current day through SetupCampaignID. Deserialize overwrites
	/// the stamp only for data of version 3 or later; for older data the current day stamp stays.
	/// </summary>
	public DECampaign()
	{
		requiredHeroes = new List<UnitCode>();
		campaignName = string.Empty;
		bgMusic = AudioEffectType.BGM_CAMPAIGN1;

		icon = "DynamicCampaign_Icon.png";
		lockedIcon = "DynamicCampaign_Locked_Icon.png";

		SetupCampaignID();
	}

	/// <summary>
	/// For example, 500 days after the epoch with uniqueID 3 gives 50000 + 3 = 50003.
	/// </summary>
	public int GetCampaignID()
	{
		return uniqueID + dayTimestamp;
	}

	/// <summary>
	/// Puts the adventure's index in the last two decimal digits: campaign ID 50003 and index 2
	/// give 5000302. An adventure that is not in the list gets index -1, and indexes of 100 or more
	/// run into the range of the next campaign ID.
	/// </summary>
	public int GetAdventureID(DEAdventure adv)
	{
		int advIndex = this.adventures.IndexOf(adv);
		return (dayTimestamp + uniqueID)*100 + advIndex;
	}

	#region playerpref
	public const string playerPrefKey = "deCampaign";

	/// <summary>
	/// dayTimestamp is the number of whole days since a fixed epoch times 100, which leaves two
	/// decimal digits free for uniqueID; for example 500 days gives 50000. uniqueID is reset to 0.
	/// </summary>
	public void SetupCampaignID()
	{
		dateCrated = DateTime.Now;
		TimeSpan ts = DateTime.Now - new DateTime(2017,1,1);
		dayTimestamp = ts.Days * 100;

		uniqueID = 0;
	}

	/// <summary>
	/// The settings are copied and the lists are new containers, but the adventures and custom
	/// units inside them are the same objects as in this campaign, so an edit to one of them shows
	/// in both.
	/// </summary>
	public DECampaign Clone()
	{
		DECampaign c = new DECampaign();
		c.uniqueID = this.uniqueID;
		c.dayTimestamp = this.dayTimestamp;
		c.dateCrated = this.dateCrated;
		c.campaignName = this.campaignName;
		c.maxPartySize = this.maxPartySize;
		c.requiredHeroes = new List<UnitCode>(this.requiredHeroes);
		c.maxHeroes = this.maxHeroes;
		c.minKeeperLevel = this.minKeeperLevel;
		c.maxMonsters = this.maxMonsters;
		c.maxMachines = this.maxMachines;
		c.defaultAdvIconURL = this.defaultAdvIconURL;
		c.icon = this.icon;
		c.lockedIcon = this.lockedIcon;
		c.backgroundType = this.backgroundType;
		c.defaultAdvBackgroundType = this.defaultAdvBackgroundType;
		c.bgMusic = this.bgMusic;
		c.customUnits = new List<DEUnit>(this.customUnits);
		c.customUnitIDIndex = this.customUnitIDIndex;

		c.adventures = new List<DEAdventure>();
		foreach(DEAdventure adv in this.adventures)
		{
			c.adventures.Add(adv);
		}
		c.localized = this.localized;
		c.localizedUnitCode = this.localizedUnitCode;
		c.localizedXValue = this.localizedXValue;

		return c;
	}

	/// <summary>
	/// Stores the serialized string under one fixed key, so each save replaces the campaign saved
	/// before.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetString(playerPrefKey, Serialize());
	}

	// I need to use non absract units to create campign
	public UnitAsset GetUnitAsset(int unitID)
	{
		// Non-negative IDs are built-in UnitCode values. Negative IDs refer to customUnits and are
		// matched by unitID, and the method returns null when no custom unit matches.
		if(unitID >= 0)
		{
			UnitCode unitCode = (UnitCode)unitID;
			return DataAsset.Instance.def.GetUnit(unitCode);
		}
		else
		{
			foreach(DEUnit u in customUnits)
			{
				if(u.unitID == unitID)
				{
					return u.BaseUnitAsset;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same ID rule as GetUnitAsset. A built-in unit is wrapped in a new DEUnit on every
	/// call, while a custom unit is returned as the stored object.
	/// </summary>
	public DEUnit GetUnit(int unitID)
	{
		if(unitID >= 0)
		{
			UnitCode unitCode = (UnitCode)unitID;
			UnitAsset u = DataAsset.Instance.def.GetUnit(unitCode);
			DEUnit du = DEUnit.CreateFromUnitAsset(u);
			return du;
		}
		else
		{
			foreach(DEUnit u in customUnits)
			{
				if(u.unitID == unitID)
				{
					return u;
				}
			}
		}
		return null;
	}

	#endregion playerpref

	/// <summary>
	/// Missing reward tiers are filled in first, because CreateCampaignAsset passes the reward
	/// lists into the asset. PlayerProfile validates the asset. If no campaign with this ID is
	/// saved, the validated data is added. In both cases the saved entry is then reinitialized from
	/// the new asset.
	/// </summary>
	public void ValidateData()
	{
		int campaignID = GetCampaignID();

		foreach(DEAdventure adv in this.adventures)
		{
			adv.Validate();
		}

		// creat camp data local copy to verify reward
		CampaignAsset campaignDef = CreateCampaignAsset();

		// even if existing campaign, if one or more adventure rewards are diff
		// it will be overwritten.  is that ok?
		CampaignData cd = PlayerProfile.Instance.ValidateCampaign(campaignDef);
		CampaignData cSaved = PlayerProfile.Instance.GetCampaign(campaignID); // campaign may already exists
		if(cSaved == null)
		{
			cSaved = cd;
			PlayerProfile.Instance.validCampaignData.Add(cd);
		}
		// always patch, hacking campaig for now...
		cSaved.InitDataDef(campaignDef);
	}

	#region create campaign assets

	/// <summary>
	/// The default adventure background is read from the first adventure, so the asset needs at
	/// least one adventure.
	/// </summary>
	static public DECampaign CreateFromCampaignAsset(CampaignAsset ca)
	{
		DECampaign campaign = new DECampaign();
		campaign.SetupCampaignID();
		campaign.campaignName = ca.CampaignName;
		campaign.backgroundType = ca.campaignBackground;
		campaign.defaultAdvBackgroundType = ca.adventures[0].backgroundType;
		campaign.adventures = new List<DEAdventure>();
		foreach(AdventureDef ad in ca.adventures)
		{
			DEAdventure da = DEAdventure.CreateFromAdventureDef(ad);
			campaign.adventures.Add(da);
		}
		campaign.bgMusic = ca.bgMusic;
		return campaign;
	}

	/// <summary>
	/// When localized, the name comes from the key "DynamicCampaign.&lt;campaignName&gt;.Name".
	/// HeroName is filled from localizedUnitCode, or left empty for None, and X is filled from
	/// localizedXValue. Otherwise campaignName is returned unchanged.
	/// </summary>
	public string GetCampaignName()
	{
		if(localized)
		{
			string unitName = string.Empty;
			if(localizedUnitCode != UnitCode.None)
			{
				UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(localizedUnitCode);
				unitName = unitAsset.UnitName;
			}
			string locCode = "DynamicCampaign." + campaignName + ".Name";
			return Localization.Instance.GetFormatedText(locCode, new string[]{"HeroName", "X"}, new string[]{unitName, localizedXValue.ToString()});
		}
		else
		{
			return campaignName;
		}
	}

	// dynamic scenario/campaign

	public DynamicCampaignAsset CreateCampaignAsset()
	{
		// The asset gets the campaign ID, a fixed level range of 1 to 50, and the event and
		// dynamic flags. Building each adventure also binds it to this campaign and resolves its
		// background, and GetAdventureName on an unnamed adventure depends on that binding.
		DynamicCampaignAsset campaignAsset = ScriptableObject.CreateInstance<DynamicCampaignAsset>();
		campaignAsset.id				= GetCampaignID();
		campaignAsset.locCode 			= "";
		campaignAsset.campaignBackground= this.backgroundType;
		campaignAsset.roughMinLevel 	= 1;
		campaignAsset.roughMaxLevel 	= 50;

		campaignAsset.isEvent 			= true;
		campaignAsset.preReqCampaignID 	= 0;

		campaignAsset.adventures = new List<AdventureDef>();
		foreach(DEAdventure di in this.adventures)
		{
			campaignAsset.adventures.Add(di.CreateAdventure(this, DataAsset.Instance));
		}

		// Prerequisites are chained in list order, so the order of the adventures decides the
		// order in which they unlock.
		DEAdventure.SetupAdventurePrereqs(campaignAsset.adventures);

		campaignAsset.bgMusic 			= bgMusic;
		campaignAsset.isEvent 			= true;
		campaignAsset.isDynamic 		= true;
		campaignAsset.deCampaign 		= this;
		campaignAsset.icon				= icon;
		campaignAsset.lockedIcon		= lockedIcon;
		campaignAsset.minKeeperLevel    = minKeeperLevel;

		campaignAsset.icon				= icon;
		campaignAsset.lockedIcon		= lockedIcon;
		campaignAsset.campaignBackground = this.backgroundType;
		campaignAsset.maxPartySize      = this.maxPartySize;
		campaignAsset.maxHeroes         = this.maxHeroes;
		campaignAsset.maxMonsters       = this.maxMonsters;
		campaignAsset.maxMachines      = this.maxMachines;

		// A new list is made, so later edits to requiredHeroes don't change the asset.
		campaignAsset.requiredHeroes = new List<UnitCode>();
		campaignAsset.requiredHeroes.AddRange(this.requiredHeroes);

		return campaignAsset;
	}

	#endregion

	#region serialization


	/// <summary>
	/// The layout is: version, IDs and creation ticks, name, party limits, icon strings,
	/// backgrounds, custom unit index, adventures, custom units, music, then localization. Read
	/// must take the fields in the same order. Null strings are written as empty, and most numbers
	/// are narrowed to short.
	/// </summary>
	void Write(BinaryWriter writer)
	{
		writer.Write((short)currentVersion);
		writer.Write(uniqueID);
		writer.Write(dayTimestamp);
		writer.Write(dateCrated.Ticks);
		writer.Write(campaignName == null ? string.Empty : campaignName);
		writer.Write((short)maxPartySize);
		// version 6  - added new maxpartysize settings
		writer.Write((short)requiredHeroes.Count);
		foreach(UnitCode c in requiredHeroes)
		{
			writer.Write((short)c);
		}
		writer.Write((short)maxHeroes);
		writer.Write((short)minKeeperLevel);
		writer.Write((short)maxMonsters);
		writer.Write((short)maxMachines);
		//-------------------
		writer.Write(defaultAdvIconURL == null ? string.Empty : defaultAdvIconURL);
		writer.Write(icon == null ? string.Empty : icon);
		writer.Write(lockedIcon == null ? string.Empty : lockedIcon);
		writer.Write((short)backgroundType);
		writer.Write((short)defaultAdvBackgroundType);
		writer.Write((short)customUnitIDIndex);
		writer.Write((short)adventures.Count);

		for(int i = 0; i < adventures.Count; i++)
		{
			DEAdventure adv = adventures[i];
			adv.Write(writer);
		}
		// A null list is replaced with an empty one so that its count can be written.
		if(customUnits == null)
		{
			customUnits = new List<DEUnit>();
		}
		writer.Write((short)customUnits.Count);
		for(int i = 0; i < customUnits.Count; i++)
		{
			DEUnit adv = customUnits[i];
			if(useCompactData)
			{
				adv.WriteOverride(writer);
			}
			else
			{
				adv.Write(writer);
			}
		}
		// Music is stored as one byte, so enum values above 255 won't read back the same.
		writer.Write((byte)bgMusic);

		writer.Write(localized);
		writer.Write((int)localizedUnitCode);
		writer.Write(localizedXValue);
	}

	/// <summary>
	/// Data older than version 3 holds only a 16-bit uniqueID, with no day stamp and no creation
	/// time. Before version 6 the party settings are absent and keep their defaults. Before version
	/// 5 the localization fields are absent.
	/// </summary>
	void Read(BinaryReader reader)
	{
		version = reader.ReadInt16();
		if(version >= 3)
		{
			uniqueID = reader.ReadInt32();
			dayTimestamp = reader.ReadInt32();
			dateCrated = new System.DateTime(reader.ReadInt64());
		}
		else
		{
			// ID used to be ushort with max 65535, so id had to be short
			uniqueID = reader.ReadInt16();
		}

		campaignName  = reader.ReadString();
		maxPartySize   = reader.ReadInt16();
		// version 6  - added new maxpartysize settings

		if(version >= 6)
		{
			int requiredHeroesCount = reader.ReadInt16();
			requiredHeroes = new List<UnitCode>();
			for(int i = 0; i < requiredHeroesCount; i++)
			{
				requiredHeroes.Add((UnitCode)reader.ReadInt16());
			}

			maxHeroes     = reader.ReadInt16();
			minKeeperLevel     = reader.ReadInt16();
			maxMonsters   = reader.ReadInt16();
			maxMachines   = reader.ReadInt16();
		}
		//---------------------
		defaultAdvIconURL  = reader.ReadString();
		icon  = reader.ReadString();
		lockedIcon  = reader.ReadString();
		backgroundType  = (CampaignBackgroundType)reader.ReadInt16();
		defaultAdvBackgroundType = (BackgroundType)reader.ReadInt16();
		customUnitIDIndex = reader.ReadInt16();
		int advCount = reader.ReadInt16();
		adventures = new List<DEAdventure>();
		for(int i = 0; i < advCount; i++)
		{
			DEAdventure adv = new DEAdventure();
			adv.Read(reader, version);
			adventures.Add(adv);
		}

		int customUnitCount = reader.ReadInt16();
		customUnits = new List<DEUnit>();
		for(int i = 0; i < customUnitCount; i++)
		{
			DEUnit adv = new DEUnit();
			if(useCompactData)
			{
				adv.ReadOverride(reader, version);
			}
			else
			{
				adv.Read(reader, version);
			}
			customUnits.Add(adv);
		}

		bgMusic = (AudioEffectType)reader.ReadByte();

		if(version >= 5)
		{
			localized = reader.ReadBoolean();
			localizedUnitCode = (UnitCode)reader.ReadInt32();
			localizedXValue = reader.ReadInt32();
		}
	}

	// test/implementation
	public string Serialize()
	{
		// The steps are: binary layout, then gzip, then base64, then wrapped in double quotes.
		// Deserialize undoes them in reverse order.
		using(MemoryStream ms = new MemoryStream())
		{
			using(BinaryWriter writer = new BinaryWriter(ms))
			{
				this.Write(writer);
				ms.Flush();

				long len = ms.Length;
				// GetBuffer returns the stream's whole internal array, which can be longer than
				// the data written, so only the first Length bytes are copied out.
				byte[] buff = ms.GetBuffer();
				byte[] s = new byte[len];
				// Copy the bytes from offset 0,
				// copy length bytes, copy into s, written at 0
				Buffer.BlockCopy(buff, 0, s, 0, (int)len);

				byte[] compressBuff = null;
				compressBuff = Compression.GZipCompressBuffer(s);

				string base64 = Convert.ToBase64String(compressBuff);
				base64 = "\"" + base64 + "\"";

				return base64;
			}
		}
	}

	// test/implementation
	public static DECampaign Deserialize(string rawData)
	{
		// Base64 text contains no quote characters, so removing every quote only drops the wrapper
		// that Serialize added.
		rawData = rawData.Replace("\"",string.Empty);

		DECampaign c = new DECampaign();
		byte[] bytes = Convert.FromBase64String(rawData);
		using(MemoryStream memoryStream = new MemoryStream(bytes))
		{
			byte[] uncompressBytes = Compression.GZipUncompressStream(memoryStream);

			using(MemoryStream ms = new MemoryStream(uncompressBytes))
			{
				using(BinaryReader reader = new BinaryReader(ms))
				{
					c.Read(reader);
				}
			}	
		}
		return c;
	}
	#endregion
}
