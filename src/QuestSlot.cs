/*
 * A daily quest slot that opens by lord level and a midnight timer and picks its quest lazily.
 * HasAward assigns a quest code when the slot is open and empty, creates the Quest record if
 * needed, then reports whether that quest can be claimed. StartDailyQuestCountdown empties the
 * slot until the next midnight, so the next open check picks a fresh quest.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;
using System;

[Serializable]
public class QuestSlot
{
    public QuestCode questCode;
    public int unlockLordLevel;
    public System.DateTime unlockDateUTC = DateTime.MinValue;

    public bool IsLevelLocked()
    {
        return unlockLordLevel > Secure.PlayerProfile.Instance.lordLevel;
    }

    public TimeSpan GetTimeUntilUnlock()
    {
        return TimeUtils.GetTimeRemainning(unlockDateUTC);
    }

    public bool HasAward()
    {
        // Open only when the lord level is reached and the unlock time has passed; this check also
        // fills an empty slot.
        if (IsLevelLocked() == false && GetTimeUntilUnlock().Ticks <= 0)
        {
            if (questCode == QuestCode.None)
            {

                // The first daily quest ever created is always TaskArmsMaster; later ones are
                // random, and both paths increment dailySlotQuestsCreated.
                if (Secure.PlayerProfile.Instance.quests.IsFirstDailyQuest())
                {
                    questCode = QuestCode.TaskArmsMaster;
                    Secure.PlayerProfile.Instance.quests.dailySlotQuestsCreated++;
                }
                else
                {
                    SetRandomQuestCode();
                }
            }

            Quest quest = Secure.PlayerProfile.Instance.quests.GetQuest(questCode);
            if (quest == null)
            {
                quest = Secure.PlayerProfile.Instance.quests.CreateQuest(questCode);
            }

            return quest.CanClaim();
        }

        return false;
    }

    /// <summary>
    /// Chooses uniformly among enabled daily quests the lord level allows that no slot holds,
    /// including this slot's own current code.
    /// </summary>
    public void SetRandomQuestCode(Quests quests = null)
    {
        if (quests == null)
        {
            quests = Secure.PlayerProfile.Instance.quests;
        }

        List<QuestCode> dailyQuestList = new List<QuestCode>();

        //Create a pool of quests that are not currently active
        foreach (QuestDef def in DataAsset.Instance.def.quests.dailyQuests)
        {
            if (def.enabled == false)
            {
                continue;
            }

            if (def.requiredLordLevel > 0 && Secure.PlayerProfile.Instance.lordLevel < def.requiredLordLevel)
            {
                continue;
            }

            bool active = true;
            foreach (QuestSlot activeQuest in quests.dailySlots)
            {
                if (activeQuest.questCode == def.questCode)
                {
                    active = false;
                    break;
                }
            }

            if (active == true)
            {
                dailyQuestList.Add(def.questCode);
            }
        }

        Secure.PlayerProfile.Instance.quests.dailySlotQuestsCreated++;
        questCode = dailyQuestList[UnityEngine.Random.Range(0, dailyQuestList.Count)];
    }

    public void StartDailyQuestCountdown()
    {
        // Clearing the code makes the next HasAward after midnight assign a new quest.
        unlockDateUTC = TimeUtils.GetNextMidnightDateTime();
        questCode = QuestCode.None;
    }

    public Quest GetQuest()
    {
        if (questCode == QuestCode.None)
        {
            return null;
        }

        return Secure.PlayerProfile.Instance.quests.GetQuest(questCode);
    }
}
