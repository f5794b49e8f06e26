/*
 * Holds one battle chest's settings and loot table, keeping the serializable storedLoot list in
 * step with the runtime lootSet. Before saving, lootSet is flattened into storedLoot; after
 * loading, lootSet is rebuilt from it. RollLoot turns the table into a concrete reward and adds
 * bonus soul stones and gems.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Secure;
using UnityEngine;

[Serializable]
public class BattleChestData : ISerializationCallbackReceiver {
    public BattleChestRarity rarity;
    public int keyCost;
    public float chanceForGems;
    public int gemCount;
    public List<LootDef> storedLoot;
    [NonSerialized] [JsonIgnore] [XmlIgnore] public LootSet lootSet;

    /// <summary>
    /// Unity's callback interface and the .NET serialization attributes both lead to the same
    /// conversion, so the list stays current under either serializer.
    /// </summary>
    [OnSerializing]
    void CallOnBeforeSerialize(StreamingContext context) {
        OnBeforeSerialize();
    }

    [OnDeserialized]
    void CallOnAfterDeserialize(StreamingContext context) {
        OnAfterDeserialize();
    }

    public void OnBeforeSerialize() {
        if (lootSet == null) lootSet = new LootSet(true, AnalyticsManager.LootSources.BattleChestCommon);
        storedLoot = lootSet.ConvertToLootDefs();
    }

    public void OnAfterDeserialize() {
        lootSet = new LootSet(true, AnalyticsManager.LootSources.BattleChestCommon);
        lootSet.AddRewardDefs(storedLoot);
    }

    public LootSet RollLoot() {
        LootSet loot = lootSet.Convert(LootSetConvertConfig.CreateDefault());
        // Add randomly distributed Soul Stones onto this loot
        if (rarity == BattleChestRarity.Epic) {
            // 12 Soul Stones will be distributed randomly between randomly chosen Heroes
            int totalSoulStones = 12;
            // Integer Range excludes its maximum, so this gives 1, 2 or 3 recipients.
            int heroesToReceiveStones = UnityEngine.Random.Range(1, 4); // min is inclusive, max is exclusive, max is 3
            // The 12 stones are split into one share per recipient, indexed by pick order.
            int[] soulStones = MathUtil.DivideIntOverAmount(totalSoulStones, heroesToReceiveStones);
            List<UnitCode> heroesAvailable = new List<UnitCode>();
            foreach(Hero h in PlayerProfile.Instance.heroes) heroesAvailable.Add(h.unitCode);
            for (int tempRecipient = 0; tempRecipient < heroesToReceiveStones; tempRecipient++) {
                UnitCode newRecipient = heroesAvailable[UnityEngine.Random.Range(0, heroesAvailable.Count)];
                // Removing each picked hero means every share goes to a different hero.
                heroesAvailable.Remove(newRecipient);
                int stonesForThisHero = soulStones[tempRecipient];
                loot.AddSoulStone(newRecipient, stonesForThisHero);
            }
        }
        // Check if we get a platinum
        if (UnityEngine.Random.value <= chanceForGems) loot.AddPlatinum(gemCount);

        loot.SortLoot();
        return loot;
    }
}
