/*
 * Keeps one client's link to a match relay for a two-player game and turns the relay's coded
 * messages into game events. ConnectToRelay builds the interface from the match data and starts an
 * asynchronous connect. The game must then call Update every frame: it sends keep-alive pings,
 * runs the latency, message and connection timers, and hands each received message to
 * OnReceiveByteArray. The send methods put turns, results and stage checks on the wire and record
 * the local side's copy in the shared game data. Once Destroy sets the destroyed flag, every entry
 * point does nothing.
 */
using System;
using System.IO;
using Renromex.EldeRix;
using UnityEngine;
using UnityEngine.Networking;

public class BMultiplayerRelay
{
    public event BMultiplayerRelay.ReceiveTurnDelegate OnReceiveTurn;

    public event BMultiplayerRelay.ErrorDelegate OnError;

    public event BMultiplayerRelay.LogDelegate OnLog;

    public event BMultiplayerRelay.GameOverDelegate OnGameOver;

    public event BMultiplayerRelay.BasicDelegate OnGameReady;

    public event BMultiplayerRelay.DisconnectedDelegate OnDisconnected;

    public event BMultiplayerRelay.DisconnectedDelegate OnTimeOut;

    /// <summary>
    /// Copies the four timing values from the product settings, so the 3-second field defaults
    /// never apply. The keep-alive interval is not overwritten and stays at 1 second.
    /// </summary>
    public BMultiplayerRelay()
    {
        this.latencyInterval = (float)SKUSettings.Instance.pvpConfig.LatencyTestInterval;
        this.baseLatencyTimeout = (float)SKUSettings.Instance.pvpConfig.LatencyTimeout;
        this.baseReceivedMessageTimeout = (float)SKUSettings.Instance.pvpConfig.MessageTimeout;
        this.connectTimeout = (float)SKUSettings.Instance.pvpConfig.ConnectionTimeout;
    }

    /// <summary>
    /// The message limit also allows for a full latency cycle. For example, a 3-second base, a
    /// 3-second latency timeout and a 3-second interval give 3 + (3 + 3) = 9 seconds.
    /// </summary>
    public float GetReceivedMessageTimeout()
    {
        return this.baseReceivedMessageTimeout + this.GetLatencyTimeout();
    }

    /// <summary>
    /// The timer is zeroed only when the setting actually changes. Calling again with the same
    /// value does not extend the current wait.
    /// </summary>
    public void EnableCheckRceivedMessageTimer(bool enabled)
    {
        if (this.checkRceivedMessageTimer != enabled)
        {
            this.checkRceivedMessageTimer = enabled;
            this.receivedMessageTimer = 0f;
        }
    }

    /// <summary>
    /// A latency update can arrive up to one interval late, so the interval is added. With 3 and 3,
    /// the limit is 6 seconds without an update.
    /// </summary>
    public float GetLatencyTimeout()
    {
        return this.baseLatencyTimeout + this.latencyInterval;
    }

    public void TriggerOnLog(string msg)
    {
        if (this.OnLog != null)
        {
            this.OnLog(msg);
        }
    }

    public void TriggerOnError(string err)
    {
        UnityEngine.Debug.Log("Relay error: " + err);
        if (this.OnError != null)
        {
            this.OnError(err);
        }
    }

    public void TriggerOnReceiveTurn(BTurnData turn)
    {
        if (this.OnReceiveTurn != null)
        {
            this.OnReceiveTurn(turn);
        }
    }

    /// <summary>
    /// Zeroes the message timer so the previous match's idle time is not carried over. A successful
    /// connect has no callback work; Update notices it through IsConnected. A failed connect is
    /// reported as an error unless Destroy ran first.
    /// </summary>
    public void ConnectToRelay(BMultiplayerGameData gameData)
    {
        this.receivedMessageTimer = 0f;
        this.TriggerOnLog(string.Concat(new object[]
        {
            "ConnectToRelay. IsHost:",
            gameData.isPlayer1,
            ", ip:",
            gameData.relayHostName,
            ", port:",
            gameData.relayPort
        }));
        this.gameData = gameData;
        this.nkGI = new EldeRixGameInterface(gameData.relayHostName, gameData.relayPort, gameData.matchID, gameData.GetPeerID());
        this.nkGI.LatencyCheckFrequencySeconds = this.latencyInterval;
        this.nkGI.LatencyUpdateEvent += new EldeRixGameInterface.LatencyUpdateEventHandler(this.NkGI_LatencyUpdateEvent);
        this.nkGI.Connect().Then(delegate
        {
            if (this.destroyed)
            {
                return;
            }
        }, delegate(Exception reason)
        {
            if (this.destroyed)
            {
                return;
            }
            this.TriggerOnError("NkGI " + reason);
        });
    }

    /// <summary>
    /// The latency timeout in Update is reset only here. The measurement values themselves are not
    /// used.
    /// </summary>
    private void NkGI_LatencyUpdateEvent(LatencyMeasurements latencyMeasurements)
    {
        this.lastLatencyTestTimer = 0f;
    }

    /// <summary>
    /// Sets the flag before disconnecting so that promise callbacks and later Update calls made
    /// during or after teardown return early. Nothing ever clears the flag, so an instance cannot
    /// be reused.
    /// </summary>
    public void Destroy()
    {
        this.destroyed = true;
        if (this.nkGI != null)
        {
            this.TriggerOnLog("TODO: BMultiplayerRelay::Destroy()");
            this.nkGI.LatencyUpdateEvent -= new EldeRixGameInterface.LatencyUpdateEventHandler(this.NkGI_LatencyUpdateEvent);
            this.nkGI.Disconnect();
            this.nkGI = null;
        }
    }

    private void TriggerTimeOut(bool selfDisconnected)
    {
        if (this.destroyed)
        {
            return;
        }
        if (this.OnTimeOut != null)
        {
            this.OnTimeOut(selfDisconnected);
        }
    }

    public void Update()
    {
        if (this.destroyed)
        {
            return;
        }
        // While connected, the latency, message and keep-alive work runs, and the connection
        // countdown is paused.
        if (this.nkGI != null && this.nkGI.IsConnected)
        {
            try
            {
                // The countdown starts at zero, so a ping goes out on the first connected frame
                // and then once every keepAliveInterval seconds. The payload is the 4 bytes of the
                // current real time.
                this.keepAliveCountdown -= Time.deltaTime;
                if (this.keepAliveCountdown < 0f)
                {
                    this.nkGI.Send(new Message("KS", BitConverter.GetBytes(Time.realtimeSinceStartup)));
                    this.keepAliveCountdown = this.keepAliveInterval;
                }
                this.lastLatencyTestTimer += Time.deltaTime;
                if (this.lastLatencyTestTimer > this.GetLatencyTimeout())
                {
                    this.TriggerTimeOut(true);
                }
                // The limit is checked before the timer is incremented. When it is exceeded, this
                // frame returns before reading any queued messages.
                if (this.checkRceivedMessageTimer)
                {
                    if (this.receivedMessageTimer > this.GetReceivedMessageTimeout())
                    {
                        UnityEngine.Debug.Log("Timed out");
                        this.TriggerTimeOut(false);
                        return;
                    }
                    this.receivedMessageTimer += Time.deltaTime;
                }
                Message[] messages = this.nkGI.Update(Time.deltaTime);
                foreach (Message message in messages)
                {
                    this.OnReceiveByteArray(message.Code, message.GetBytes());
                }
                return;
            }
            catch (Exception ex)
            {
                if (ex is IOException)
                {
                    IOException ioException = ex as IOException;
                    if (ioException.InnerException != null && ioException.InnerException.Message.Contains("closed by the remote host") && this.OnDisconnected != null)
                    {
                        this.OnDisconnected(true);
                    }
                }
                this.TriggerOnError(ex.ToString());
                return;
            }
        }
        // This counts down only while the interface exists but is not connected. The check for
        // zero or more means it fires only once, when the value drops below zero. A negative
        // configured value turns it off entirely.
        if (this.nkGI != null && this.connectTimeout >= 0f)
        {
            this.connectTimeout -= Time.deltaTime;
            if (this.connectTimeout < 0f)
            {
                UnityEngine.Debug.Log("Connection timed out");
                this.TriggerTimeOut(false);
            }
        }
    }

    private void SendGameData(GIShareGameData data)
    {
        if (this.destroyed)
        {
            return;
        }
        try
        {
            this.nkGI.Send(new Message("GM", data.WriteBinary()));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
    }

    /// <summary>
    /// Dispatches each incoming message by its short code. Some codes raise events here; others
    /// only update the shared game data.
    /// </summary>
    private void OnReceiveByteArray(string msgCode, byte[] data)
    {
        if (this.destroyed)
        {
            return;
        }
        this.TriggerOnLog("OnReceiveByteArray: " + msgCode);
        //don't reset the received message timer for the ECHO and KS messages; use the ones that contain game state data
        if (msgCode != "ECHO" && msgCode != "KS")
        {
            this.receivedMessageTimer = 0f;
        }

        // The peer's arrival prompts this side to send its own player data.
        if (msgCode == "PCM")
        {
            this.peerConnected = true;
            this.SendGameData(this.gameData.GetSelfData());
        }
        else if (msgCode == "GM")
        {
            this.gameData.SetOpponentData(GIShareGameData.FromBinary(data));
            this.TriggerOnLog("enemyData " + this.gameData.GetOpponentData());
            // Replies with this side's data if the peer's arrival message was never seen, so both
            // sides end up with each other's data. OnGameReady is raised for every game-data
            // message received.
            if (!this.peerConnected)
            {
                this.SendGameData(this.gameData.GetSelfData());
            }
            if (this.OnGameReady != null)
            {
                this.OnGameReady();
            }
        }
        else if (msgCode == "T")
        {
            // Stores the turn in the game data before raising the event, so handlers can already
            // see it there.
            BTurnData bturnData = new BTurnData(data);
            this.receivedTurnCount++;
            this.gameData.PushOpponentTurn(bturnData);
            this.TriggerOnReceiveTurn(bturnData);
        }
        else if (msgCode == "W")
        {
            // A remote result leads to game over only if the local result is already set;
            // CheckGameOver makes that decision.
            this.remoteCompletedGame = true;
            this.remoteWonGame = true;
            this.CheckGameOver();
        }
        else if (msgCode == "L")
        {
            this.remoteCompletedGame = true;
            this.remoteWonGame = false;
            this.CheckGameOver();
        }
        else if (msgCode == "V")
        {
            // Data from the opponent goes into the opponent's slot. Player 1 stores it as p2 data,
            // and player 2 stores it as p1 data.
            BMultiplayerValidationData validationData = BMultiplayerValidationData.FromBinary(data);
            if (this.gameData.isPlayer1)
            {
                this.gameData.p2EndStageValidationData = validationData;
            }
            else
            {
                this.gameData.p1EndStageValidationData = validationData;
            }
        }
        else if (msgCode == "DC")
        {
            // A DC message from the relay is reported as the other side disconnecting (false).
            if (this.OnDisconnected != null)
            {
                this.OnDisconnected(false);
            }
        }
        else if (msgCode != "ECHO")
        {
            if (msgCode == "TEST")
            {
                UnityEngine.Debug.Log("TEST VALID");
            }
            else if (msgCode != "KS")
            {
                UnityEngine.Debug.LogError("Unknown code: " + msgCode);
            }
        }
    }

    public bool IsGameOver()
    {
        return this.remoteCompletedGame && this.localCompletedGame;
    }

    /// <summary>
    /// Records the local result before sending, so CheckGameOver sees it even if the send fails.
    /// </summary>
    public void WonGame()
    {
        if (this.destroyed)
        {
            return;
        }
        this.localCompletedGame = true;
        this.localWonGame = true;
        try
        {
            this.nkGI.Send(new Message("W", new byte[1]));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
        this.CheckGameOver();
    }

    public void LostGame()
    {
        if (this.destroyed)
        {
            return;
        }
        this.localCompletedGame = true;
        this.localWonGame = false;
        try
        {
            this.nkGI.Send(new Message("L", new byte[1]));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
        this.CheckGameOver();
    }

    /// <summary>
    /// Raises OnGameOver when the second of the two results arrives, whichever side that is. For
    /// example, calling WonGame first raises nothing; a later "L" from the opponent completes both
    /// sides and raises OnGameOver(true).
    /// </summary>
    private void CheckGameOver()
    {
        if (this.destroyed)
        {
            return;
        }
        if (this.IsGameOver())
        {
            if (this.OnGameOver != null)
            {
                this.OnGameOver(this.localWonGame);
            }
        }
    }

    /// <summary>
    /// Stores this side's copy in its own slot, the reverse of the slot used for a received V
    /// message.
    /// </summary>
    public void SendEndStageValidationData(BMultiplayerValidationData data)
    {
        if (this.destroyed)
        {
            return;
        }
        if (this.gameData.isPlayer1)
        {
            this.gameData.p1EndStageValidationData = data;
        }
        else
        {
            this.gameData.p2EndStageValidationData = data;
        }
        try
        {
            this.nkGI.Send(new Message("V", data.WriteBinary()));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
    }

    /// <summary>
    /// The turn is stored locally even if the send below fails.
    /// </summary>
    public void SendTurn(BTurnData turn)
    {
        if (this.destroyed)
        {
            return;
        }
        this.gameData.PushSelfTurn(turn);
        this.sendTurnCount++;
        try
        {
            this.nkGI.Send(new Message("T", turn.Pack()));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
    }

    public void TestConnection()
    {
        if (this.destroyed)
        {
            return;
        }
        try
        {
            this.nkGI.Send(new Message("TEST", new byte[0]));
        }
        catch (Exception ex)
        {
            this.TriggerOnError("NkGI " + ex.ToString());
        }
    }

    /// <summary>
    /// Counts seconds since the last game-state message. Update advances it, and OnReceiveByteArray
    /// resets it for every code except ECHO and KS.
    /// </summary>
    public float receivedMessageTimer;

    public float baseReceivedMessageTimeout = 3f;

    private bool checkRceivedMessageTimer = true;

    public bool destroyed;

    /// <summary>
    /// Seconds since the last latency update. Update compares it against GetLatencyTimeout.
    /// </summary>
    private float lastLatencyTestTimer;

    private float baseLatencyTimeout = 3f;

    private float latencyInterval = 3f;

    private float keepAliveInterval = 1f;

    private float keepAliveCountdown;

    private float connectTimeout = 3f;

    private float debugLatencyCountdown;

    public EldeRixGameInterface nkGI;

    /// <summary>
    /// Set when a PCM message arrives. It decides whether receiving GM data needs a reply.
    /// </summary>
    private bool peerConnected;

    public BMultiplayerGameData gameData;

    /// <summary>
    /// The local and remote result fields together drive IsGameOver. Nothing resets them within one
    /// instance.
    /// </summary>
    public bool localCompletedGame;

    public bool localWonGame;

    public bool remoteCompletedGame;

    public bool remoteWonGame;

    private int receivedTurnCount;

    private int sendTurnCount;

    public delegate void ReceiveTurnDelegate(BTurnData turn);

    public delegate void ErrorDelegate(string errMsg);

    public delegate void LogDelegate(string msg);

    public delegate void GameOverDelegate(bool won);

    public delegate void BasicDelegate();

    /// <summary>
    /// True means this client's own connection is at fault; false means the other side's.
    /// </summary>
    public delegate void DisconnectedDelegate(bool selfDisconnected);

    public delegate void StateDelegate(BMultiplayerState state);
}
