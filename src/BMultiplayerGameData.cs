/*
 * Holds the shared state of a two-player match: the relay endpoint, the match ID, each player's
 * game data, a queue of turn data per player and end-of-stage validation snapshots. The
 * constructor prepares this peer's setup data with a random seed and background. Connected then
 * stores that data as player 1 or player 2 data according to the role. The isPlayer1 flag routes
 * every Self and Opponent accessor to the matching p1 or p2 field. Turns are appended to the end
 * of a queue and read from index 0, StartStage empties both queues, and Validate compares both
 * players' end-of-stage data once both are present.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BMultiplayerGameData
{
    public string relayHostName;
    public int relayPort;

    public BMultiplayerValidationData p1EndStageValidationData;
    public BMultiplayerValidationData p2EndStageValidationData;

    public string matchID;

    public GIShareGameData p1Data;
    public GIShareGameData p2Data;

    public List<BTurnData> p1TurnQueue = new List<BTurnData>();
    public List<BTurnData> p2TurnQueue = new List<BTurnData>();

    public bool startNextStage;

    /// <summary>
    /// Stays at 2 unless the constructor sees exactly one stage, or logs an error for an unexpected
    /// stage count.
    /// </summary>
    public int mpBestOutOf = 2;

    /// <summary>
    /// Defaults to false, so until Connected runs every Self accessor maps to player 2.
    /// </summary>
    public bool isPlayer1; // for connecting peers, so we know who is who

    public GIShareGameData setupData; // used temporarily to share setup data

    /// <summary>
    /// Stage count picks mpBestOutOf: 1 stage gives 1, 3 stages gives 2, and any other count logs
    /// an error and keeps the default of 2.
    /// </summary>
    public BMultiplayerGameData(string playerName, string userID, int keeperLevel, List<StageDef> playerStages)
    {
        setupData = new GIShareGameData();
        setupData.stages = playerStages;
        setupData.userName = playerName;
        setupData.userID = userID;
        setupData.keeperLevel = keeperLevel;

        // The int overload of Random.Range excludes the upper bound, so the seed falls in 0 to
        // int.MaxValue minus 1.
        setupData.randSeed = UnityEngine.Random.Range(0, int.MaxValue);
        setupData.backgroundType = DataAsset.Instance.def.GetRandomPvPBackground();

        if (playerStages.Count == 1)
        {
            mpBestOutOf = 1;
        }
        else if (playerStages.Count == 3)
        {
            mpBestOutOf = 2;
        }
        else
        {
            UnityEngine.Debug.LogError("Invalid number of stages: " + playerStages.Count);
        }

        // When the debug setting is on, setupData is replaced by the object Rebuild returns.
        if (BDebugSettings.EnableRepackMPLocalTeam)
        {
            setupData = setupData.Rebuild();
        }
    }

    public bool CanValidate()
    {
        return (p1EndStageValidationData != null) && (p2EndStageValidationData!= null);
    }

    /// <summary>
    /// Gives three outcomes: null when both snapshots exist and are equal, the two snapshots joined
    /// by " != " when they differ, and a fixed reminder when either one is still missing.
    /// </summary>
    public string Validate()
    {
        if(CanValidate())
        {
            if (!p1EndStageValidationData.IsEqual(p2EndStageValidationData))
            {
                return p1EndStageValidationData.ToString() + " != " + p2EndStageValidationData.ToString();
            }
            return null;
        }
        return "Call CanValidate() first";
    }

    /// <summary>
    /// After this runs, CanValidate stays false until both players' snapshots are assigned again.
    /// </summary>
    public void ResetValidation()
    {
        p1EndStageValidationData = null;
        p2EndStageValidationData = null;
    }

    /// <summary>
    /// Reads player 1's seed whatever this peer's role is. p1Data must already be set, or this
    /// throws NullReferenceException.
    /// </summary>
    public int GetRandSeed()
    {
        return p1Data.randSeed;
    }


    /// <summary>
    /// Needs at least one turn in each queue, because index 0 on an empty list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void StartStageReset()
    {
        p1TurnQueue[0].StartStageReset();
        p2TurnQueue[0].StartStageReset();
    }

    public GIShareGameData GetSelfData()
    {
        return (isPlayer1) ? p1Data : p2Data;
    }

    public GIShareGameData GetOpponentData()
    {
        return (isPlayer1) ? p2Data : p1Data;
    }

    public void SetSelfData(GIShareGameData data)
    {
        if (isPlayer1)
            p1Data = data;
        else
            p2Data = data;
    }

    public void SetOpponentData(GIShareGameData data)
    {
        if (isPlayer1)
            p2Data = data;
        else
            p1Data = data;
    }

    public void StartStage()
    {
        p1TurnQueue.Clear();
        p2TurnQueue.Clear();
    }

    /// <summary>
    /// Returns null for an empty queue instead of throwing.
    /// </summary>
    public BTurnData PeekP1Turn()
    {
        return p1TurnQueue.Count > 0 ? p1TurnQueue[0] : null;
    }

    public BTurnData PeekP2Turn()
    {
        return p2TurnQueue.Count > 0 ? p2TurnQueue[0] : null;
    }

    /// <summary>
    /// True only when both players have at least one queued turn.
    /// </summary>
    public bool TurnsReady()
    {
        return (p1TurnQueue.Count > 0) && (p2TurnQueue.Count > 0);
    }

    public BTurnData PeekSelfTurn()
    {
        if (isPlayer1)
            return p1TurnQueue.Count > 0 ? p1TurnQueue[0] : null;
        else
            return p2TurnQueue.Count > 0 ? p2TurnQueue[0] : null;
    }

    public BTurnData PeekOpponentTurn()
    {
        if (isPlayer1)
            return p2TurnQueue.Count > 0 ? p2TurnQueue[0] : null;
        else
            return p1TurnQueue.Count > 0 ? p1TurnQueue[0] : null;
    }

    /// <summary>
    /// New turns go to the end, while the peeks read index 0, so the earliest pushed turn is the
    /// one peeked.
    /// </summary>
    public void PushSelfTurn(BTurnData turn)
    {
        if (isPlayer1)
            p1TurnQueue.Add(turn);
        else
            p2TurnQueue.Add(turn);
    }

    public void PushOpponentTurn(BTurnData turn)
    {
        if (isPlayer1)
            p2TurnQueue.Add(turn);
        else
            p1TurnQueue.Add(turn);
    }

    /// <summary>
    /// Gives 1 for player 1 and 2 otherwise.
    /// </summary>
    public int GetPeerID()
    {
        return (isPlayer1) ? 1 : 2;
    }

    /// <summary>
    /// Records this peer's role and files the constructor's setupData into its own slot. The
    /// opponent's slot is left for SetOpponentData.
    /// </summary>
    public void Connected(bool isPlayer1)
    {
        this.isPlayer1 = isPlayer1;

        if (isPlayer1)
        {
            p1Data = setupData;
        }
        else
        {
            p2Data = setupData;
        }
    }
}
