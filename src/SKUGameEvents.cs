/*
 * Models event reward tables from the server settings. Completion and milestone brackets are
 * deserialized per event from JSON, and passive-event reward sets are built from a SimpleJSON tree
 * keyed by threshold. SKUSettings.Init deserializes SKUGameEvents and then calls Init to settle
 * the thresholds. Loot sets are parsed on first request and cached, and the getters return a clone
 * of the cached set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;

public class SKUGameEvents {
    public Dictionary<string, List<SKUEventRewardBracket>> completeRewards;
    public Dictionary<string, List<SKUEventRewardBracket>> milestoneRewards;

    /// <summary>
    /// Runs after deserialization. Both dictionaries must be present in the JSON, because they are
    /// iterated without a null check.
    /// </summary>
    public void Init() {
        Init(completeRewards);
        Init(milestoneRewards);
    }

    private void Init(Dictionary<string, List<SKUEventRewardBracket>> rewardBrackets) {
        foreach (var bracketList in rewardBrackets.Values) {
            foreach (var b in bracketList) {
                b.Init();
            }
        }
    }
}

public class SKUEventRewardBracket {
    public string name;
    public float threshold;
    public int score;
    public Dictionary<string, string> rewards;
    private LootSet lootSet;

    public List<Dictionary<string, string>> bossRewards;
    private List<LootSet> bossLootSets;

    /// <summary>
    /// A nonzero score overrides threshold, so a bracket can be authored with an integer score
    /// instead. For example, score 500 sets threshold to 500.0, while score 0 leaves the
    /// deserialized threshold as it is.
    /// </summary>
    public void Init() {
        if (score != 0) {
            threshold = score;
        }
    }

    /// <summary>
    /// Builds the loot set from the rewards map once and caches it. With no rewards, the cached set
    /// stays empty. Each call returns lootSet.Clone() rather than the cached instance.
    /// </summary>
    public LootSet GetLootSet() {
        if (lootSet == null) {
            lootSet = new LootSet(isRawData: true, lootSource: AnalyticsManager.LootSources.Event);

            if (rewards != null) {
                LootImporterUtil.ParseLootSKU(rewards, lootSet);
            }
        }

        return lootSet.Clone();
    }

    /// <summary>
    /// Replaces any cached set with a fresh empty one and returns that instance itself, not a
    /// clone. Whatever the caller adds to it is what later GetLootSet calls clone.
    /// </summary>
    public LootSet SetupManualReward() {
        lootSet = new LootSet(isRawData: true, lootSource: AnalyticsManager.LootSources.Event);
        return lootSet;
    }

    /// <summary>
    /// bossLevel is 1-based, so level 1 reads bossRewards[0]. All boss sets are parsed together on
    /// the first call. A level below 1 or above bossRewards.Count throws an out-of-range exception.
    /// </summary>
    public LootSet GetBossLootSet(int bossLevel) {
        var index = bossLevel - 1;

        if (bossLootSets == null) {
            bossLootSets = new List<LootSet>();
            for (int i = 0; i < bossRewards.Count; i++) {
                var lootSet = new LootSet(true, AnalyticsManager.LootSources.Event);
                LootImporterUtil.ParseLootSKU(bossRewards[i], lootSet);
                bossLootSets.Add(lootSet);
            }
        }

        var bossLootSet = bossLootSets[index];
        return bossLootSet.Clone();
    }
}

public class SKUPassiveEventRewards {
    public Dictionary<string, SKUPassiveEventRewardSet> rewardSets;

    /// <summary>
    /// Replaces rewardSets on every call. Each named child of the node becomes one reward set under
    /// that name, so the node must be a JSON object.
    /// </summary>
    public void Init(JSONNode node) {
        rewardSets = new Dictionary<string, SKUPassiveEventRewardSet>();
        var _node = node as JSONClass;
        foreach (var childName in _node.ChildNames)  {
            var childNode = _node[childName];
            var rewardSet = new SKUPassiveEventRewardSet(childNode);
            rewardSets[childName] = rewardSet;
        }
    }
}

public class SKUPassiveEventRewardSet {
    public List<SKUPassiveEventReward> rewards;
    /// <summary>
    /// Each child name is the integer threshold; for example, the key "250" gives threshold 250.
    /// int.Parse throws on a non-numeric key. Rewards keep the child order of the JSON object.
    /// </summary>
    public SKUPassiveEventRewardSet(JSONNode node) {
        rewards = new List<SKUPassiveEventReward>();
        var _node = node as JSONClass;
        foreach (var childName in _node.ChildNames)  {
            var threshold = int.Parse(childName);
            var childNode = _node[childName];
            var reward = new SKUPassiveEventReward(threshold, childNode);
            rewards.Add(reward);
        }
    }
}

public class SKUPassiveEventReward {
    public int threshold;
    JSONNode rewardsNode;
    LootSet lootSet;

    public SKUPassiveEventReward(int threshold, JSONNode node) {
        this.threshold = threshold;
        rewardsNode = node;
    }

    /// <summary>
    /// Uses the same parse-once, clone-on-return pattern as the bracket loot sets, but parses the
    /// raw JSON node kept from construction.
    /// </summary>
    public LootSet GetLootSet() {
        if (lootSet == null) {
            lootSet = new LootSet(isRawData: true, lootSource: AnalyticsManager.LootSources.Event);

            if (rewardsNode != null) {
                LootImporterUtil.ParseLootJSON(rewardsNode, lootSet);
            }
        }

        return lootSet.Clone();
    }
}
