/*
 * Represents one side of a battle: its units, its soul-skill charge, multipliers read through the
 * player model, and the currently selected ally and enemy units. Grid positions come from each
 * unit's teamMember row and column. The front row is the lowest row index among alive units with
 * untargetableCount at or below 0, and the agro, front-row and selection lookups build on it.
 * OtherTeam and IsPlayerTeam depend on combat, which Init or Clone sets. Clone copies the team
 * into another combat; CloneInto and PostCloneInto pair each unit with the unit of the same
 * uniqueID in origCombat, and PostCloneInto then remaps the selections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BTeamModel
{
    public BPlayerModel playerModel;
    [NonSerialized]
    public BCombatModel combat;
    public List<BUnitModel> units = new List<BUnitModel>();

    public BSoulSkillChargeModel soulSkillCharge;

    /// <summary>
    /// These values are not stored on the team; they read and write playerModel, so playerModel
    /// must be set before they are used.
    /// </summary>
    public float goldMultiplier { get { return playerModel.goldMultiplier; } set { playerModel.goldMultiplier = value; } }
    public float tpMultiplier { get { return playerModel.tpMultiplier; } set { playerModel.tpMultiplier = value; } }

    public bool passiveSkillsAdded;
    private BUnitModel _selectedAllyUnit;
    public BUnitModel SelectedAllyUnit {
        get { return _selectedAllyUnit; }
        // The change event fires only when the stored unit actually changes.
        set { 
            if (_selectedAllyUnit != value) { 
                _selectedAllyUnit = value; 
                if (OnSelectedAllyUnitChanged!=null) {
                    OnSelectedAllyUnitChanged(_selectedAllyUnit);
                }
            }
        }
    }
    public event SelectedUnitChangedHandler OnSelectedAllyUnitChanged;

    private BUnitModel _selectedEnemyUnit;
    public BUnitModel SelectedEnemyUnit {
        get { return _selectedEnemyUnit; }
        set {
            if (_selectedEnemyUnit != value) {
                // A dead unit is never stored; it is replaced by the other team's first selectable
                // unit, which can be null. The event receives the stored unit, which may differ
                // from the assigned value.
                if(value!=null && !value.IsAlive()) { 
                    _selectedEnemyUnit = OtherTeam.GetFirstSelectUnit();
                } else {
                    _selectedEnemyUnit = value; 
                }
                
                
                if (OnSelectedEnemyUnitChanged != null) {
                    OnSelectedEnemyUnitChanged(_selectedEnemyUnit);
                }
            }
        }
    }
    public event SelectedUnitChangedHandler OnSelectedEnemyUnitChanged;

    public delegate void SelectedUnitChangedHandler(BUnitModel selectedUnit);

    /// <summary>
    /// Both direct setters bypass the change events and the alive check.
    /// </summary>
    public void DirectlySetSelectedEnemyUnit(BUnitModel unit)
    {
        _selectedEnemyUnit = unit;
    }

    public void DirectlySetSelectedAllyUnit(BUnitModel unit)
    {
        _selectedAllyUnit = unit;
    }

    /// <summary>
    /// The index counts only units that have a soul skill. With units A (skill), B (none) and C
    /// (skill), index 1 returns C's skill, and an index past the end returns null.
    /// </summary>
    public BSoulSkillModel GetSoulSkill(int index)
    {
        int c = 0;
        foreach(var unit in units)
        {
            if(unit.soulSkill != null)
            {
                if (c == index)
                {
                    return unit.soulSkill;
                }
                else
                {
                    c++;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The inverse of GetSoulSkill over the same counting; returns -1 if no unit holds the skill.
    /// </summary>
    public int GetSoulSkillIndex(BSoulSkillModel skill)
    {
        int c = 0;
        foreach (var unit in units)
        {
            if (unit.soulSkill != null)
            {
                if (unit.soulSkill == skill)
                {
                    return c;
                }
                else
                {
                    c++;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Produces "TotalHP:&lt;sum&gt;:&lt;code&gt;:&lt;hp&gt;, &lt;code&gt;:&lt;hp&gt;..." over
    /// every unit, dead ones included.
    /// </summary>
    public string GetTotalHPMsg()
    {
        string teamStr = string.Empty;


        bool firstCheck = true;
        int totalHP = 0;
        foreach (var unit in units)
        {
            if (firstCheck) { firstCheck = false; }
            else { teamStr += ", "; }

            teamStr += unit.unitCode + ":" + unit.hp;
            totalHP += unit.hp;
        }

        return "TotalHP:" + totalHP + ":" + teamStr;
    }

    /// <summary>
    /// Searches this team's own units, while GetAgroUnit below searches whatever list it is given;
    /// both take the front-row index from this team.
    /// </summary>
    public bool HasAgroUnit(bool onlyFrontRow)
    {
        int row = GetFrontRowIndex();
        foreach (var unit in units)
        {
            if (unit.IsAlive() && unit.stats.agroCount > 0 && !unit.inGraveyard)
            {
                if (!onlyFrontRow || unit.row == row)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first match in list order, or null.
    /// </summary>
    public BUnitModel GetAgroUnit(List<BUnitModel> units, bool onlyFrontRow)
    {
        int row = GetFrontRowIndex();
        foreach (var unit in units)
        {
            if (unit.IsAlive() && unit.stats.agroCount > 0 && !unit.inGraveyard)
            {
                if (!onlyFrontRow || unit.row == row)
                {
                    return unit;
                }
            }
        }

        return null;
    }

    public void AgroFilterSort(List<BUnitModel> units)
    {//Order bywhomever has the least agros first
        units.Sort(delegate (BUnitModel p1, BUnitModel p2)
        {

            if (p1.stats.agroCount > p2.stats.agroCount)
            {
                return 1;
            }
            else if (p1.stats.agroCount < p2.stats.agroCount)
            {
                return -1;
            }
            // uniqueID breaks ties so that units with equal agro keep a fixed order.
            return p1.uniqueID - p2.uniqueID;
        });
    }

    public void Init(BCombatModel combat, BPlayerModel playerModel)
    {
        this.combat = combat;
        this.playerModel = playerModel;

        soulSkillCharge = new BSoulSkillChargeModel();
        // The charge model is sized by combat.p2Stages.Count, so combat must already hold its
        // stage list.
        soulSkillCharge.Init(combat.p2Stages.Count);

    }

    /// <summary>
    /// Hidden units do not count as alive.
    /// </summary>
    public bool IsAlive()
    {
        foreach (var unit in units)
        {
            if (unit.IsAlive() && !unit.hiddenUnit)
            {
                return true;
            }
        }
        return false;
    }


    public bool IsPlayerTeam
    {
        get
        {
            return combat.p1Team == this;
        }
    }

    public BTeamModel OtherTeam
    {
        get
        {
            return combat.p1Team == this ? combat.p2Team : combat.p1Team;
        }
    }

    public List<BUnitModel> GetEnemyTargetFrontRowActors()
    {
        return GetFrontRowUnits();
    }

    public List<BUnitModel> GetFrontRowUnits()
    {
        List<BUnitModel> result = new List<BUnitModel>();
        int minRow = GetFrontRowIndex();
        foreach (var unit in units)
        {
            if (unit.teamMember.row == minRow && unit.IsAlive())
            {
                result.Add(unit);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns int.MaxValue when no unit qualifies, so GetFrontRowUnits then returns an empty list.
    /// </summary>
    public int GetFrontRowIndex()
    {
        int minRow = int.MaxValue;
        foreach (var unit in units)
        {
            if (unit.IsAlive() && unit.stats.untargetableCount <= 0)
            {
                minRow = Mathf.Min(minRow, unit.teamMember.row);
            }
        }
        return minRow;
    }

    /// <summary>
    /// Counts every unit on the column by unit.column, including dead units and units in the
    /// graveyard.
    /// </summary>
    public int GetUnitCountOnColumn(int column)
    {
        int result = 0;
        foreach (var unit in units)
        {
            if (unit.column == column)
            {
                result++;
            }
        }
        return result;
    }

    public bool CanMoveToTheNextStage()
    {
        if (OtherTeam.IsAlive())
        {
            return false;
        }
        return true;
    }


    public int GetAliveSummonCount()
    {
        int result = 0;
        foreach (var unit in units)
        {
            if (unit.IsAlive() && unit.summoned)
            {
                result++;
            }
        }
        return result;
    }

    public bool HasEmptySummonSlot()
    {
        int row; int col;
        return GetEmptySummonSlot(out row, out col);
    }

    public bool HasDeadSummonZombieUnit()
    {
        return (GetDeadSummonZombieUnit() != null);
    }

    /// <summary>
    /// Returns the first unit that is dead, not of Summon type, and not yet in the graveyard.
    /// </summary>
    public BUnitModel GetDeadSummonZombieUnit()
    {
        foreach (var unit in units)
        {
            if (!unit.IsAlive() && unit.unitAsset.unitType != UnitType.Summon && !unit.IsInGraveyard())
            {
                return unit;
            }
        }
        return null;
    }

    public void SendUnitsAtCellToGraveyard(int row, int col)
    {
        foreach (var unit in units)
        {
            if (unit.row == row && unit.col == col && !unit.IsAlive() && !unit.inGraveyard)
            {
                unit.SendToGraveyard();
            }
        }
    }

    /// <summary>
    /// Scans the battleEnemyRows by battleEnemyColumns grid row by row and returns the first cell
    /// with no unit; GetUnit skips units in the graveyard, so their cells count as empty. Only if
    /// no cell is free does the second pass also accept a cell holding a dead, non-Summon unit that
    /// is not in the graveyard. Failure yields row and column -1.
    /// </summary>
    public bool GetEmptySummonSlot(out int row, out int col, bool checkDeadUnits = false)
    {
        int rows = GameConstantsDef.Instance.battleEnemyRows;
        int columns = GameConstantsDef.Instance.battleEnemyColumns;
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                BUnitModel unit = GetUnit(r, c);

                if(unit == null)
                {
                    row = r;
                    col = c;
                    return true;
                }

                if (checkDeadUnits && !unit.IsAlive() && unit.unitAsset.unitType != UnitType.Summon && !unit.IsInGraveyard())
                {
                    row = r;
                    col = c;
                    return true;
                }
            }
        }

        if (!checkDeadUnits)
        {
            return GetEmptySummonSlot(out row, out col, true);
        }

       

        row = -1;
        col = -1;
        return false;
    }

    /// <summary>
    /// Returns the first unit in list order at that position, ignoring units in the graveyard.
    /// </summary>
    public BUnitModel GetUnit(int row, int col)
    {
        foreach (var unit in units)
        {
            if (unit.teamMember.row == row && unit.teamMember.column == col && !unit.IsInGraveyard())
            {
                return unit;
            }
        }

        return null;
    }

    /// <summary>
    /// Units are copied with BasicClone bound to the new team; the selected units are left unset
    /// here and are restored by PostCloneInto.
    /// </summary>
    public BTeamModel Clone(BCombatModel cloneCombat, BPlayerModel playerModel)
    {
        BTeamModel team = new BTeamModel();
        team.playerModel = playerModel;
        team.combat = cloneCombat;
        team.soulSkillCharge = soulSkillCharge.Clone();
        // playerModel is assigned above first, because these setters write through it.
        team.goldMultiplier = goldMultiplier;
        team.tpMultiplier = tpMultiplier;
        team.passiveSkillsAdded = passiveSkillsAdded;
        team.units = new List<BUnitModel>();

        foreach (var unit in units)
        {
            team.units.Add(unit.BasicClone(team));
        }

        return team;
    }

    public void CloneInto(BCombatModel origCombat)
    {
        foreach (var unit in units)
        {
            BUnitModel origUnit = origCombat.GetUnit(unit.uniqueID);
            origUnit.CloneInto(unit, this);
        }
    }

    public void PostCloneInto(BCombatModel origCombat)
    {
        foreach (var unit in units)
        {
            BUnitModel origUnit = origCombat.GetUnit(unit.uniqueID);
            origUnit.PostCloneInto(unit, this);
        }

        //Fix Target Units
        BTeamModel origTeam = origCombat.GetConvertTeam(this);
        // Assigning through the properties fires the change events and applies the dead-enemy
        // replacement; this runs only after every unit's PostCloneInto.
        SelectedEnemyUnit = combat.GetConvertUnit(origTeam.SelectedEnemyUnit);
        SelectedAllyUnit = combat.GetConvertUnit(origTeam.SelectedAllyUnit);
    }

    /// <summary>
    /// Picks the alive unit in the front row with the largest column; among equal columns, the
    /// first in list order is kept. Returns null if there is none.
    /// </summary>
    public BUnitModel GetFirstSelectUnit()
    {
        int minRow = GetFrontRowIndex();
        BUnitModel result = null;
        foreach (var unit in units)
        {
            if (unit.IsAlive() && unit.row == minRow)
            {
                if (result == null || unit.column > result.column)
                {
                    result = unit;
                }
            }
        }

        return result;
    }
}
