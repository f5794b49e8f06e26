/*
 * Holds a replay's header data: a player name, a keeper level and the stages. Write and Read use
 * the same field order: name string, keeper level int, stage count, then each stage through
 * StageDef. Changing either method requires changing the other to match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class BReplayGameData
{
    public List<StageDef> stages;
    public string userName;
    public int keeperLevel;

    /// <summary>
    /// Adds up the level of every team member across all stages. For example, stages holding units
    /// of levels 5 and 5, and 10, give 20. An empty stage list gives 0.
    /// </summary>
    public int CalcTotalLevelForAllStages()
    {
        int totalLevel = 0;
        foreach (StageDef stage in stages)
        {
            foreach (TeamMemberDef def in stage.units)
            {
                totalLevel += def.level;
            }
        }

        return totalLevel;
    }

    public void Write(System.IO.BinaryWriter wr)
    {
        wr.Write(userName);
        wr.Write(keeperLevel);

        wr.Write(stages.Count);
        for (int i = 0; i < stages.Count; i++)
        {
            stages[i].Write(wr);
        }
    }

    public static BReplayGameData Read(System.IO.BinaryReader br)
    {
        BReplayGameData data = new BReplayGameData();
        data.userName = br.ReadString();
        data.keeperLevel = br.ReadInt32();
        // Read always builds a new list and takes the stage count from the stream before the
        // stages themselves, so a count of 0 yields an empty list.
        int stagesCount = br.ReadInt32();
        data.stages = new List<StageDef>();
        for (int i = 0; i < stagesCount; i++)
        {
            data.stages.Add(StageDef.Read(br));
        }
        return data;
    }
}
