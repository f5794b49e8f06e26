/*
 * Runs a two-sided, stage-based combat simulation in which each side fields one team per stage and
 * units take turns whenever a skill becomes ready. Setup builds every stage team up front,
 * StartNextStage activates the team at stageIndex for each side and spawns its units, and
 * StartNextTurn is then called repeatedly to pick and build the next turn. StartNextTurn gives
 * queued soul skill requests priority over regular skills. Otherwise it advances unit timers until
 * some skill is ready. Clone produces a future-combat copy whose objects are remapped to the copy
 * through the GetConvert helpers, and the static GetUnitStats helpers reuse the same pipeline to
 * compute a unit's spawned stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds both sides' stage teams, the active teams, the pool of units searched for ready skills and
/// the turn history; p1Team and p2Team must be set by StartNextStage before turns or durations are
/// processed.
/// </summary>
public class BCombatModel
{
    /// <summary>
    /// Cleared at the start of every stage; nothing in this class sets it to true.
    /// </summary>
    public bool doubleDamageModeActive;
    /// <summary>
    /// Set to true on every model made by Clone; this suppresses debug messages and stops potions
    /// from being consumed from the player profile.
    /// </summary>
    public bool isFutureCombat = false;
    public bool ignoreFutureCombatDamage;
    public bool isReplay;
    
    /// <summary>
    /// Byte counter handed out by GetNextUniqueUnitIDCounter.
    /// </summary>
    public byte uniqueUnitIDCounter;

    public DRandom random = new DRandom();
    
    public bool grievousWoundsEnabled;

    /// <summary>
    /// Backing field for State; assigning it directly, as Clone does, skips the OnStageChanged
    /// notification.
    /// </summary>
    public BCombatModelState _state;

    public BPlayerModel p1Model = new BPlayerModel();
    public BPlayerModel p2Model = new BPlayerModel();

    public BTeamModel p1Team;
    public BTeamModel p2Team;
    /// <summary>
    /// One team per stage, indexed by stageIndex when that stage starts.
    /// </summary>
    public List<BTeamModel> p1Stages = new List<BTeamModel>();
    public List<BTeamModel> p2Stages = new List<BTeamModel>();
    /// <summary>
    /// Counts started stages: TeamStartStage reads the list entry at the current value and
    /// StartNextStage increments it afterwards, so it is 1 during the first stage.
    /// </summary>
    public int stageIndex;
    [HideInInspector]
    public List<BUnitModel> allUnits = new List<BUnitModel>();
    [HideInInspector]
    public BSoulSkillModel requestedP1SoulSkill;
    [HideInInspector]
    public BSoulSkillModel requestedP2SoulSkill;
    [HideInInspector]
    public BUnitModel requestedP1SoulSkillTarget;
    
    [HideInInspector]
    List<BSkillModel> readySkills = new List<BSkillModel>();

    public BApplySkillModelBuilder turnBuilder;
    public BCombatHistoryModel history = new BCombatHistoryModel();
    
    public bool isMultiplayer;
    public bool aiMode;

    // turnDurations
    static int maxTurnDurations = 10;
    List<float> turnDurations = new List<float>();
    /// <summary>
    /// Rolling mean of the last maxTurnDurations turn durations, reset to 1.0 at each stage start.
    /// </summary>
    public float averageTurnDuration = 1.0f;

    public delegate void StartTurnHandler(BApplySkillModel turn);
    public delegate void StateChangedHandler(BCombatModelState state);
    public delegate void DebugMsgHandler(string msg);
    public delegate void SpawnUnitModel(BUnitModel unit);
    public delegate void TeamCreatedHandler(BTeamModel team);

    /// <summary>
    /// Computes stats from a copy of the definition with weapon and armor removed and every skill
    /// dropped except a soul skill. If several soul skills exist, the loop keeps the last one.
    /// </summary>
    public static BUnitModel GetBaseUnitStats(TeamMemberDef unit)
    {
        var teamMember = unit.Clone();
        teamMember.weapon = null;
        teamMember.armorSet = null;
        SkillLevelDef soulskill = null;
        foreach (SkillLevelDef skill in teamMember.skills)
        {
            if (skill.SkillAsset.skillType == SkillType.Soul)
            {
                soulskill = skill;
            }
        }
        teamMember.skills.Clear();
        
        if(soulskill != null)
            teamMember.skills.Add(soulskill);
	
        return GetUnitStats(teamMember);
    }

    /// <summary>
    /// Builds a throwaway model in which the same definition fills a one-stage team on both sides,
    /// starts stage 0 and returns allUnits[0]. That entry is the player-side unit, because
    /// TeamStartStage(true) runs first. The isReplay flag passed here also keeps potions from being
    /// consumed.
    /// </summary>
    public static BUnitModel GetUnitStats(TeamMemberDef unit)
    {
        BCombatModel combatModel = new BCombatModel(); 

        StageDef stage = new StageDef();
        stage.Init();
        stage.units.Add(unit);
        List<StageDef> stageList = new List<StageDef>();
        stageList.Add(stage);

        StageDef stage2 = new StageDef();
        stage2.Init();
        stage2.units.Add(unit);
        List<StageDef> stageList2 = new List<StageDef>();
        stageList2.Add(stage2);
        
        combatModel.Setup(false, false, stageList, stageList2, true, true);
        combatModel.StartNextStage();
		
        return combatModel.allUnits[0];
    }	
    /// <summary>
    /// Searches only the final enemy stage and returns the first unit flagged as boss, or
    /// UnitCode.None; p2Stages must not be empty.
    /// </summary>
    public UnitCode GetBossUnitCode()
    {
        List<BUnitModel> units = p2Stages[p2Stages.Count - 1].units;

        foreach (BUnitModel bUnit in units)
        {
            if (bUnit.unitAsset.isBoss)
            {
                return bUnit.unitCode;
            }
        }
        return UnitCode.None;
    }

    /// <summary>
    /// Same search as GetBossUnitCode, but returns the unit itself or null.
    /// </summary>
    public BUnitModel GetBoss()
    {
        List<BUnitModel> units = p2Stages[p2Stages.Count - 1].units;

        foreach (BUnitModel bUnit in units)
        {
            if (bUnit.unitAsset.isBoss)
            {
                return bUnit;
            }
        }
        return null;
    }

    /// <summary>
    /// Charges both teams' soul skill meters by the elapsed time, then keeps a sliding window of
    /// the last 10 durations. For example, a window holding 0.5 and 1.5 gives an average of 1.0; an
    /// eleventh entry first evicts the oldest one.
    /// </summary>
    public void AddTurnDuration(float duration)
    {
        // update the team's soul skill charge
        p1Team.soulSkillCharge.GameTimeUpdate(duration);
        p2Team.soulSkillCharge.GameTimeUpdate(duration);


        if (turnDurations.Count >= maxTurnDurations)
        {
            turnDurations.RemoveAt(0);
        }
        
        turnDurations.Add(duration);
        averageTurnDuration = 0.0f;
        foreach(float aDuration in turnDurations)
        {
            averageTurnDuration += aDuration;
        }
        // The count is at least 1 here because a value was just added, so the division never
        // divides by zero.
        averageTurnDuration /= turnDurations.Count;
    }

    public void ResetTurnDurations()
    {
        averageTurnDuration = 1.0f;
        turnDurations.Clear();
    }
  
    public BApplySkillModel LastTurn
    {
        // Null until the first turn is recorded in history.
        get { return history.turns.Count == 0 ? null : history.turns[history.turns.Count - 1]; }
    }

    public bool IsRequestingSoulSkill()
    {
        return requestedP1SoulSkill != null || requestedP2SoulSkill != null;
    }

    public event StartTurnHandler OnStartTurn;
    public event StateChangedHandler OnStageChanged;
    public event DebugMsgHandler OnDebugMsg;
    public event SpawnUnitModel OnSpawnUnit;
    public event TeamCreatedHandler OnTeamCreated;

    /// <summary>
    /// Returns the current value and then increments it. At 255 an error is logged but 255 is still
    /// returned, and the byte increment wraps the counter to 0.
    /// </summary>
    public byte GetNextUniqueUnitIDCounter()
    {
        if (uniqueUnitIDCounter >= 255)
        {
            UnityEngine.Debug.LogError("Max unit limit reached");
        }
        return uniqueUnitIDCounter++;
    }

    /// <summary>
    /// Linear search over allUnits; a missing ID logs an error and yields null.
    /// </summary>
    public BUnitModel GetUnit(int uniqueID)
    {
        foreach(BUnitModel unit in allUnits)
        {
            if (unit.uniqueID == uniqueID)
            {
                return unit;
            }
        }
        Debug.LogError("Unit not found " + uniqueID);
        return null;
    }
	
    /// <summary>
    /// Maps a unit from another model, such as the one this was cloned from, to the unit here with
    /// the same uniqueID.
    /// </summary>
    public BUnitModel GetConvertUnit(BUnitModel unit)
    {
        if(unit == null)    return null;
        return GetUnit(unit.uniqueID);
    }

    /// <summary>
    /// Maps by side only, so it depends on p1Team and p2Team being the active teams.
    /// </summary>
    public BTeamModel GetConvertTeam(BTeamModel team)
    {
        if(team.IsPlayerTeam)
            return p1Team;
        return p2Team;
    }
	
    /// <summary>
    /// Resolves the owner by uniqueID in this model and returns the owner's skill at the same
    /// skillIndex, relying on both models listing skills in the same order.
    /// </summary>
    public BSkillModel GetConvertSkill(BSkillModel skill)
    {
        if(skill == null)
            return null;
        
        var owner = GetUnit(skill.owner.uniqueID);
        if(skill == null || owner == null || owner.allSkills == null || skill.skillIndex > owner.allSkills.Count)
            Debug.LogError("Can't convert skill: " + skill.SkillCode);
        return owner.allSkills[skill.skillIndex];
    }
	
    /// <summary>
    /// Appends the target's name to the message; like DebugMessage it is silent in future combats
    /// and when no listener is attached.
    /// </summary>
    public void DebugCmdMessage(BBaseCommand cmd, BUnitModel target, string msg, bool apply = true)
    {
        if (OnDebugMsg != null && !isFutureCombat)
        {
            OnDebugMsg(msg + " : " + target.name);
        }
    }

    public void DebugMessage(string msg)
    {
        if (OnDebugMsg != null && !isFutureCombat)
        {
            OnDebugMsg(msg);
        }
    }

    public BCombatModelState State
    {
        get
        {
            return _state;
        }
        // Raises OnStageChanged only on an actual change, so assigning the current state again
        // notifies nobody.
        set
        {
            if (_state != value)
            {
                _state = value;
                if (OnStageChanged != null)
                {
                    OnStageChanged(_state);
                }
            }

        }
    }

    /// <summary>
    /// Creates one unit model per definition in list order, all bound to the new team and its
    /// player model.
    /// </summary>
    BTeamModel CreateTeam(List<TeamMemberDef> teamDef, BPlayerModel playerModel)
    {
        BTeamModel team = new BTeamModel();
        team.Init(this, playerModel);

        foreach (TeamMemberDef unit in teamDef)
        {
            BUnitModel unitModel = new BUnitModel();
            unitModel.Init(unit, team);
            team.units.Add(unitModel);
        }

        return team;
    }

    public void IncludeTeamUnitsInAllUnits(BTeamModel team)
    {
        foreach (BUnitModel bUnit in team.units)
        {
            allUnits.Add(bUnit);
        }
    }

    /// <summary>
    /// Only builds the stage teams; no team is active and no unit is in allUnits until
    /// StartNextStage runs.
    /// </summary>
    public void Setup(bool isMultiplayer, bool aiMode, List<StageDef> p1StageDefs, List<StageDef> p2StageDefs, bool controlLeftSide, bool isReplay)
    {
        this.isMultiplayer = isMultiplayer;
        this.aiMode = aiMode;
        this.isReplay = isReplay;

        turnBuilder = new BApplySkillModelBuilder();
        
        // setup player stages;
        foreach (StageDef stage in p1StageDefs)
        {
            p1Stages.Add(CreateTeam(stage.units, p1Model));
        }

        // setup ai stages;
        foreach (StageDef stage in p2StageDefs)
        {
            p2Stages.Add(CreateTeam(stage.units, p2Model));
        }
    }

    // need to add units in the order of the grid, otherwise spawn animations will be odd
    public void StartNextStage()
    {
        ResetTurnDurations();
        
        doubleDamageModeActive = false;

        // In single player the player's team carries over between stages, so from the second stage
        // on its units are cured and stripped of buffs instead of being replaced.
        if(!isMultiplayer)
        {
            if (stageIndex > 0)
            {
                foreach (BUnitModel unit in p1Team.units)
                {
                    unit.Cure();
                    unit.RemoveBuffs();
                }
            }
        }
        
        // Pending soul skill requests from the previous stage are dropped.
        requestedP1SoulSkill = null;
        requestedP2SoulSkill = null;
        
        // The player team is swapped only in multiplayer or on the first stage; the enemy team is
        // swapped on every stage.
        if (isMultiplayer || stageIndex == 0)
        {
            TeamStartStage(true);
        }
        
        TeamStartStage(false);

        // Passive star skills are added only after both teams have spawned, so that they see the
        // final team lineups.
        if (isMultiplayer || stageIndex == 0)
        {
            TeamStartStageAddPassiveSkills(true);
        }
        TeamStartStageAddPassiveSkills(false);
        stageIndex++;
    }

    /// <summary>
    /// If a team was already active after the first stage, its units are destroyed and the team at
    /// stageIndex takes its slot; stageIndex must be below the list's count. OnTeamCreated fires
    /// before any unit spawns.
    /// </summary>
    void TeamStartStage(bool isP1)
    {
        List<BTeamModel> teamList = isP1 ? p1Stages : p2Stages;
        BTeamModel team = isP1 ? p1Team : p2Team;

        if (stageIndex != 0 && team != null)
        {
            // The selected ally is cleared only when the player has more than one stage.
            if(p1Stages.Count > 1)
                team.SelectedAllyUnit = null;

            foreach (BUnitModel unit in team.units)
            {
                unit.Destroy();
            }
            team = null;
        }

        team = teamList[stageIndex];
        if (isP1)
        {
            p1Team = team;
        }
        else
        {
            p2Team = team;
        }
	
        if(OnTeamCreated != null)
        {
            OnTeamCreated(team);
        }
		
        // must process pre-passives before spawning the unit
        // to apply doubledamage health buff before spawn health is finalized
        foreach (BUnitModel unit in team.units)
        {
            unit.PostPassiveSkillActivate();
        }

        foreach (BUnitModel unit in team.units)
        {
            SpawnUnit(unit);
        }

        IncludeTeamUnitsInAllUnits(team);
    }
	
    void TeamStartStageAddPassiveSkills(bool isP1)
    {
        BTeamModel team = isP1 ? p1Team : p2Team;
		
        BPassiveSkillModelBuilder.CreatePassiveStarSkills(team);
        team.passiveSkillsAdded = true;
    }

    /// <summary>
    /// Runs PostPassiveSkillActivate again, even though TeamStartStage has already run it, and then
    /// raises OnSpawnUnit.
    /// </summary>
    public void SpawnUnit(BUnitModel unit)
    {
        // hack to get unit display to reflect auras
        unit.PostPassiveSkillActivate();

        if (OnSpawnUnit != null)
        {
            OnSpawnUnit(unit);
        }
    }

    /// <summary>
    /// Collects ready skills from every unit in allUnits, in list order.
    /// </summary>
    void RefreshReadySkills()
    {
        readySkills.Clear();
        foreach(BUnitModel unit in allUnits)
        {
            unit.FillReadySkills(readySkills);
        }
    }

    /// <summary>
    /// Advances all units in 0.1 s steps until at least one skill is ready. For example, a skill
    /// that becomes ready on the seventh step adds about 0.7 to the turn durations.
    /// </summary>
    void TimestepUntilReadySkillsFound()
    {
        float timeStep = 0.1f;
        readySkills.Clear();

        int iterations = 0;
        float duration = 0.0f;
        // Every unit is updated each step, alive or not, but only living units' active skills
        // count toward alive. The loop stops when that count is zero, or on the 302nd step when
        // iterations exceeds 300, about 30.2 s of simulated time.
        while(readySkills.Count == 0)
        {
            int alive = 0;
            duration += timeStep;
            foreach(BUnitModel unit in allUnits)
            {
                if (unit.IsAlive())
                {
                    alive += unit.activeSkills.Count;
                }
                unit.Update(timeStep);
                unit.FillReadySkills(readySkills);
            }

            if(alive == 0)
            {
                Debug.LogError("TimestepUntilReadySkillsFound You killed everyone with active skills. Some units without skills still exist (debugging)");
                break;
            }
            if (iterations > 300)
            {
                Debug.LogError("TimestepUntilReadySkillsFound index");
                break;
            }
            iterations++;
        }

        // The simulated time is recorded even when the loop stopped early, which also feeds the
        // soul skill charge.
        AddTurnDuration(duration);
    }
      
    /// <summary>
    /// Every branch returns the first ready skill or null, so the winner is decided by allUnits
    /// order and by how each unit fills the list.
    /// </summary>
    BSkillModel PickSkillFromReadySkills()
    {
        BSkillModel nextSkill = null;
        if (readySkills.Count == 0)
        {
            nextSkill = null;
        }
        else if(readySkills.Count == 1)
        {
            nextSkill = readySkills[0];
        }
        else
        {	
            nextSkill = readySkills[0];
        }
        return nextSkill;
    }

    /// <summary>
    /// Time is advanced only when nothing is ready already; otherwise a turn costs no simulated
    /// time.
    /// </summary>
    BSkillModel GetNextSkill()
    {
        RefreshReadySkills();
        if (readySkills.Count == 0)
        {
            TimestepUntilReadySkillsFound();
        }
        BSkillModel nextSkill = PickSkillFromReadySkills();
        return nextSkill;
    }

    // main entry point for the battle ending check
    public BApplySkillModel StartNextTurn()
    {
        // Lets every unit react to the previous turn before the defeat check, so deaths caused by
        // that turn are counted.
        if (LastTurn != null)
        {
            foreach (BUnitModel unit in allUnits)
            {
                unit.NextTurn(LastTurn);
            }
        }

        // check lose from player defeat for this turn
        if (!p1Team.IsAlive() || !p2Team.IsAlive())
        {
            return null;
        }

        foreach(BUnitModel unit in allUnits)
        {
            if(unit.soulSkill != null)
                unit.soulSkill.OnTurn();
        }

        // process AI request for soul skill
        bool applyingRequestedSoulSkill = false;
        BSkillModel skill = null;
        
        // get AI soul skill request if any
        if(requestedP1SoulSkill == null && !isMultiplayer)
        {
            foreach (BUnitModel unit in p2Team.units)
            {
                if (unit.CanUseSoulSkill())
                {
                    // The values read in this branch are local and are not used afterwards.
                    if (unit.unitCode == UnitCode.Templar && unit.usedSoulSkillCount > 0)
                    {
                        float percent = unit.soulSkill.GetGetSoulSkillCooldownCounterPercent();
                        int countdown = unit.GetSoulSkillCooldownCounterCountdown();
                        percent = unit.soulSkill.GetGetSoulSkillCooldownCounterPercent();
                    }

                    requestedP2SoulSkill = unit.soulSkill;
                    break;
                }
            }
        }
        
        // check for soul skill requests from either side
        BSoulSkillModel requestedSoulSkill = requestedP1SoulSkill;
		
        // The player request wins when both sides have one; the enemy request is then kept for a
        // later turn.
        bool requestingBoth = requestedP1SoulSkill != null && requestedP2SoulSkill != null;
        if (requestedP1SoulSkill == null && requestedP2SoulSkill != null)
        {
            requestedSoulSkill = requestedP2SoulSkill;
        }
        
        // A player soul skill aimed at a target that has died is cancelled and its turn cooldown
        // reset.
        if(requestedSoulSkill != null && requestedSoulSkill == requestedP1SoulSkill && requestedP1SoulSkillTarget != null && !requestedP1SoulSkillTarget.IsAlive())
        {
            requestedSoulSkill.ResetTurnCooldown();
            requestedSoulSkill = null;
            requestedP1SoulSkill = null;
            requestedP1SoulSkillTarget = null;
        }
        
        // if requests on either side
        if (requestedSoulSkill != null)
        {
            skill = requestedSoulSkill;
            requestedSoulSkill.ResetTurnCooldown();
			requestedSoulSkill = null;
			requestedP1SoulSkill = null;
			if(!requestingBoth)
                requestedP2SoulSkill = null;
			
            applyingRequestedSoulSkill = true;
        }
        else // otherwise get the next regular skill
        {
            // Regular skills begin their cooldown as soon as they are picked, before the turn is
            // built.
            skill = GetNextSkill();
            if (skill == null)
                return null;
            skill.StartCooldown();
        }

        // If the chosen skill's owner is dead, it is skipped and the method recurses to pick
        // again; only a soul skill is expected to reach this case.
        if (!skill.owner.IsAlive())
        {
            if(skill.skillAsset.skillType != SkillType.Soul)
            {
                Debug.LogError("Killed caster?");
            }
            return StartNextTurn();
        }
        
        // create command
        BApplySkillModel turn = turnBuilder.BuildFromSkillModel(skill);
        
        // Requested soul skills are counted here, once a turn is built for them, and potion skills
        // also consume inventory and update quests, but only in live, non-replay combat.
        if(turn != null && applyingRequestedSoulSkill)
        {
            skill.owner.usedSoulSkillCount++;
            
            // use potion in future combat
            if (skill.skillAsset.potionType != PotionType.None && !isFutureCombat && !isReplay)
            {
                // quests
                Secure.PlayerProfile.Instance.quests.UsedPotion();
            
				// analytics
				Singleton<AnalyticsManager>.singleton.UsePotion(skill.skillAsset.potionType.ToString(), skill.skillAsset.potionRarity.ToString());

				// remove potion
				Secure.PlayerProfile.Instance.potionInventory.DecreasePotionQty(skill.skillAsset.potionType, skill.skillAsset.potionRarity, 1);
            }
        }
        
        // When the builder yields no turn, the method keeps picking regular skills and gives up
        // with null after more than 30 retries.
        int iterations = 0;
        while (turn == null)
        {
            skill = GetNextSkill();
            if (skill == null)
                return null;
            skill.StartCooldown();
            turn = turnBuilder.BuildFromSkillModel(skill);
            if (iterations > 30)
            {
                Debug.LogWarning("TimestepUntilReadySkillsFound index");
                return null;
            }
            iterations++;
        }

        history.AddTurnToHistory(turn);
        if (OnStartTurn != null)
        {
            OnStartTurn (turn);
        }
        
        // Soul skill turns spend the owner's unit soul skill cost from the team charge, and any
        // other turn reports its skill to that charge. Requested soul skills were already counted
        // above, so they are not counted again here.
        if(turn.skillAsset.skillType == SkillType.Soul)
        {
            if (!applyingRequestedSoulSkill)
                turn.owner.usedSoulSkillCount++;
            turn.owner.team.soulSkillCharge.UsedSoulSkill(turn.owner.unitAsset.soulSkillCost);
        }
        else
        {
            turn.owner.team.soulSkillCharge.UsedSkill(turn.skill);
        }

        return turn;
    }

    /// <summary>
    /// Records an already built turn and applies the same charge bookkeeping as StartNextTurn,
    /// without picking a skill or starting cooldowns. Every soul turn increments the owner's usage
    /// count here.
    /// </summary>
    public void ProcessNextTurn(BApplySkillModel turn)
    {
        history.AddTurnToHistory(turn);
        BApplySkillModel modelInstance = turn;

        if (turn.skillAsset.skillType == SkillType.Soul)
        {
            turn.owner.usedSoulSkillCount++;
            modelInstance.owner.team.soulSkillCharge.UsedSoulSkill(turn.owner.unitAsset.soulSkillCost);
        }
        else
        {
            modelInstance.owner.team.soulSkillCharge.UsedSkill(turn.skill);
        }

        if (OnStartTurn != null)
        {
            OnStartTurn(modelInstance);
        }
    }

    /// <summary>
    /// Player defeat is checked before stage completion, so a wiped player team yields GameOver
    /// even if the stage could also end. True means play continues.
    /// </summary>
    bool CheckPlayingState()
    {
        if (!p1Team.IsAlive())
        {
            State = BCombatModelState.GameOver;
            return false;
        }
        else if (p1Team.CanMoveToTheNextStage())
        {
            State = BCombatModelState.ProcessingEndStage;
            return false;
        }
        return true;
    }	

    /// <summary>
    /// Produces a future-combat copy: state, durations, random generator and the two active teams
    /// are cloned against the new model. It starts with an empty history and fresh ready skill and
    /// turn builder state, so LastTurn is null in the copy.
    /// </summary>
    public BCombatModel Clone()
    {
        var model = new BCombatModel();
        model.random = random.Clone();
        model.doubleDamageModeActive = doubleDamageModeActive;
        model.isFutureCombat = true;
        model.isMultiplayer = isMultiplayer;
        model.aiMode = aiMode;
        model.isReplay = isReplay;
        
        model.turnDurations = new List<float>();
        model.turnDurations.AddRange(turnDurations);
        model.averageTurnDuration = averageTurnDuration;

        model.uniqueUnitIDCounter = uniqueUnitIDCounter;

        model._state = _state;

        model.p1Model = p1Model.Clone();
        model.p2Model = p2Model.Clone();
        model.p1Team = p1Team.Clone(model, model.p1Model);
        model.p2Team = p2Team.Clone(model, model.p2Model);

        model.stageIndex = stageIndex;
        // Only the list is new; the copy shares the same enemy stage team objects.
        model.p2Stages = new List<BTeamModel>();
        foreach(BTeamModel aiTeam in p2Stages)
        {
            model.p2Stages.Add(aiTeam);
        }
        
        // The copy's unit pool holds just the units of the two cloned active teams.
        model.allUnits = new List<BUnitModel>();
        model.IncludeTeamUnitsInAllUnits(model.p1Team);
        model.IncludeTeamUnitsInAllUnits(model.p2Team);

        model.readySkills = new List<BSkillModel>();
        model.turnBuilder = new BApplySkillModelBuilder();
        model.history = new BCombatHistoryModel();

        // note that this needs to happen outside of team.Clone to avoid crashes
        model.p1Team.CloneInto(this);
        model.p2Team.CloneInto(this);

        // now that the units have been cloned, do a post clone into
        model.p1Team.PostCloneInto(this);
        model.p2Team.PostCloneInto(this);

        // Pending requests are remapped by owner uniqueID and skill index onto the copy's units;
        // null requests stay null.
        model.requestedP1SoulSkill = (BSoulSkillModel)model.GetConvertSkill(requestedP1SoulSkill);
        model.requestedP2SoulSkill = (BSoulSkillModel)model.GetConvertSkill(requestedP2SoulSkill);
        return model;
    }
}
