/*
 * Runs one online match from matchmaking to teardown. FindMatch queues the player with the
 * matchmaking service, and its callback either reports failure or stores the relay address and
 * calls MatchFound, which builds a relay and connects it. Relay events come back out as this
 * controller's own events, with the controller as sender, and errors, time-outs and game over tear
 * the relay down through DestroyAll. Turns collect in two per-player queues in gameData: callers
 * check TurnReady for the current stage, then DequeueCurrentTurn drops the head of both queues.
 * The destroyed and canceling flags carry state from CancelSearch and DestroyAll into the
 * asynchronous matchmaking callback, and Update must be called each frame to drive the relay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Renromex.Framework.Utils;


public class BMultiplayerController
{
    public string debugName;
    
    public delegate void MatchFoundDelegate(BMultiplayerController sender, string matchID, int peerID);
	public delegate void StartGameDelegate(BMultiplayerController sender, string matchID, int peerID);
	public delegate void ErrorDelegate(BMultiplayerController sender, string error);
	public delegate void TimeupDelegate(BMultiplayerController sender);

    public delegate void CancelDelegate(BMultiplayerController sender);
	public delegate void MatchNotFoundDelegate(BMultiplayerController sender);
	public delegate void BasicDelegate(BMultiplayerController sender);
    public delegate void ReceiveTurnDelegate(BMultiplayerController sender, BTurnData turn);
	public delegate void GameOverDelegate(BMultiplayerController sender, bool won);
	public delegate void LogDelegate(BMultiplayerController sender, string msg);
    public delegate void DisconnectedDelegate(BMultiplayerController sender, bool self);

    public event MatchFoundDelegate OnMatchFound;
    public event ErrorDelegate OnError;
    public event CancelDelegate OnCancel;
    public event MatchNotFoundDelegate OnMatchNotFound;
    public event BasicDelegate OnGameReady;
	public event ReceiveTurnDelegate OnReceiveTurn;
	public event GameOverDelegate OnGameOver;
	public event LogDelegate OnLog;
    public event DisconnectedDelegate OnDisconnected;

    public TKProfile Profile { get { return NKDontDestroySingleton<TKProfileService>.getSingleton().Player; } }

    /// <summary>
    /// Set by DestroyAll and by the cancel paths; once true, a late matchmaking reply is ignored.
    /// </summary>
    public bool destroyed;

	/// <summary>
	/// When true, SendTurn stores the turn locally instead of sending it through the relay.
	/// </summary>
	public bool aiMode = false;

    public bool clickedWizardsChosenButton = false;

    // Temp placeholder for server data
    public List<WizardsChosenTeam> wizardsChosenTeams = null;

    public BMultiplayerGameData gameData;
    public BMultiplayerRelay relay;


    /// <summary>
    /// Sends randIndex plus the HP of every unit of the winning team, in unit order, through the
    /// relay, so a relay must already exist.
    /// </summary>
    public void SendEndStageValidationData(int randIndex, BTeamModel winningTeam)
    {
        BMultiplayerValidationData data = new BMultiplayerValidationData();
        data.randIndex = randIndex;
        data.winningTeamHP = new List<int>();

        foreach (BUnitModel unit in winningTeam.units)
        {
            data.winningTeamHP.Add(unit.hp);
        }

        relay.SendEndStageValidationData(data);
    }

    /// <summary>
    /// Tier is chosen from the player's lordLevel, truncated to int.
    /// </summary>
    public BattleTierData GetTierData()
    {
        return DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
    }

	
	/// <summary>
	/// True from the FindMatch call until its callback runs; CancelSearch uses it to choose between
	/// asking the service to cancel and tearing down at once.
	/// </summary>
	bool searchingForMatch = false;

    /// <summary>
    /// Remembered so CancelSearch can rebuild the same bucket name the search used.
    /// </summary>
    int searchKeeperLevel = 0;
    bool canceling = false;

    /// <summary>
    /// Drops every turn whose stageIndex is below the given stage from both queues. The i-- after
    /// RemoveAt keeps the index on the element that shifted into the freed slot. For example,
    /// stages [1,1,2] with stageIndex 2 remove index 0 twice and leave [2].
    /// </summary>
    public void ConsumeOldMessages(int stageIndex)
    {
        for (var i = 0; i < gameData.p1TurnQueue.Count; i++)
        {
            if (gameData.p1TurnQueue[i].stageIndex < stageIndex)
            {
                Debug.Log("Turn consumed");
                gameData.p1TurnQueue.RemoveAt(i);
                i--;
            }
        }

        for (var i = 0; i < gameData.p2TurnQueue.Count; i++)
        {
            if (gameData.p2TurnQueue[i].stageIndex < stageIndex)
            {
                Debug.Log("Turn consumed");
                gameData.p2TurnQueue.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// True only when both players still hold at least one turn after stale turns are dropped; a
    /// turn queued for a later stage also counts.
    /// </summary>
    public bool TurnReady(int stageIndex)
    {
        ConsumeOldMessages(stageIndex);
        return gameData.p1TurnQueue.Count > 0 && gameData.p2TurnQueue.Count > 0;
    }

    /// <summary>
    /// Throws if either queue is empty, so call it only after TurnReady returned true.
    /// </summary>
    public void DequeueCurrentTurn()
    {
        gameData.p1TurnQueue.RemoveAt(0);
        gameData.p2TurnQueue.RemoveAt(0);
    }

    /// <summary>
    /// Tears down first, so OnError handlers already see relay as null.
    /// </summary>
    public void TriggerOnError(string error)
    {
        DestroyAll();
        
        if (OnError != null)
            OnError(this, error);
    }

    /// <summary>
    /// Skips matchmaking entirely: isHost maps to peer 0, otherwise peer 1, and no relay address is
    /// set here.
    /// </summary>
    public void DebugFindMatch(string playerName, string userID, int keeperLevel, List<StageDef> playerStages, bool isHost, string debugMatchID = "ABCXYZ")
    {
        gameData = new BMultiplayerGameData(playerName, userID, keeperLevel, playerStages);
        gameData.matchID = debugMatchID;
        MatchFound (gameData.matchID, isHost ? 0 : 1);
    }

    private static global::Renromex.LiNK.Action<bool>.Callback cancelCallback;
    
    /// <summary>
    /// For example, tier 3 gives "PVP_3_" + build version + "v3", so players are matched only
    /// within the same tier and build.
    /// </summary>
    public string GetBucketName(int keeperLevel)
    {
        int tierNum = DataAsset.Instance.def.formulas.GetBattleTierData(keeperLevel).tierNumber;

        return "PVP_" + tierNum + "_" + BuildInfoSettings.Instance.BuildVersion + "v3";
    }

	/// <summary>
	/// The keeper level doubles as the matchmaking score, and the guild ID is sent as a one-element
	/// array, or null when the player has no guild.
	/// </summary>
	public void FindMatch(string playerName, string userID, int keeperLevel, List<StageDef> playerStages)
	{
		gameData = new BMultiplayerGameData(playerName, userID, keeperLevel, playerStages);
        searchKeeperLevel = keeperLevel;

        string bucketName = GetBucketName(keeperLevel);
        int score = keeperLevel;

        Debug.Log("FindMatch(bucketName=" + bucketName + ", score=" + score + ")");
            
            searchingForMatch = true;

            string guildID = Secure.PlayerProfile.Instance.guildData.guildID;

            Profile.LiNKAccount.Matchmaking_Play.Call(
                bucketName,
                score,
                guildID == null ?
                    null :
                    new string[] { guildID },
                delegate(Renromex.LiNK.Errors.HttpError findError, Renromex.LiNK.DataModels.MatchModel response)
                {
                    // Checked before destroyed, so a reply arriving after CancelSearch ends the
                    // search with OnCancel instead of starting a match.
                    if (canceling)
                    {
                        destroyed = true;
                    
                        DestroyRelay();

                        if (OnCancel != null)
                            OnCancel(this);
                        return;
                    }

                    if (destroyed)
                        return;

                    searchingForMatch = false;

                    if (findError != null)
                    {
                        Debug.Log("FindMatch: Error: " + findError);

                        // Any error whose text contains "timeout", in any case, counts as no match
                        // found; every other error is passed on as OnError. No relay exists yet at
                        // this point.
                        if (findError.ToString().ToLower().Contains("timeout"))
                        {
                            if (OnMatchNotFound != null)
                                OnMatchNotFound(this);
                        }
                        else
                        {
                            if (OnError != null)
                                OnError(this, findError.ToString());
                        }
                    }
                    else
                    {
                        // The relay address comes from the response metadata keys relay_server_ip
                        // and relay_server_port.
                        var metadata = (JObject)response.metadata;

                        string ip = (string)metadata["relay_server_ip"];
                        int port = (int)metadata["relay_server_port"];

                        gameData.relayHostName = ip;
                        gameData.relayPort = port;

                        // playerLocalID 1 becomes peer 0; any other value becomes peer 1.
                        int peerID = response.playerLocalID == 1 ? 0 : 1;

                        Debug.Log("FindMatch: Found: " + response.matchID + ", peer:" + peerID+ ", ip:" + ip + ", port:" + port);
                        
                        // Raised before MatchFound, so handlers run before gameData.matchID is set
                        // and before the relay is created.
                        if (OnMatchFound != null)
                            OnMatchFound(this, response.matchID, peerID);

                        MatchFound(response.matchID, peerID);
                    }
                } );
            
	}

	/// <summary>
	/// If a search is pending, asks the service to cancel and leaves teardown and OnCancel to the
	/// FindMatch callback, which sees canceling. Otherwise it tears down and raises OnCancel at
	/// once. The result of the cancel call itself is ignored.
	/// </summary>
	public void CancelSearch()
	{
        canceling = true;

        if (searchingForMatch)
        {   
            string bucketName = GetBucketName(searchKeeperLevel);
            int score = searchKeeperLevel;

            Debug.Log ("Matchmaking_Cancel()");

            Profile.LiNKAccount.Matchmaking_Cancel.Call(
                bucketName,
                null,
                delegate(Renromex.LiNK.Errors.HttpError findError, bool response)
                {
                } );

            searchingForMatch = false;
        }
        else
        {
            destroyed = true;

            DestroyRelay();
            
            if (OnCancel != null)
                OnCancel(this);
        }
	}

	/// <summary>
	/// Safe to call repeatedly, because DestroyRelay does nothing once relay is null.
	/// </summary>
	public void DestroyAll()
	{
        destroyed = true;

		Debug.Log ("BMultiplayerController::DestroyAll()");

		DestroyRelay();
	}

    void MatchFound(string matchID, int peerID)
    {
        // Connected is told whether this side is peer 1.
        gameData.Connected(peerID == 1);
        gameData.matchID = matchID;

        CreateRelay();
    }

    public void TriggerDisconnected(bool selfDisconnected)
    {
        if (OnDisconnected != null)
            OnDisconnected(this, selfDisconnected);
    }


	public void GameOver (bool won)
	{
		if (relay != null)
		{
			if (won) relay.WonGame(); else relay.LostGame();
		}
	}
	

	/// <summary>
	/// Handlers are attached before ConnectToRelay, so events raised while connecting are caught.
	/// DestroyRelay removes exactly this set.
	/// </summary>
	void CreateRelay()
	{
		relay = new BMultiplayerRelay();
            
		relay.OnError += Controller_OnError;
		relay.OnGameReady += Relay_OnGameReady;
		relay.OnGameOver += Relay_OnGameOver;
		relay.OnReceiveTurn += Relay_OnReceiveTurn;
		relay.OnLog += Controller_OnLog;
		relay.OnDisconnected += Relay_OnDisconnected;
        relay.OnTimeOut += Relay_OnTimeOut;

        relay.ConnectToRelay(gameData);
	}

    /// <summary>
    /// A time-out reports the disconnect and then tears down, whereas a plain disconnect leaves the
    /// relay in place.
    /// </summary>
    void Relay_OnTimeOut(bool selfDisconnected)
    {
        TriggerDisconnected(selfDisconnected);
        DestroyAll();
        //Handled up stream
    }

    void Relay_OnDisconnected(bool selfDisconnected)
    {
        TriggerDisconnected(selfDisconnected);
        //Handled up stream
    }

	void Relay_OnGameReady()
	{
		if (OnGameReady != null)
			OnGameReady(this);
	}

	void Controller_OnLog(string msg)
	{
		if (OnLog != null)
			OnLog(this, msg);
	}

	public void Log(string msg)
	{
		Controller_OnLog (msg);
	}

	public void StartStage()
	{
		gameData.StartStage ();
	}

	/// <summary>
	/// Queues the turn as the opponent's without using the relay.
	/// </summary>
	public void SendAITurn(BTurnData turn)
	{
		gameData.PushOpponentTurn( turn );
	}

    /// <summary>
    /// In AI mode, pushes the turn to this player's queue and returns the head of that queue.
    /// Online, it returns null when there is no relay, when the turn is null or when relay.SendTurn
    /// throws; otherwise it returns the head of this player's queue.
    /// </summary>
    public BTurnData SendTurn(BTurnData turn)
    {
		if( aiMode )
		{
			gameData.PushSelfTurn( turn );

			return gameData.PeekSelfTurn ();
		}
		else
		{
            try
            {
                if (relay == null)
                {
                    return null;
                }
                if (turn == null)
                {
                    return null;
                }
                    
			    relay.SendTurn( turn );
            }
            catch (Exception)
            {
                return null;
            }

            return gameData.PeekSelfTurn();
		}
    }
	
	void Relay_OnReceiveTurn( BTurnData turn )
	{
		if (OnReceiveTurn != null)
			OnReceiveTurn (this, turn);
	}

	/// <summary>
	/// Listeners hear the result before the relay is torn down.
	/// </summary>
	void Relay_OnGameOver( bool won )
	{
        if( OnGameOver != null )
			OnGameOver (this, won);

		DestroyAll();
	}

	
	/// <summary>
	/// Unsubscribes all seven handlers before Destroy, so late relay events no longer reach this
	/// controller. Nulling relay stops Update and SendTurn from using it.
	/// </summary>
	void DestroyRelay()
	{
		if( relay != null )
		{
			relay.OnError -= Controller_OnError;
			relay.OnGameReady -= Relay_OnGameReady;
			relay.OnGameOver -= Relay_OnGameOver;
			relay.OnReceiveTurn -= Relay_OnReceiveTurn;
			relay.OnLog -= Controller_OnLog;
			relay.OnDisconnected -= Relay_OnDisconnected;
            relay.OnTimeOut -= Relay_OnTimeOut;
			relay.Destroy();
			relay = null;
		}
	}

	/// <summary>
	/// TriggerOnError already calls DestroyAll, so the second call finds relay null and only sets
	/// destroyed again.
	/// </summary>
	void Controller_OnError(string error)
	{
        TriggerOnError(error);
		
		DestroyAll();
	}

    /// <summary>
    /// Forwards the per-frame tick only while a relay exists.
    /// </summary>
    public void Update()
    {
		if( relay != null )
			relay.Update();
    }
}
