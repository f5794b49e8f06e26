/*
 * Tracks one quest's progress against targets from its QuestDef, decides whether it can be
 * claimed, and awards it. Init seeds one progress slot, starting level-style conditions from the
 * player's current stats. SetProgress recomputes the completion fraction and stops accepting
 * progress once it reaches 1. Loot is kept as a live LootSet flattened into storedLoot for saving
 * and rebuilt as a quest loot set on load. AwardComplete marks the quest claimed, informs the
 * quest list, reports an achievement to the online account service when configured, then saves.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;
using System;
using TKCore;
using Renromex.LiNK;
using Renromex.LiNK.Actions;
using Renromex.LiNK.Errors;
using Renromex.Framework.Utils;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Quest : Collectable, ISerializationCallbackReceiver
{
    public QuestCode questCode;
    /// <summary>
    /// Parallel lists: progress[i] counts toward target[i]; Init creates one entry in each.
    /// </summary>
    public List<ObscuredInt> progress;
    public List<ObscuredInt> target;

    /// <summary>
    /// Summed progress over summed target, clamped to 0 to 1 and saved; at 1 further progress is
    /// ignored.
    /// </summary>
    public float progressPercent;
    public bool claimed;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    private QuestDef questDef;

    public List<LootDef> storedLoot;

    [NonSerialized]
    [XmlIgnore]
    [JsonIgnore]
    public LootSet lootSet;

    [OnSerializing]
    private void CallOnBeforeSerialize(StreamingContext context)
    {
        OnBeforeSerialize();
    }

    [OnDeserialized]
    private void CallOnAfterDeserialize(StreamingContext context)
    {
        OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
        if (lootSet == null)
        {
            lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
        }

        storedLoot = lootSet.ConvertToLootDefs();
    }

    public void OnAfterDeserialize()
    {
        lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
        lootSet.AddRewardDefs(storedLoot);
    }

    /// <summary>
    /// Level-type conditions start from the level already reached so it counts at once; every other
    /// condition starts at 0.
    /// </summary>
    int GetInitProgress(QuestDef def)
    {
        switch (def.condition)
        {
            case QuestCondition.TrainBlacksmithToLevel:
                return Secure.PlayerProfile.Instance.crafting.blacksmith.level;

            case QuestCondition.TrainAlchemistToLevel:
                return Secure.PlayerProfile.Instance.crafting.alchemist.level;

            case QuestCondition.TrainEngineerToLevel:
                return Secure.PlayerProfile.Instance.crafting.engineer.level;

            case QuestCondition.FeastHallLevel:
                return Secure.PlayerProfile.Instance.kitchen.level;

            case QuestCondition.TrainHeroToLevel:
                return GetMaxHeroLevel();

            default:
                return 0;
        }
    }

    int GetMaxHeroLevel()
    {
        int max = 0;

        foreach (Hero hero in Secure.PlayerProfile.Instance.heroes)
        {
            max = Mathf.Max(max, hero.level);
        }

        return max;
    }

    public void Init(QuestCode questCode)
    {
        this.questCode = questCode;
        claimed = false;
        isNew = true;

        QuestDef def = QuestDef;
        progress = new List<ObscuredInt>();
        progress.Add(0);

        target = new List<ObscuredInt>();
        // For TrainMultipleHeroesToLevel the target is the second condition parameter; every other
        // condition uses the first.
        if (def.condition == QuestCondition.TrainMultipleHeroesToLevel)
        {
            target.Add(def.conditionParams[1]);
        }
        else
        {
            target.Add(def.conditionParams[0]);
        }

        // A goal already met starts complete: blacksmith level 5 with target 3 gives 5/3, clamped
        // to 1.
        SetProgress(GetInitProgress(def));
    }

    public bool CanClaim()
    {
        return progressPercent >= 1.0f && !claimed && Active;
    }

    public void IncProgress(int progressCount = 1, int index = 0)
    {
        SetProgress(GetProgress(index) + progressCount, index);
    }

    public int GetProgress(int index = 0)
    {
        return progress[index];
    }

    /// <summary>
    /// False when the def is disabled, when the lord level is below a positive requirement, or when
    /// the prerequisite quest is under full progress; the prerequisite need not be claimed.
    /// </summary>
    [JsonIgnore]
    public bool Active
    {
        get
        {
            if (QuestDef.enabled == false)
            {
                return false;
            }

            if (QuestDef.requiredLordLevel > 0 && Secure.PlayerProfile.Instance.lordLevel < QuestDef.requiredLordLevel)
            {
                return false;
            }

            if (QuestDef.preReqQuestCode != QuestCode.None)
            {
                //Check if preReqQuest has been completed
                Quest preReqQuest = Secure.PlayerProfile.Instance.quests.GetQuest(QuestDef.preReqQuestCode);
                if (preReqQuest.progressPercent < 1.0f)
                {
                    return false;
                }
            }

            return true;
        }
    }


    //useful if you're worried that our quest target is higher than what the long message can display
    public string GetShortProgressMessage()
    {
        // Sums across all entries; progress 3 with target 10 prints "3/10".
        float progressSum = 0;
        float targetSum = 0;
        for (int i = 0; i < progress.Count; ++i)
        {
            progressSum += progress[i];
            targetSum += target[i];
        }

        return progressSum.ToString("N0") + "/" + targetSum.ToString("N0");
    }

    public void SetProgress(int progressCount, int index = 0)
    {
        // Progress freezes once complete; the exact comparison works because Clamp01 returns
        // exactly 1 for any ratio at or above 1.
        if (progressPercent == 1.0f)
        {
            return;
        }

        progress[index] = progressCount;

        float progressSum = 0;
        float targetSum = 0;
        for (int i = 0; i < progress.Count; ++i)
        {
            progressSum += progress[i];
            targetSum += target[i];
        }

        // For example, 7 of 10 gives 0.7, and 12 of 10 gives 1.2, clamped to 1.
        progressPercent = progressSum / targetSum;
        progressPercent = Mathf.Clamp01(progressPercent);

        if (progressPercent == 1.0f)
        {
            SetNew(null);
        }
    }

    [XmlIgnore]
    [JsonIgnore]
    public QuestDef QuestDef
    {
        // Looked up on first use and cached in a field that is not serialized, so it is fetched
        // again after loading.
        get
        {
            if (questDef == null)
            {
                questDef = DataAsset.Instance.def.quests.GetQuest(questCode);
            }

            return questDef;
        }
    }

    public void TestComplete()
    {
        IncProgress(1, 0);
        PlayerProfile.Instance.Save();
    }

    public void RefreshLoot()
    {
        if (lootSet == null)
        {
            Debug.LogError("Serialization failed for quest");
            lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
        }

        // Replaces lootSet with its conversion under the quest configuration.
        lootSet = lootSet.Convert(LootSetConvertConfig.CreateQuest());
    }

    /// <summary>
    /// Checks progress only, not claimed or Active; those conditions belong to CanClaim.
    /// </summary>
    public void AwardComplete()
    {
        if (progressPercent < 1.0f)
        {
            return;
        }

        claimed = true;
        SetSeen(null);
        PlayerProfile.Instance.quests.QuestCompleted(this);

        // Reported only while connected to the account service and when the def has a positive
        // nkID; the call is asynchronous, errors are only logged, and the save below does not wait
        // for it.
        if (TKProfileService.onNK && (QuestDef.nkID > 0))
        {
            TKProfileService.getSingleton().Player.LiNK.MyNK_SetAchievement.Call(TKProfileService.nkUserID, QuestDef.nkID, "Tower Keepers", 100, (HttpError error, MyNK_SetAchievementResponse response) =>
            {
                if (error != null)
                {
                    Debug.Log(error.ToString());
                }
            });
        }

        PlayerProfile.Instance.Save();
    }
}
