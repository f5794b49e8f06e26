/*
 * Finds quest definitions by code through a dictionary built on the first lookup from both lists.
 * That dictionary is never rebuilt, so quests added to the lists afterwards can't be found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestsDef
{
    public List<QuestDef> dailyQuests;
    public List<QuestDef> questCollection;

    private Dictionary<QuestCode, QuestDef> map;

    private void CheckMap()
    {
        // Daily quests go in first, so when a code is in both lists the collection entry replaces
        // the daily one.
        if (this.map == null)
        {
            this.map = new Dictionary<QuestCode, QuestDef>();
            foreach (QuestDef def in this.dailyQuests)
            {
                this.map[def.questCode] = def;
            }
            foreach (QuestDef def in this.questCollection)
            {
                this.map[def.questCode] = def;
            }
        }
    }

    /// <summary>
    /// An unknown code throws KeyNotFoundException, so callers should check HasQuest first.
    /// </summary>
    public QuestDef GetQuest(QuestCode questCode)
    {
        this.CheckMap();
        return this.map[questCode];
    }

    public bool HasQuest(QuestCode questCode)
    {
        this.CheckMap();
        return this.map.ContainsKey(questCode);
    }
}
