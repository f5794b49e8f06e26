/*
 * Holds the loot for one difficulty of an adventure, plus small serializable records for skill
 * scroll, component, weapon and armor set rewards. The runtime LootSet is never serialized;
 * storedLoot mirrors it as a LootDef list. That list is refreshed from lootSet before Unity or
 * .NET serialization and before binary Write. After deserialization or Read it is rebuilt into a
 * new LootSet.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AdventureRewardSkillScrollDef
{
	public SkillCode skillCode;
	public SkillScrollType skillScrollType;
}


[System.Serializable]
public class AdventureRewardComponentDef
{
	public ComponentType componentType;
	public int qty;
}

[System.Serializable]
public class AdventureRewardWeaponDef
{
	public int qty;
	public WeaponCode weaponCode;
}

[System.Serializable]
public class AdventureRewardArmorSetDef
{
	public int qty;
	public ArmorSetCode armorSetCode;
}

[System.Serializable]
public class AdventureRewardDef : ISerializationCallbackReceiver
{
	public Difficulty difficulty;

	//The only purpose of this variable is to feed into lootSet at deserialization
	//We should never use this for any gameplay logic
	public List<LootDef> storedLoot;

	[NonSerialized]
	[System.Xml.Serialization.XmlIgnore]
	[Newtonsoft.Json.JsonIgnore]
	public LootSet lootSet;

	/// <summary>
	/// These attributes let .NET serializers such as Json.NET run the same conversion as Unity's
	/// callbacks.
	/// </summary>
	[System.Runtime.Serialization.OnSerializing]
	void CallOnBeforeSerialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnBeforeSerialize();
	}

	[System.Runtime.Serialization.OnDeserialized]
	void CallOnAfterDeserialize(System.Runtime.Serialization.StreamingContext context)
	{
		OnAfterDeserialize();
	}

	// Unity Editor serialization callbacks
	public void OnBeforeSerialize()
	{
		// With no lootSet, the existing storedLoot is kept as it is.
		if(lootSet != null)
			storedLoot = lootSet.ConvertToLootDefs();
	}

	// Unity Editor deserialization callbacks
	public void OnAfterDeserialize()
	{
		// Always builds a fresh quest LootSet, replacing any earlier one, so storedLoot must be
		// set first.
		lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
		lootSet.AddRewardDefs(storedLoot);
	}

	public AdventureRewardDef Clone()
	{
		AdventureRewardDef custom = new AdventureRewardDef();
		custom.difficulty = this.difficulty;

		custom.storedLoot = new List<LootDef>();
		foreach (LootDef loot in this.storedLoot)
		{
			custom.storedLoot.Add(loot.Clone());
		}

		// The clone's lootSet is rebuilt from storedLoot, so it reflects loot as of the last
		// conversion into storedLoot.
		custom.lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
		custom.lootSet.AddRewardDefs(this.storedLoot);
		return custom;
	}


	public void Reset()
	{
		storedLoot = new List<LootDef>();
	}

	public void Write(BinaryWriter writer)
	{
		// Write refreshes storedLoot from lootSet first, so lootSet must be set.
		this.storedLoot = lootSet.ConvertToLootDefs();

		writer.Write((byte)difficulty);

		// The layout is one byte for difficulty, one byte for the count, then each LootDef. Read
		// follows the same order, so counts fit in 0 to 255.
		writer.Write((byte)storedLoot.Count);
		foreach (LootDef loot in storedLoot)
		{
			loot.Write(writer);
		}
	}

	public void Read(BinaryReader reader, int version)
	{
		difficulty = (Difficulty)reader.ReadByte();

		int numLoot = reader.ReadByte();
		this.storedLoot = new List<LootDef>();
		for (int i = 0; i < numLoot; i++)
		{
			LootDef loot = new LootDef();
			loot.Read(reader, version);
			this.storedLoot.Add(loot);
		}

		// Rebuilds lootSet from the entries just read.
		OnAfterDeserialize();
	}
}
