/*
 * Holds one feast's tuning values and its reward loot. The loot is kept as a serializable LootDef
 * list and as a runtime LootSet. Before serialization, storedLoot is rebuilt from lootSet, and an
 * empty set is created if none exists. After deserialization, lootSet is rebuilt from storedLoot.
 * Unity's callbacks and the .NET serialization hooks both run these same two methods.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class FeastDef : ISerializationCallbackReceiver
{
	
	public FeastType type;
	public int foodCostBase;
	public int foodCostPerLevel;
	public int unlockLevel;
	public int timeToComplete;
	public int lastMinuteCount;
	public float gemsToOpenPerLastMinutes;
	public float gemsToOpenPerMinute;

	public List<LootDef> storedLoot;

	/// <summary>
	/// Left out of Unity, JSON and XML output, so only storedLoot is saved.
	/// </summary>
	[System.NonSerialized]
	[JsonIgnore]
	[XmlIgnore]
	public LootSet lootSet;


	#region ISerializationCallbackReceiver interface

	[System.Runtime.Serialization.OnSerializing]
	private void CallOnBeforeSerialize (System.Runtime.Serialization.StreamingContext context)
	{
		OnBeforeSerialize();
	}

	[System.Runtime.Serialization.OnDeserialized]
	private void CallOnAfterDeserialize (System.Runtime.Serialization.StreamingContext context)
	{
		OnAfterDeserialize();
	}

	public void OnBeforeSerialize()
	{
		if(lootSet == null)
		{
			lootSet = new LootSet(true, AnalyticsManager.LootSources.FeastHall);
		}
		storedLoot = lootSet.ConvertToLootDefs();
	}
	
	public void OnAfterDeserialize()
	{
		lootSet = new LootSet(true, AnalyticsManager.LootSources.FeastHall);
		lootSet.AddRewardDefs(storedLoot);
	}

	#endregion

}
