/*
 * Test lobby screen that sets up one multiplayer controller, as host, client or random matchmaker,
 * each with a fixed three-stage test roster. Each start method hides both buttons, builds the
 * controller with six handlers hooked, fills a stage list and asks the controller to find a match.
 * The lobby's Update drives the controller each frame, and every hooked controller event becomes a
 * line in lblInfo. When the game is ready the controller is handed to SessionData and the
 * NewBattle scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BMultiplayerTestLobby : MonoBehaviour
{
    public DataAsset dataAsset;
    public Text lblInfo;
    public Button btnHost;
    public Button btnJoin;
    
    /// <summary>
    /// The one controller this lobby drives and unsubscribes from; set by each start method, null
    /// until then.
    /// </summary>
    private BMultiplayerController mp;

    /// <summary>
    /// Builds a fresh list holding a single initialised stage with the given units; AddStage does
    /// the same but appends to a list the caller owns.
    /// </summary>
    private List<StageDef> CreateTestStages(TeamMemberDef[] units)
    {
        List<StageDef> stages = new List<StageDef>();
        StageDef stage = new StageDef();
        stage.Init();
        stage.units.AddRange(units);
        stages.Add(stage);
        return stages;
    }
    
    private void AddStage(List<StageDef> stages, TeamMemberDef[] units)
    {
        StageDef stage = new StageDef();
        stage.Init();
        stage.units.AddRange(units);
        stages.Add(stage);
    }

    /// <summary>
    /// Pumps the controller once per frame; nothing happens before a start method has created it.
    /// </summary>
    void Update()
    {
        if (this.mp != null)
        {
            this.mp.Update();
        }
    }

    private void HideButtons()
    {
        this.btnHost.gameObject.SetActive(false);
        this.btnJoin.gameObject.SetActive(false);
    }

    public void StartHost()
    {
        // Hide Buttons
        this.HideButtons();

        this.mp = this.CreateController("Host");

        List<StageDef> stages = new List<StageDef>();
        
        // Host roster: stage one has a Fighter and a Pirate, stages two and three a single Pirate
        // and a single Archer.
        this.AddStage(stages, new TeamMemberDef[]
        {
            TeamMemberDef.CreateTestUnit(UnitCode.Fighter, 100, new SkillCode[]{SkillCode.Fighter_Strike, SkillCode.Fighter_HeroicStrike}, 0),
            TeamMemberDef.CreateTestUnit(UnitCode.Pirate, 200, new SkillCode[]{SkillCode.Pirate_BladeFlash, SkillCode.Pirate_Cannoneer}, 0, 2)
        });
        
        this.AddStage(stages, new TeamMemberDef[]
        {                                         
            TeamMemberDef.CreateTestUnit(UnitCode.Pirate, 200, new SkillCode[]{SkillCode.Pirate_BladeFlash, SkillCode.Pirate_Cannoneer}),
        });
        
        this.AddStage(stages, new TeamMemberDef[]
        {                                         
            TeamMemberDef.CreateTestUnit(UnitCode.Archer, 200, new SkillCode[]{SkillCode.Archer_Headshot, SkillCode.Archer_SwarmOfArrows}),
        });
        
        // Host and client share the debug match ID ABCXYZ, the host side passing isHost true and
        // the client false.
        this.mp.DebugFindMatch("Host", "HostID", 5, stages, isHost: true, debugMatchID: "ABCXYZ");
    }

    public void StartClient()
    {
        // Hide Buttons
        this.HideButtons();
       
        this.mp = this.CreateController("Client");
        
        List<StageDef> stages = new List<StageDef>();

        // The client roster uses different units from the host: Cleric, Mage, then Fighter, one
        // per stage.
        this.AddStage(stages, new TeamMemberDef[]
        {
            TeamMemberDef.CreateTestUnit(UnitCode.Cleric, 1, new SkillCode[]{SkillCode.Cleric_BludgeoningStrike, SkillCode.Cleric_Resurrect}, 0)
        });                                                                                                      
                                                                                                                 
        this.AddStage(stages, new TeamMemberDef[]                                                                
        {                                                                                                        
            TeamMemberDef.CreateTestUnit(UnitCode.Mage, 1, new SkillCode[]{SkillCode.Mage_Zap, SkillCode.Mage_RainOfFire}),
        });
        
        this.AddStage(stages, new TeamMemberDef[]
        {
            TeamMemberDef.CreateTestUnit(UnitCode.Fighter, 1, new SkillCode[]{SkillCode.Fighter_Strike, SkillCode.Fighter_HeroicStrike}),
        });
        
        this.mp.DebugFindMatch("Client", "ClientID", 5, stages, false, "ABCXYZ");
    }
    
    /// <summary>
    /// Subscribes the log, error, game-ready, turn, match-found and match-not-found handlers;
    /// OnDestroy removes exactly these six.
    /// </summary>
    private BMultiplayerController CreateController(string debugName)
    {
        var mp = new BMultiplayerController();
        mp.debugName = debugName;
        mp.OnLog += C_OnLog;
        mp.OnError += C_OnError;
        mp.OnGameReady += this.C_OnGameReady;
        mp.OnReceiveTurn += this.C_OnReceiveTurn;
        mp.OnMatchFound += C_OnMatchFound;
        mp.OnMatchNotFound += C_OnMatchNotFound;
        return mp;
    }
    
    void C_OnMatchNotFound(BMultiplayerController sender)
    {
        C_OnLog(sender, "###### C_OnMatchNotFound matchID");
    }
    
    void C_OnMatchCreated(BMultiplayerController sender, string matchID, int peerID)
    {
        C_OnLog(sender, "###### OnMatchCreated matchID:" + matchID + ". Peer: " + peerID);
    }
    
    void C_OnMatchFound(BMultiplayerController sender, string matchID, int peerID)
    {
        C_OnLog(sender, "###### OnMatchFound matchID: " + matchID + ".Peer: " + peerID);
    }
    
    void C_OnReceiveTurn(BMultiplayerController sender, BTurnData turn)
    {
        C_OnLog(sender, "###### OnReceiveTurn " + turn.ToString());
    }

    /// <summary>
    /// Unhooks the six handlers so a controller that outlives this object, such as one kept in
    /// SessionData after the scene change, stops calling into it.
    /// </summary>
    void OnDestroy()
    {
        if (this.mp != null)
        {
            this.mp.OnLog -= C_OnLog;
            this.mp.OnError -= C_OnError;
            this.mp.OnGameReady -= this.C_OnGameReady;
            this.mp.OnReceiveTurn -= this.C_OnReceiveTurn;
            this.mp.OnMatchFound -= C_OnMatchFound;
            this.mp.OnMatchNotFound -= C_OnMatchNotFound;
        }
    }

    private void C_OnTimeup(BMultiplayerController sender)
    {
        C_OnLog(sender, "###### Time up ");
    }

    private void C_OnGameOver(BMultiplayerController sender, bool won)
    {
        C_OnLog(sender, "###### Game Over " + (won ? "Won" : "Lost"));
    }

    /// <summary>
    /// Logs both players' data by role and by self/opponent view, then stores the controller in
    /// SessionData before loading NewBattle; the load replaces this scene, which destroys the lobby
    /// and triggers OnDestroy.
    /// </summary>
    private void C_OnGameReady(BMultiplayerController sender)
    {
        C_OnLog(sender, "###### Game Ready");
        C_OnLog(sender, "Host GD: " + sender.gameData.p1Data.ToString());
        C_OnLog(sender, "Client GD: " + sender.gameData.p2Data.ToString());
        C_OnLog(sender, "Self GD: " + sender.gameData.GetSelfData().ToString());
        C_OnLog(sender, "Opponent GD: " + sender.gameData.GetOpponentData().ToString());

        SessionData.Instance.SetMultiplayerController(sender);    
        UnityEngine.SceneManagement.SceneManager.LoadScene("NewBattle");
    }

    private void C_OnError(BMultiplayerController sender, string error)
    {
        C_OnLog(sender, "ERROR:" + error);
    }

    /// <summary>
    /// Prefixes the sender's debugName and appends a newline; for debugName Host and message ######
    /// Game Ready the label gains Host:###### Game Ready followed by a line break.
    /// </summary>
    private void C_OnLog(BMultiplayerController sender, string msg)
    {
        msg = sender.debugName + ":" + msg + "\n";
        lblInfo.text += msg;
    }
    
    /// <summary>
    /// Real matchmaking path with random IDs instead of the fixed debug ones.
    /// </summary>
    public void StartMatchmaker()
    {
        // Random.Range with ints excludes the upper bound, so IDs run from Rand0 to Rand9999 and
        // RandID0 to RandID9999.
        string uniqueUserID = "Rand" + Random.Range(0, 10000);
        string matchID = "RandID" + Random.Range(0, 10000);
        
        // Hide Buttons
        this.HideButtons();
        
        // The random user ID doubles as the controller's debugName, so its log lines start with
        // it.
        this.mp = this.CreateController(uniqueUserID);
        
        List<StageDef> stages = new List<StageDef>();
        
        this.AddStage(stages, new TeamMemberDef[]
        {
            TeamMemberDef.CreateTestUnit(UnitCode.Cleric, 3, new SkillCode[]{SkillCode.Cleric_BludgeoningStrike, SkillCode.Cleric_Resurrect}, 0)
        });                                                                                                      
                                                                                                                 
        this.AddStage(stages, new TeamMemberDef[]                                                                
        {                                                                                                        
            TeamMemberDef.CreateTestUnit(UnitCode.Mage, 1, new SkillCode[]{SkillCode.Mage_Zap, SkillCode.Mage_RainOfFire}),
        });
        
        this.AddStage(stages, new TeamMemberDef[]
        {
            TeamMemberDef.CreateTestUnit(UnitCode.Fighter, 1, new SkillCode[]{SkillCode.Fighter_Strike, SkillCode.Fighter_HeroicStrike}),
        });
        
        // Same roster as the client except the Cleric's second value is 3 rather than 1.
        this.mp.FindMatch(uniqueUserID, matchID, 5, stages);
    }
}
