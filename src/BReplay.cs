/*
 * Records a battle turn by turn, plays it back, and scores the finished match. To record,
 * InitBattle must come first; RecordTurn then copies both teams of the battle's current combat
 * into turns. To play back, Deserialize restores the header, both players' game data and the turn
 * list, and ReadTurn pushes each stored turn back into the battle. Both paths advance the shared
 * turnIndex. Serialize writes a binary stream, GZip-compresses it and encodes it as Base64, then
 * reloads the result and compares it with itself. The scoring methods read roundStates and
 * controlLeftSide to decide which side is the local player and what the reward formulas receive.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Renromex.DotNetZip;
using Renromex.Framework.Utils;
using KiWi;

public class BReplay
{
    public bool enableReplay = true;
    /// <summary>
    /// Stamped with the running values at construction and overwritten on read; Deserialize returns
    /// null when either one differs from the running build.
    /// </summary>
    public int dataFormat;
    public string buildName;
    /// <summary>
    /// Position in turns. RecordTurn raises it after each append and ReadTurn after each replayed
    /// turn; Deserialize resets it to 0 for playback.
    /// </summary>
    public int turnIndex;
    public BBattleModel battle;
    public bool recording;
    public bool aiMode;

    //RECORDER DATA
    public List<BReplayTurn> turns = new List<BReplayTurn>();
    /// <summary>
    /// Outcome of each round in stage order. Index c here lines up with stages[c] of the player
    /// data in the level sums below. Serialize does not write this list.
    /// </summary>
    public List<RoundState> roundStates = new List<RoundState>();

    //READER DATA START
    public GameMode gameMode;
    public BackgroundType backgroundType;
    public Difficulty difficulty;
    /// <summary>
    /// True when the local player is the left side, p1; every player or enemy lookup below is
    /// mapped through it.
    /// </summary>
    public bool controlLeftSide;
    public int adventureLevel;
    public BReplayGameData p1Data;
    public BReplayGameData p2Data;

    //READER DATA END
    public int totalDefeatedDefenderLevels;
    public int totalDefeatedAttackerLevels;
    public int randSeed;

    /// <summary>
    /// Stamps the running format and build, so a freshly recorded replay passes the check in
    /// Deserialize.
    /// </summary>
    public BReplay()
    {
        dataFormat = currentDataFormat;
        buildName = currentBuildName;
    }

    /// <summary>
    /// Deserialize returns null for any replay stored with a different value.
    /// </summary>
    public static int currentDataFormat { get { return 5; } }
    public static string currentBuildName { get { return BuildInfoSettings.Instance.BuildVersion; } }

    /// <summary>
    /// testLeft is true when the local player is asked for and is left, or the opponent is asked
    /// for while the local player is right. For example, playerData false with controlLeftSide
    /// false selects p1Turn. Reads the turn at turnIndex, so callers must keep turnIndex below
    /// turns.Count.
    /// </summary>
    public BTurnData GetTurnData(bool playerData)
    {
        bool testLeft = (playerData && controlLeftSide) || (!playerData && !controlLeftSide);
        BReplayTurn turn = turns[turnIndex];
        if (testLeft)
        {
            return turn.p1Turn;
        }
        return turn.p2Turn;
    }

    /// <summary>
    /// Reads the newest recorded turn rather than the one at turnIndex, and returns None when
    /// nothing has been recorded.
    /// </summary>
    public BTurnDataEvent GetLastTurnEvent(bool playerData)
    {
        bool testLeft = (playerData && controlLeftSide) || (!playerData && !controlLeftSide);
        if (turns.Count == 0)
        {
            return BTurnDataEvent.None;
        }
        if (testLeft)
        {
            return turns[turns.Count - 1].p1Turn.turnEvent;
        }
        return turns[turns.Count - 1].p2Turn.turnEvent;
    }

    /// <summary>
    /// Overwrites the event of the newest turn; it does nothing on an empty list.
    /// </summary>
    public void SetLastTurnEvent(bool playerData, BTurnDataEvent dataEvent)
    {
        if (turns.Count == 0)
        {
            return;
        }
        BReplayTurn turn = turns[turns.Count - 1];
        bool testLeft = (playerData && controlLeftSide) || (!playerData && !controlLeftSide);
        if (testLeft)
        {
            turn.p1Turn.turnEvent = dataEvent;
        }
        else
        {
            turn.p2Turn.turnEvent = dataEvent;
        }
    }

    public void DebugLog()
    {
        Debug.Log("###################################");
        Debug.Log("###################################");
        Debug.Log("###################################");
        Debug.Log("############## START REPLAY #############");
        Debug.Log(Serialize());
        Debug.Log("############## Turns #############");
        int i = 0;
        foreach (BReplayTurn turn in turns)
        {
            Debug.Log("Turn: " + i);
            Debug.Log(turn.p1Turn);
            Debug.Log(turn.p2Turn);
            i++;
        }
        Debug.Log("############## END REPLAY #############");
        Debug.Log("###################################");
    }

    /// <summary>
    /// Counts rounds won by the local side. Draws and all other states count as not won.
    /// </summary>
    public int CalcStagesWon()
    {
        int stages = 0;
        foreach (var state in roundStates)
        {
            bool won = (controlLeftSide && state == RoundState.P1Won) || (!controlLeftSide && state == RoundState.P2Won);
            if (won)
            {
                stages++;
            }
        }
        return stages;
    }

    /// <summary>
    /// Uses the opponent's stage list, so the total is the number of stages set against the local
    /// player.
    /// </summary>
    public int CalcTotalStages()
    {
        BReplayGameData guserData = GetEnemyData();
        
        return guserData.stages.Count;
    }

    public BReplayGameData GetPlayerData()
    {
        if (controlLeftSide)
        {
            return p1Data;
        }
        return p2Data;
    }

    public BReplayGameData GetEnemyData()
    {
        if (controlLeftSide)
        {
            return p2Data;
        }
        return p1Data;
    }

    /// <summary>
    /// A state other than P1Won, P2Won or Draw is counted for p2, and draws count for neither side.
    /// A tie returns false for both sides: [P1Won, Draw, P2Won] gives 1 to 1.
    /// </summary>
    public bool PWon(bool testP1)
    {
        int p1Count = 0;
        int p2Count = 0;
        int drawCount = 0;
        foreach (var state in roundStates)
        {
            if (state == RoundState.P1Won)
            {
                p1Count++;
            }
            else if (state == RoundState.P2Won)
            {
                p2Count++;
            }
            else if (state == RoundState.Draw)
            {
                drawCount++;
            }
            else
            {
                p2Count++;
            }
        }
        return testP1 ? p1Count > p2Count : p2Count > p1Count;
    }

    public bool Won()
    {
        // In AttackTower every round must be P1Won, whatever controlLeftSide is, and an empty
        // roundStates counts as a win. Other modes use the majority rule in PWon from the local
        // side.
        if (gameMode == GameMode.AttackTower)
        {
            foreach (var state in roundStates)
            {
                if (state != RoundState.P1Won)
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return PWon(controlLeftSide);
        }
    }

    /// <summary>
    /// Adds the unit levels of p2's stage at each round index p1 won. Rounds [P1Won, P2Won, P1Won]
    /// sum stages[0] and stages[2]. p2Data.stages needs an entry for every round index that p1 won.
    /// </summary>
    public int SumP1WinningRoundUnitLevels()
    {
        string log = "@ SumP1WinningRoundUnitLevels: roundCount:" + roundStates.Count + ", ";
        int levels = 0;
        int c = 0;
        foreach (var state in roundStates)
        {
            if (state == RoundState.P1Won)
            {
                log += "R" + c + ":" + (state == RoundState.P1Won ? "p1" : "P2") + "_Lv" + (state == RoundState.P1Won ? p2Data.stages[c].SumUnitLevels() : 0) + ", ";
                levels += p2Data.stages[c].SumUnitLevels();
            }
            c++;
        }
        return levels;
    }

    /// <summary>
    /// Mirror of the p1 sum: adds the levels of p1Data.stages[c] for each round c that p2 won.
    /// </summary>
    public int SumP2WinningRoundUnitLevels()
    {
        string log = "@ SumP2WinningRoundUnitLevels: roundCount:" + roundStates.Count + ", ";
        int levels = 0;
        int c = 0;
        foreach (var state in roundStates)
        {
            if (state == RoundState.P2Won)
            {
                log += "R" + c + ":" + (state == RoundState.P2Won ? "p1" : "p2") + "_Lv" + (state == RoundState.P2Won ? p2Data.stages[c].SumUnitLevels() : 0) + ", ";
                levels += p1Data.stages[c].SumUnitLevels();
            }
            c++;
        }
        return levels;
    }

    /// <summary>
    /// Collects the level of every unit that is not hidden across all stages of teamData, sorts
    /// them high to low and adds at most the first eight. Levels 9, 7, 7, 5 sum to 28, because
    /// fewer than eight exist.
    /// </summary>
    public int GetTopEightDefeatedHeroLevels(BReplayGameData teamData)
    {
        List<int> heroLevels = new List<int>();
        for (var stageIndex = 0; stageIndex < teamData.stages.Count; ++stageIndex)
        {                                                                                    
            StageDef stageData = teamData.stages[stageIndex];
            List<TeamMemberDef> membersDef = stageData.units;
            foreach (TeamMemberDef memberDef in membersDef)
            {
                if (memberDef.unitAsset.hiddenUnit == false)
                {
                    heroLevels.Add(memberDef.level);
                }
            }
        }
        heroLevels.Sort(
            delegate (int a, int b)
            {
                // Comparing b to a reverses the default order, giving a descending sort.
                return b.CompareTo(a);
            }
        );
        int topEightLevels = 0;
        for (int i = 0; i < 8; i++)
        {
            if (i >= heroLevels.Count)
            {
                break;
            }
            topEightLevels += heroLevels[i];
        }
        return topEightLevels;
    }

    /// <summary>
    /// A win is scored by the eight highest-level heroes of the opponent. A loss is scored only by
    /// the opponent stages whose rounds the local side won.
    /// </summary>
    public int GetDefeatedHeroLevels()
    {
        if (Won() == true)
        {
            string log = "@ GetTopEightHeroLevels: roundCount:" + roundStates.Count + ", ";
            if(controlLeftSide == true)
            {
                return GetTopEightDefeatedHeroLevels(p2Data);
            }
            return GetTopEightDefeatedHeroLevels(p1Data);
        }
        if(controlLeftSide == true)
        {
            return SumP1WinningRoundUnitLevels();
        }
        return SumP2WinningRoundUnitLevels();
    }

    public int CalcMultiplayerKeeperXP(bool won)
    {
        // Keeper levels are passed in p1, p2 order whatever controlLeftSide is.
        return DataAsset.Instance.def.formulas.pvp.CalcMultiplayerKeeperXP(p1Data.keeperLevel, p2Data.keeperLevel, won);
    }

    public int CalcGuildMarks()
    {
        bool won = Won();
        int levels = GetDefeatedHeroLevels();
        return DataAsset.Instance.def.formulas.pvp.CalcGuildMarks(levels, won);
    }

    public int CalcValor()
    {
        return DataAsset.Instance.def.formulas.pvp.CalcValor(GetDefeatedHeroLevels(), Won());
    }

    public int CalcPrestige()
    {
        return DataAsset.Instance.def.formulas.pvp.CalcPrestige(GetDefeatedHeroLevels(), Won());
    }

    /// <summary>
    /// The write order here is the wire format, and DeserializeObj must read the same fields in the
    /// same order.
    /// </summary>
    public string Serialize()
    {
        using (MemoryStream mWrite = new MemoryStream())
        {
            using (BinaryWriter bw = new BinaryWriter(mWrite))
            {
                bw.Write(dataFormat);
                bw.Write((int)gameMode);
                bw.Write((int)backgroundType);
                bw.Write((int)difficulty);
                bw.Write(randSeed);
                bw.Write(controlLeftSide);
                bw.Write(adventureLevel);
                p1Data.Write(bw);
                p2Data.Write(bw);
                BReplayTurn.OptimizedWrite(bw, turns);
                // The build name is written last. DeserializeObj catches a failed read of it and
                // sets null, which then fails the build check in Deserialize.
                bw.Write(currentBuildName);
                mWrite.Flush();

                // GetBuffer returns the whole internal array, which can be longer than the data
                // written, so only Length bytes are copied before compressing.
                long bytesWritten = mWrite.Length;
                byte[] buffer = mWrite.GetBuffer();
                byte[] actualData = new byte[bytesWritten];
                System.Buffer.BlockCopy(buffer, 0, actualData, 0, (int)bytesWritten);
                byte[] compressedData = null;
                compressedData = Compression.GZipCompressBuffer(actualData);
                string base64Data = Convert.ToBase64String(compressedData);
                // Decodes the string just produced and logs an error for each compared field or
                // turn that differs from this instance.
                BReplay debugRLoad = Deserialize(base64Data);
                ValidateEqual(debugRLoad);

                return base64Data;
            }
        }
    }

    /// <summary>
    /// Returns null when the stored format or build differs from the running one. Otherwise the
    /// replay is set for playback, starting at turn 0.
    /// </summary>
    public static BReplay Deserialize(string rawData)
    {
        BReplay replay = new BReplay();
        replay.DeserializeObj(rawData);
        replay.recording = false;
        replay.turnIndex = 0;
        if (replay.dataFormat != currentDataFormat || replay.buildName != currentBuildName)
        {
            return null;
        }
        return replay;
    }

    private void DeserializeObj(string rawData)
    {
        // Reverses Serialize: Base64 decode, then GZip inflate, then the fields in write order.
        byte[] rawDataBytes = Convert.FromBase64String(rawData);
        byte[] data = null;
        using (var mRaw = new MemoryStream(rawDataBytes))
        {
            data = Compression.GZipUncompressStream(mRaw);
        }
        using (var mRead = new MemoryStream(data))
        {
            using (BinaryReader br = new BinaryReader(mRead))
            {
                this.dataFormat = br.ReadInt32();
                this.gameMode = (GameMode)br.ReadInt32();
                this.backgroundType = (BackgroundType)br.ReadInt32();
                this.difficulty = (Difficulty)br.ReadInt32();
                this.randSeed = br.ReadInt32();
                this.controlLeftSide = br.ReadBoolean();
                this.adventureLevel = br.ReadInt32();
                p1Data = BReplayGameData.Read(br);
                p2Data = BReplayGameData.Read(br);
                this.turns = BReplayTurn.OptimizedRead(br);
                // Data without a trailing build string still loads; buildName stays null and the
                // build check rejects it.
                try
                {
                    buildName = br.ReadString();
                }
                catch
                {
                    buildName = null;
                }
            }
        }
    }

    /// <summary>
    /// Must run before RecordTurn or ReadTurn, because both read the battle's current combat.
    /// </summary>
    public void InitBattle(BBattleModel battle)
    {
        this.battle = battle;
    }

    public void RecordTurn(BTurnDataEvent turnEvent)
    {
        BReplayTurn turn = new BReplayTurn();
        // Both halves get the same stage index and event; only the team and its requested soul
        // skill differ.
        turn.p1Turn = new BTurnData(0, battle.currentCombat.p1Team, battle.currentCombat.requestedP1SoulSkill, string.Empty, string.Empty, battle.currentCombat.stageIndex, turnEvent);
        turn.p2Turn = new BTurnData(0, battle.currentCombat.p2Team, battle.currentCombat.requestedP2SoulSkill, string.Empty, string.Empty, battle.currentCombat.stageIndex, turnEvent);
        turns.Add(turn);
        // Keeps turnIndex equal to turns.Count while recording.
        turnIndex++;
    }

    /// <summary>
    /// Returns false with a warning once every turn has been used. Soul skill requests are applied
    /// before unit selections, and each side's enemy selection is resolved against the other team.
    /// </summary>
    public bool ReadTurn()
    {
        if (turnIndex >= turns.Count)
        {
            Debug.LogWarning("Replay index (" + turnIndex + ") past turn count(" + turns.Count + ")");
            return false;
        }
        var turn = turns[turnIndex];
        battle.RequestP1SoulSkill(turn.p1Turn.GetRequestedSoulSkill(battle.currentCombat.p1Team));
        battle.RequestP2SoulSkill(turn.p2Turn.GetRequestedSoulSkill(battle.currentCombat.p2Team));

        battle.currentCombat.p1Team.SelectedAllyUnit = turn.p1Turn.GetSelectedAllyUnit(battle.currentCombat.p1Team);
        battle.currentCombat.p1Team.SelectedEnemyUnit = turn.p1Turn.GetSelectedEnemyUnit(battle.currentCombat.p2Team);
        battle.currentCombat.p2Team.SelectedAllyUnit = turn.p2Turn.GetSelectedAllyUnit(battle.currentCombat.p2Team);
        battle.currentCombat.p2Team.SelectedEnemyUnit = turn.p2Turn.GetSelectedEnemyUnit(battle.currentCombat.p1Team);

        turnIndex++;
        return true;
    }

    /// <summary>
    /// Checks the turn ReadTurn will apply next without advancing it; past the end it returns
    /// false.
    /// </summary>
    public bool IsTimeUp()
    {
        if (turnIndex >= turns.Count)
        {
            return false;
        }
        var turn = turns[turnIndex];
        return turn.p1Turn.stageTimeUpTriggered || turn.p2Turn.stageTimeUpTriggered;
    }

    public void LogHistory()
    {
        Debug.Log("History");
        int i = 0;
        foreach (var turn in turns)
        {
            Debug.Log(i + ":" + turn.p1Turn + ":" + turn.p2Turn);
            i++;
        }
    }

    /// <summary>
    /// Only logs errors and changes nothing. It checks per-turn equality only when the counts
    /// match, which keeps c.turns[i] in range.
    /// </summary>
    public void ValidateEqual(BReplay c)
    {
        if (this.adventureLevel != c.adventureLevel)
        {
            Debug.LogError("ReplayValidation: adventureLevel != c.adventureLevel");
        }
        if (this.turns.Count != c.turns.Count)
        {
            Debug.LogError("ReplayValidation: adventureLevel != c.adventureLevel");
        }
        else
        {
            for (int i = 0; i < this.turns.Count; i++)
            {
                var pt1 = this.turns[i].p1Turn;
                var pt2 = c.turns[i].p1Turn;

                var pe1 = this.turns[i].p2Turn;
                var pe2 = c.turns[i].p2Turn;
                if (!this.turns[i].p1Turn.IsEqual(c.turns[i].p1Turn))
                {
                    Debug.LogError("ReplayValidation: p1Turn:" + i);
                }
                if (!this.turns[i].p2Turn.IsEqual(c.turns[i].p2Turn))
                {
                    Debug.LogError("ReplayValidation: p2Turn:" + i);
                }
            }
        }
        if (this.backgroundType != c.backgroundType)
        {
            Debug.LogError("ReplayValidation: backgroundType");
        }
        if (this.difficulty != c.difficulty)
        {
            Debug.LogError("ReplayValidation: difficulty");
        }
        if (this.controlLeftSide != c.controlLeftSide)
        {
            Debug.LogError("ReplayValidation: controlLeftSide");
        }
        if (this.adventureLevel != c.adventureLevel)
        {
            Debug.LogError("ReplayValidation: adventureLevel");
        }
    }
}
