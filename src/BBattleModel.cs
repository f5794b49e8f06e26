/*
 * Runs a battle as two combat models: currentCombat advances the real game, and futureCombat is
 * re-cloned from it and simulated up to futureTurns turns ahead. Setup must run first. It
 * configures both models, gives them one shared random seed in single-player and hands the battle
 * to the replay. StartNextStage and StartNextTurn then advance play, and each turn is either
 * recorded into the replay or read back from it. Soul skill requests from both sides are stored on
 * currentCombat and checked before every turn. A separate weighted random pick chooses which soul
 * skill the AI waits to use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BBattleModel
{
    private bool refreshFuture;

    public BCommandManager commandManager;

    public BCombatModel currentCombat;
    /// <summary>
    /// Simulation copy rebuilt from currentCombat by Clone; its history holds the turns predicted
    /// ahead of the real combat.
    /// </summary>
    public BCombatModel futureCombat;

    /// <summary>
    /// How many turns StartFutureTurns simulates ahead of currentCombat.
    /// </summary>
    public int futureTurns = 5;

    public bool isMultiplayer;

    /// <summary>
    /// True when the local player controls P1, the left side; it decides which request sets the
    /// countdown and which one RequestingOwnSoulSkill reports.
    /// </summary>
    public bool controlLeftSide;

    /// <summary>
    /// Set to 2 when the local side posts a soul skill request and lowered by one per
    /// StartNextTurn: 2 becomes 1 on the next turn and 0 on the one after.
    /// </summary>
    public int postedSoulSkillRequestCountdown;

    public BReplay replay;

    /// <summary>
    /// The soul skill the AI has picked to use once it has enough soul points; UsedAISoulSkill
    /// clears it.
    /// </summary>
    public BSoulSkillModel aiSoulSkill;

    public BBattleModel()
    {
        currentCombat = new BCombatModel();
        futureCombat = new BCombatModel();
    }

    /// <summary>
    /// Weighted pick among living units with a soul skill, using each unit's aiSoulSkillChance as
    /// its weight. When no living unit has a soul skill, aiSoulSkill is left unchanged.
    /// </summary>
    private void SetNextAISoulSkill(BTeamView aiTeam)
    {
        // Count all soul points for all units
        float totalSoulChances = 0f;
        foreach (BUnitView unitView in aiTeam.units)
        {
            BUnitModel unit = unitView.unitModel;

            if (unit.IsAlive() &&
                (unit.soulSkill != null)
               )
            {
                totalSoulChances += unit.teamMember.aiSoulSkillChance;
            }
        }

        // Draws from currentCombat.random, so the pick follows the combat's seeded sequence.
        float currentSoulIdx = this.currentCombat.random.Range(0f, totalSoulChances);
        totalSoulChances = 0f;
        foreach (BUnitView unitView in aiTeam.units)
        {
            BUnitModel unit = unitView.unitModel;

            if (unit.IsAlive() &&
                (unit.soulSkill != null)
               )
            {
                totalSoulChances += unit.teamMember.aiSoulSkillChance;
                // Running sum walk: with chances 1 and 3 the total is 4, and a draw of 2.5 passes
                // the first unit (sum 1) and picks the second (sum 4).
                if (currentSoulIdx < totalSoulChances)
                {
                    this.aiSoulSkill = unit.soulSkill;
                    break;
                }
            }
        }
    }

    public void UsedAISoulSkill()
    {
        // Clearing the pick makes the next GetAISoulSkill call choose a new skill.
        this.aiSoulSkill = null;
    }

    // Returns null if not
    public BSoulSkillModel GetAISoulSkill(BTeamView aiTeam)
    {
        // Validate
        if ((this.aiSoulSkill != null) &&
            (!this.aiSoulSkill.owner.IsAlive())
            )
        {
            // A skill whose owner has died is dropped so that a living unit can be chosen below.
            this.aiSoulSkill = null;
        }

        if (this.aiSoulSkill == null)
        {
            // If no living unit has a soul skill, nothing is chosen and the method returns null.
            this.SetNextAISoulSkill(aiTeam);
            if (this.aiSoulSkill == null)
            {
                return null;
            }
        }

        // The skill is returned only when it has enough soul points and its owner can use it;
        // otherwise the method returns null and the AI keeps waiting.
        if (this.aiSoulSkill.HasEnoughSoulPoints())
        {
            if (!this.aiSoulSkill.owner.CanUseSoulSkill())
            {
                // The skill has enough points but its owner can't act, so the pick is re-rolled
                // for a later call and this call still returns null. If no unit qualifies, the old
                // pick stays.
                this.SetNextAISoulSkill(aiTeam);
            }
            else
            {
                return this.aiSoulSkill;
            }
        }

        return null;
    }

    public void Setup(List<StageDef> p1StageDefs, List<StageDef> p2StageDefs, bool controlLeftSide, BReplay replay, bool isMultiplayer)
    {
        this.controlLeftSide = controlLeftSide;
        this.isMultiplayer = isMultiplayer;

        // Both models get identical setup, and playback mode (not recording) is passed as the last
        // argument.
        this.currentCombat.Setup(isMultiplayer, replay.aiMode, p1StageDefs, p2StageDefs, controlLeftSide, (!replay.recording));
        this.futureCombat.Setup(isMultiplayer, replay.aiMode, p1StageDefs, p2StageDefs, controlLeftSide, (!replay.recording));

        // Marks the simulation copy; StartFutureTurns logs an error when the model it simulates
        // lacks this flag.
        this.futureCombat.isFutureCombat = true;
        this.replay = replay;

        // Only single-player seeds here. Recording draws a fresh seed and saves it in the replay,
        // while playback reuses the saved seed. Both models get the same seed, so the simulation
        // follows the real combat's random sequence.
        if (!isMultiplayer)
        {
            if (replay.recording)
            {
                int randSeed = this.currentCombat.random.GenerateRandomSeed();
                this.currentCombat.random.SetRandomSeed(randSeed);
                this.futureCombat.random.SetRandomSeed(randSeed);
                this.replay.randSeed = randSeed;
            }
            else
            {                
                this.currentCombat.random.SetRandomSeed(this.replay.randSeed);
                this.futureCombat.random.SetRandomSeed(this.replay.randSeed);
            }
        }
        
        // Runs last, after the seeds and the replay field are set.
        this.replay.InitBattle(this);
     
    }

    public void StartNextStage()
    {
        // Resets the countdown and clears both sides' requests for the new stage, then rebuilds
        // the forecast from the fresh stage state.
        this.postedSoulSkillRequestCountdown = 0;
        this.currentCombat.StartNextStage();
        this.currentCombat.requestedP1SoulSkill = null;
        this.currentCombat.requestedP2SoulSkill = null;

        this.futureCombat = this.currentCombat.Clone();
        this.StartFutureTurns();
    }

    /// <summary>
    /// The first pass simulates up to futureTurns turns and applies each returned skill history. A
    /// null result marks the turn where the simulation stops. If every turn produced a history,
    /// that result is kept. Otherwise futureCombat is recloned and replayed without applying
    /// histories. Example: with futureTurns 5, a null at i=3 gives turnCount 3, and the second pass
    /// sets the flag at i=2.
    /// </summary>
    private void StartFutureTurns()
    {
        int turnCount = -1;
        for (int i = 0; i < this.futureTurns; i++)
        {
            BApplySkillModel createdSkillHistory = this.futureCombat.StartNextTurn();
            if (createdSkillHistory != null)
            {
                if (!this.futureCombat.isFutureCombat) { Debug.LogError("futureCombat.isFutureCombat: Need to apply to future actions. Bug"); }
                if (!createdSkillHistory.owner.CombatModel.isFutureCombat) { Debug.LogError("Need to apply to future actions. Bug"); }
                createdSkillHistory.ApplyAll();
            }
            else
            {
                // Remembers the first turn that produced no skill history.
                turnCount = i;
                break;
            }
        }

        // Nothing created...
        if (turnCount == - 1)
        {
            return;
        }

        // Starts again from the real state, so none of the first pass's applied histories carry
        // over.
        this.futureCombat = this.currentCombat.Clone();
        for (int i = 0; i < this.futureTurns; i++)
        {
            if (i == turnCount - 1)
            {
                this.futureCombat.ignoreFutureCombatDamage = true;
            }
            BApplySkillModel createdSkillHistory = this.futureCombat.StartNextTurn();
            
            if (createdSkillHistory == null)  { return; }
        }
    }    

    public void TimeUp()
    {
        if (this.replay.recording)
        {
            // Only recording writes a time-up event; during playback this method does nothing.
            this.replay.RecordTurn(BTurnDataEvent.StageTimeUpTriggered);
        }
    }

    /// <summary>
    /// Returns false only when playback has no further turn to read; otherwise it advances one turn
    /// and returns true.
    /// </summary>
    public bool StartNextTurn()
    {
        if (this.postedSoulSkillRequestCountdown > 0)
        {
            this.postedSoulSkillRequestCountdown--;
        }

        if (this.currentCombat == null)
        {
            Debug.LogError("StartNextTurn() currentCombat == null");
        }

        // Each turn is recorded before it runs, or during playback it must be read successfully
        // first.
        if (this.replay.recording)
        {
            this.replay.RecordTurn(BTurnDataEvent.None);
        }
        else
        {
            if (!this.replay.ReadTurn())
            {
                return false;
            }
        }
        
        // Drops requests whose owner can no longer use the skill before the turn acts on them.
        this.ValidateSoulSkillRequests();
        List<int> currHp1 = new List<int>();
        foreach (BUnitModel unit in this.currentCombat.p2Team.units)
        {
            currHp1.Add(unit.hp);
        }

        this.refreshFuture = true;
        if (this.refreshFuture)
        {
            this.refreshFuture = false;
            // The forecast is rebuilt from the state before currentCombat advances, and then the
            // real combat takes its turn.
            this.futureCombat = this.currentCombat.Clone();
            this.StartFutureTurns();
            this.currentCombat.StartNextTurn();
        }
        else
        {
            Debug.LogError("Don't call");
            // Apply the first turn from our future queue
            BApplySkillModel futureTurn = this.futureCombat.StartNextTurn();

            if (futureTurn != null)
            {
                futureTurn.ApplyAll();
            }
            this.currentCombat.StartNextTurn();
        }

        // TurnCount is checked first because DequeueTurn throws on an empty list; the oldest
        // forecast turn is removed.
        if (this.futureCombat.history.TurnCount > 0)
        {
            this.futureCombat.history.DequeueTurn();
        }

        List<int> currHp2 = new List<int>();
        foreach (BUnitModel unit in this.currentCombat.p2Team.units)
        {
            currHp2.Add(unit.hp);
        }

        return true;
    }

    /// <summary>
    /// The countdown is set only when the left side is the local player.
    /// </summary>
    public void RequestP1SoulSkill(BSoulSkillModel soulSkill)
    {
        this.refreshFuture = true;
        this.currentCombat.requestedP1SoulSkill = soulSkill;
        if (this.controlLeftSide)
        {
            this.postedSoulSkillRequestCountdown = 2;
        }
    }

    public void RequestP2SoulSkill(BSoulSkillModel soulSkill)
    {
        this.refreshFuture = true;
        this.currentCombat.requestedP2SoulSkill = soulSkill;
        if (!this.controlLeftSide)
        {
            this.postedSoulSkillRequestCountdown = 2;
        }
    }

    public void ValidateSoulSkillRequests()
    {
        if (this.currentCombat.requestedP1SoulSkill != null &&
            !this.currentCombat.requestedP1SoulSkill.owner.CanUseSoulSkill()
            )
        {
            this.currentCombat.requestedP1SoulSkill = null;
        }

        if (this.currentCombat.requestedP2SoulSkill != null &&
            !this.currentCombat.requestedP2SoulSkill.owner.CanUseSoulSkill()
            )
        {
            this.currentCombat.requestedP2SoulSkill = null;
        }
    }

    /// <summary>
    /// True when either side has a pending request, whichever side the local player controls.
    /// </summary>
    public bool RequestingSoulSkill()
    {
        return this.currentCombat.requestedP1SoulSkill != null || this.currentCombat.requestedP2SoulSkill != null;
    }

    /// <summary>
    /// P1 is the left side, so controlLeftSide picks which request belongs to the local player.
    /// </summary>
    public bool RequestingOwnSoulSkill()
    {
        if (this.controlLeftSide)
        {
            return (this.currentCombat.requestedP1SoulSkill != null);
        }
        else
        {
            return (this.currentCombat.requestedP2SoulSkill != null);
        }
    }
}
