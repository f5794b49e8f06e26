/*
 * Picks the units that one effect group of a skill lands on during combat. GetTargets is the entry
 * point. It resolves summon-slot selections directly. Otherwise it narrows the chosen team step by
 * step: team units, removal of hidden units and HP requirements, a selection filter, then a
 * per-unit untargetable roll. A formation filter shapes the final list, followed by mirror-image,
 * guard-rescue and wall redirection. The intermediate lists are static buffers that are cleared
 * and reused on every call, so a returned list holds only until the next call. Every random choice
 * draws from the DRandom passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BTargetingModel
{
    /// <summary>
    /// Shared scratch buffers for GetTeamUnits, GetSelectionUnits and GetTargetableUnits; each call
    /// clears its buffer and returns it, so the contents are overwritten by the next call.
    /// </summary>
    private static List<BUnitModel> _teamUnits = new List<BUnitModel>();
    private static List<BUnitModel> _selectionUnits = new List<BUnitModel>();
    private static List<BUnitModel> _targetableUnits = new List<BUnitModel>();

    /// <summary>
    /// Self and Ally both give the owner's own team and Enemy gives owner.EnemyTeam; any other
    /// value logs an error and yields null.
    /// </summary>
    private static BTeamModel GetTeam(BUnitModel owner, TeamFilter teamFilter)
    {
        switch (teamFilter)
        {
            case TeamFilter.Self:
                return owner.team;
            case TeamFilter.Ally:
                return owner.team;
            case TeamFilter.Enemy:
                return owner.EnemyTeam;
            default:
                Debug.LogError("Don't use " + teamFilter);
                return null;
        }
    }

    /// <summary>
    /// Redirects a lone enemy target to an alive wall in front of it in the same column. It applies
    /// only with the Enemy filter, exactly one target and a Single or Random formation. Rows are
    /// scanned upward from 0, so the wall nearest row 0 wins. For example, a target at row 2,
    /// column 1 with alive walls at rows 0 and 1 of that column becomes the row 0 wall, which is
    /// flagged wallBlocked. A target in row 0 is never redirected.
    /// </summary>
    private static void WallFilter(List<BUnitModel> targets, BUnitModel owner, BTeamModel team, TeamFilter teamFilter, SelectionFilter selectionFilter, FormationFilter formationFilter)
    {
        if (teamFilter != TeamFilter.Enemy)
            return;
        if (targets.Count != 1)
            return;
        if (formationFilter != FormationFilter.Single && formationFilter != FormationFilter.Random)
            return;

        BUnitModel origUnit = targets[0];
        if (origUnit.row > 0)
        {
            BUnitModel unitInFrontOfOrigUnit = null;

            for (int r = 0; r <= origUnit.row - 1; r++)
            {
                unitInFrontOfOrigUnit = team.GetUnit(r, origUnit.col);
                if (unitInFrontOfOrigUnit != null && unitInFrontOfOrigUnit.IsWall() && unitInFrontOfOrigUnit.IsAlive())
                {
                    unitInFrontOfOrigUnit.stats.wallBlocked = true;
                    targets.Clear();
                    targets.Add(unitInFrontOfOrigUnit);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Removes in place; i steps back after each RemoveAt so the element shifted into slot i is
    /// still checked.
    /// </summary>
    private static void RemoveHiddenUnits(List<BUnitModel> units)
    {
        for(int i=0; i < units.Count; i++)
        {
            if (units[i].hiddenUnit)
            {
                units.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Self yields only the owner, with no Targetable check; Ally and Enemy yield the team's
    /// Targetable units in list order.
    /// </summary>
    private static List<BUnitModel> GetTeamUnits(BUnitModel owner, BTeamModel team, TeamFilter teamFilter)
    {

        _teamUnits.Clear();
        List<BUnitModel> teamUnits = _teamUnits;

        switch (teamFilter)
        {
            case TeamFilter.Self:
                teamUnits.Add(owner);
                break;
            case TeamFilter.Ally:
                foreach (BUnitModel unit in team.units)
                {

                    if (unit.Targetable)
                    {
                        teamUnits.Add(unit);
                    }
                }
                break;
            case TeamFilter.Enemy:
                foreach (BUnitModel unit in team.units)
                {

                    if (unit.Targetable)
                    {
                        teamUnits.Add(unit);
                    }
                }
                break;
            default:
                Debug.LogError("Don't use " + teamFilter);
                break;

        }
        return teamUnits;
    }

    /// <summary>
    /// Narrows teamUnits into the shared _selectionUnits buffer. Killed keeps only dead units;
    /// every other filter keeps only alive ones. Some cases also sort the result so that index 0 is
    /// the unit the Single formation prefers.
    /// </summary>
    private static List<BUnitModel> GetSelectionUnits(BUnitModel owner, BTeamModel team, SelectionFilter selectionFilter, List<BUnitModel> teamUnits)
    {
        _selectionUnits.Clear();
        List<BUnitModel> selectionUnits = _selectionUnits;

        switch (selectionFilter)
        {
            case SelectionFilter.All:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.AllExceptSelf:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive() && unit != owner)
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.AllCanHeal:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive() && unit.stats.CanHealAndRevive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.Melee:
                // Melee starts from the team's alive front-row units and keeps only those still in
                // teamUnits, so units removed there earlier stay excluded.
                List<BUnitModel> frontRowActors = team.GetEnemyTargetFrontRowActors();
                foreach (BUnitModel unit in frontRowActors)
                {
                    if (unit.IsAlive() && teamUnits.Contains(unit))
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            // Ranged and Random select exactly as All does.
            case SelectionFilter.Ranged:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.Random:
                foreach (BUnitModel unit in teamUnits)
                {

                    if (unit.IsAlive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.Hurt:
                foreach (BUnitModel unit in teamUnits)
                {

                    // Hurt keeps alive, healable units whose HPPercent is below 1.0.
                    if (unit.IsAlive() && unit.HPPercent < 1.0f && unit.stats.CanHealAndRevive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                // Ascending HPPercent with uniqueID breaking ties; units at 0.4 (ID 9), 0.4 (ID 2)
                // and 0.7 come out as ID 2, ID 9, then the 0.7 unit.
                selectionUnits.Sort(delegate (BUnitModel p1, BUnitModel p2)
                {
                    float cmp1 = p1.HPPercent;
                    float cmp2 = p2.HPPercent;
                    if (cmp1 > cmp2)
                    {
                        return 1;
                    }
                    else if (cmp1 < cmp2)
                    {
                        return -1;
                    }
                    return p1.uniqueID - p2.uniqueID;
                });
                break;
            case SelectionFilter.StatusEffect:
                foreach (BUnitModel unit in teamUnits)
                {

                    if (unit.IsAlive() && unit.CanCure())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.HasBuff:
                foreach (BUnitModel unit in teamUnits)
                {

                    if (unit.IsAlive() && unit.HasActiveBuffs())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.Killed:
                foreach (BUnitModel unit in teamUnits)
                {
                    // Keeps units that are dead but not yet in the graveyard and can still be
                    // revived.
                    if (!unit.IsAlive() && !unit.inGraveyard && unit.stats.CanHealAndRevive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                break;
            case SelectionFilter.MinHealthExcludingMaxHealth:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive() && unit.stats.CanHealAndRevive() && unit.HPPercent < 1.0f)
                    {
                        selectionUnits.Add(unit);
                    }
                }
                // Orders by raw hp rather than HPPercent, so a unit on 200 of 250 hp comes before
                // one on 300 of 1000 even though its HPPercent is higher.
                selectionUnits.Sort(delegate (BUnitModel p1, BUnitModel p2)
                {
                    if (p1.hp > p2.hp)
                    {
                        return 1;
                    }
                    else if (p1.hp < p2.hp)
                    {
                        return -1;
                    }
                    return p1.uniqueID - p2.uniqueID;
                });
                break;
            // MinHealth keeps every alive unit, including those at full health, sorted the same
            // way by raw hp.
            case SelectionFilter.MinHealth:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                selectionUnits.Sort(delegate (BUnitModel p1, BUnitModel p2)
                {
                    if (p1.hp > p2.hp)
                    {
                        return 1;
                    }
                    else if (p1.hp < p2.hp)
                    {
                        return -1;
                    }
                    return p1.uniqueID - p2.uniqueID;
                });
                break;
            case SelectionFilter.StatusEffectThenHurt:
                foreach (BUnitModel unit in teamUnits)
                {
                    if (unit.IsAlive() && unit.CanCure())
                    {
                        selectionUnits.Add(unit);
                    }
                }
                // With no curable unit, this falls back to the Hurt selection; the recursive call
                // clears and refills the same buffer, and its result is returned directly.
                if (selectionUnits.Count == 0)
                {
                    return GetSelectionUnits(owner, team, SelectionFilter.Hurt, teamUnits);
                }
                break;
            default:
                Debug.LogError("Don't use " + selectionFilter);
                break;

        }
        return selectionUnits;
    }

    /// <summary>
    /// Uses each unit's untargetableCount as a bar that a roll must meet. A negative value always
    /// keeps the unit and consumes no roll, because of the short-circuit. Otherwise one roll from
    /// rand.Range(0f, 1f) is drawn, and the unit is kept when the roll is at least the value. For
    /// example, 0.3 keeps the unit on rolls of 0.3 or more. Input order is preserved, so any sort
    /// made by the selection step survives.
    /// </summary>
    private static List<BUnitModel> GetTargetableUnits(DRandom rand, List<BUnitModel> selectionUnits,SelectionFilter selectionFilter)
    {
        _targetableUnits.Clear();
        List<BUnitModel> targetableUnits = _targetableUnits;

        foreach (BUnitModel unit in selectionUnits)
        {
            float untargetableCount = unit.stats.untargetableCount;
            if (untargetableCount < 0 || untargetableCount <= rand.Range(0f, 1f))
            {
                targetableUnits.Add(unit);
            }
        }

        return targetableUnits;
    }

    /// <summary>
    /// Adds one unit from srcList to destList and returns it. With no selection it picks at random,
    /// which needs srcList to be non-empty. A selected unit is used if srcList contains it;
    /// otherwise nothing is added and null is returned.
    /// </summary>
    private static BUnitModel AddOneUnit(DRandom rand, List<BUnitModel> srcList, List<BUnitModel> destList, BUnitModel selectedUnit)
    {
        BUnitModel addedUnit = null;
        if (selectedUnit == null)
        {
            addedUnit = srcList[rand.Range(0, srcList.Count)];
        }
        else if (srcList.Contains(selectedUnit))
        {
            addedUnit = selectedUnit;
        }
        else
        {
            addedUnit = null;
        }

        if (addedUnit != null)
            destList.Add(addedUnit);
        return addedUnit;
    }

    /// <summary>
    /// Appends alive units whose teamMember.column equals the given value, then sorts the output by
    /// row in ascending order.
    /// </summary>
    private static void GetRowUnits(int row, List<BUnitModel> srcTargets, List<BUnitModel> outputTargets)
    {
        foreach (BUnitModel unit in srcTargets)
        {
            if (unit.teamMember.column == row && unit.IsAlive())
            {
                outputTargets.Add(unit);
            }
        }
        outputTargets.Sort(delegate (BUnitModel x, BUnitModel y) { return x.row.CompareTo(y.row); });
    }

    /// <summary>
    /// For each candidate in validTargets, counts the alive units in allTargets that share its
    /// teamMember.column, then collects the column with the highest count through GetRowUnits. Only
    /// a strictly larger count replaces the best, so ties go to the candidate reached first. For
    /// example, candidates in columns 0 and 2, where column 0 holds 3 alive units and column 2
    /// holds 2, yield column 0's units. maxRowUnit is dereferenced, so validTargets must not be
    /// empty.
    /// </summary>
    private static void GetMaxRowUnits(List<BUnitModel> validTargets, List<BUnitModel> allTargets, List<BUnitModel> outputTargets)
    {
        Dictionary<BUnitModel, int> rowCounts = new Dictionary<BUnitModel, int>();
        foreach (BUnitModel validUnit in validTargets)
        {
            rowCounts[validUnit] = 0;
            foreach (BUnitModel unit in allTargets)
            {
                if (unit.teamMember.column == validUnit.teamMember.column && unit.IsAlive())
                {
                    rowCounts[validUnit]++;
                }
            }

        }

        int maxCount = -1;
        BUnitModel maxRowUnit = null;
        foreach (var rowCount in rowCounts.Keys)
        {
            if (rowCounts[rowCount] > maxCount)
            {
                maxCount = rowCounts[rowCount];
                maxRowUnit = rowCount;
            }
        }

        GetRowUnits(maxRowUnit.teamMember.column, allTargets, outputTargets);

    }

    /// <summary>
    /// Appends to targets according to the formation; a non-null selectedUnit is honoured where the
    /// case allows it.
    /// </summary>
    private static void GetFormationFilter(BSkillModel skill, DRandom rand, List<BUnitModel> targets, List<BUnitModel> teamUnits, SelectionFilter selectionFilter, FormationFilter formationFilter, List<BUnitModel> targetableUnits, BUnitModel selectedUnit)
    {
        switch (formationFilter)
        {
            case FormationFilter.None:
                Debug.LogError("Don't use " + formationFilter);
                break;
            case FormationFilter.Single:
                // With MinHealthExcludingMaxHealth, a selected unit is used while its HPPercent is
                // below 1.0; otherwise the lowest-hp targetable unit is used.
                if (selectionFilter == SelectionFilter.MinHealthExcludingMaxHealth)
                {
                    targetableUnits.Sort(delegate (BUnitModel x, BUnitModel y) { return x.hp.CompareTo(y.hp); });
                    if (selectedUnit == null || selectedUnit.HPPercent >= 1.0f)
                    {
                        targets.Add(targetableUnits[0]);
                    }
                    else
                    {
                        targets.Add(selectedUnit);
                    }
                    
                }
                else if (selectionFilter == SelectionFilter.MinHealth)
                {
                    // MinHealth uses any selected unit, at full health or not, and otherwise the
                    // lowest-hp unit.
                    targetableUnits.Sort(delegate (BUnitModel x, BUnitModel y) { return x.hp.CompareTo(y.hp); });
                    if (selectedUnit == null)
                    {
                        targets.Add(targetableUnits[0]);
                    }
                    else
                    {
                        targets.Add(selectedUnit);
                    }
                }
                else if (selectionFilter == SelectionFilter.Hurt)
                {
                    // Keeps a selected unit that is below full health; otherwise it takes
                    // targetableUnits[0], which the Hurt selection sort has left as the lowest
                    // HPPercent.
                    if (selectedUnit == null || selectedUnit.HPPercent >= 1f)
                    {
                        targets.Sort(delegate (BUnitModel x, BUnitModel y) { return x.HPPercent.CompareTo(y.HPPercent); });
                        targets.Add(targetableUnits[0]);
                    }
                    else
                    {
                        targets.Add(selectedUnit);
                    }

                }
                else if (selectionFilter == SelectionFilter.Killed)
                {

                    // A selected unit is used only while it is dead and revivable; otherwise the
                    // first dead candidate is used.
                    if (selectedUnit == null || selectedUnit.IsAlive() || !selectedUnit.stats.CanHealAndRevive())
                    {
                        targets.Add(targetableUnits[0]);
                    }
                    else
                    {
                        targets.Add(selectedUnit);
                    }
                }
                else
                {
                    // Any other selection takes the selected unit or a random targetable one.
                    AddOneUnit(rand, targetableUnits, targets, selectedUnit);

                }

                break;
            case FormationFilter.Double:
                // The second target is drawn at random until it differs from the first, for at
                // most 30 draws, so a run of repeats can leave a single target. This needs at
                // least two targetable units.
                BUnitModel singleUnit = AddOneUnit(rand, targetableUnits, targets, selectedUnit);
                if (singleUnit != null && targetableUnits.Count >= 2)
                {
                    int count = 30;
                    while (targets.Count < 2)
                    {
                        BUnitModel unit = targetableUnits[rand.Range(0, targetableUnits.Count)];
                        if (unit != singleUnit)
                        {
                            targets.Add(unit);

                        }
                        count--;
                        if (count <= 0) break;
                    }
                }
                break;
            case FormationFilter.Row:

                // Row takes its output from teamUnits rather than targetableUnits, so units
                // dropped by the selection filter or the untargetable roll are still hit if they
                // share the column. Without a selection, the fullest column is chosen.
                if (selectedUnit == null)
                {
                    GetMaxRowUnits(targetableUnits, teamUnits, targets);
                }
                else
                {
                    GetRowUnits(selectedUnit.teamMember.column, teamUnits, targets);
                }

                break;
            case FormationFilter.Column:
                // Picks one unit, then adds every other targetable unit that shares its
                // teamMember.row.
                BUnitModel column = AddOneUnit(rand, targetableUnits, targets, selectedUnit);
                if (column != null)
                {
                    foreach (BUnitModel unit in targetableUnits)
                    {
                        if (unit != column && unit.teamMember.row == column.teamMember.row)
                        {
                            targets.Add(unit);
                        }
                    }
                }
                break;
            case FormationFilter.All:
                // When a selected unit is given but is not among the targetable units, nothing is
                // added.
                if (selectedUnit == null || targetableUnits.Contains(selectedUnit))
                {
                    targets.AddRange(targetableUnits);
                }
                break;
            case FormationFilter.YCount:

                // Rolled from the skill's Y setting at the owner's level and the skill level, then
                // floored.
                int y = Mathf.FloorToInt(skill.skillAsset.settings.GetSkillSetting(SkillSettingType.Y).Roll(rand, skill.owner.level, skill.skillLevel));
                targets.AddRange(targetableUnits);

                // Shuffle, trim from the end down to y, then pad by cycling from the front. Three
                // units shuffled to A, B, C become A, B, C, A, B with y = 5 and A, B with y = 2.
                // With y of 0 or less the list ends empty.
                ListUtil.Shuffle(rand, targets);

                while (targets.Count > y)
                {
                    BUnitModel tRemove = targets[targets.Count - 1];
                    targets.Remove(tRemove);
                }

                int idx = 0;
                while (targets.Count < y)
                {
                    BUnitModel tAdd = targets[idx % targets.Count];
                    idx++;
                    targets.Add(tAdd);
                }
                break;
        }
    }

    /// <summary>
    /// Runs only when hpPercentLessThanPercent is above 0. It removes units whose HPPercent is at
    /// or above that value, stepping i back after each removal. With 0.5, units at 0.6 and 0.5 are
    /// removed and one at 0.4 stays.
    /// </summary>
    private static void RequirementsFilter(List<BUnitModel> targets,SkillApplyToGroup group)
    {
        if(group.requirements.hpPercentLessThanPercent > 0)
        {
            for(int i=0; i < targets.Count; i++)
            {
                if (targets[i].HPPercent >= group.requirements.hpPercentLessThanPercent)
                {
                    targets.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Takes the team, selection and formation filters from the group itself.
    /// </summary>
    public static bool GetTargets(DRandom rand, BUnitModel owner, BSkillModel skill, List<BUnitModel> targets, SkillApplyToGroup group, bool trySelectedUnit)
    {
        return GetTargets(rand, owner, skill, targets, group, group.team, group.selection, group.formation, trySelectedUnit);
    }

    /// <summary>
    /// Fills targets and returns whether any were found; targets is cleared only on the summon-slot
    /// paths and is appended to everywhere else.
    /// </summary>
    public static bool GetTargets(DRandom rand, BUnitModel owner, BSkillModel skill, List<BUnitModel> targets, SkillApplyToGroup group  ,TeamFilter teamFilter, SelectionFilter selectionFilter, FormationFilter formationFilter, bool trySelectedUnit)
    {
        // Summon-slot selections target the owner alone and succeed only if the team has room;
        // they skip every later step.
        if (selectionFilter == SelectionFilter.EmptySlot)
        {
            if (owner.team.HasEmptySummonSlot())
            {
                targets.Clear();
                targets.Add(owner);
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (selectionFilter == SelectionFilter.EmptySlotSummon3)
        {
            if (owner.team.HasEmptySummonSlot() && owner.team.GetAliveSummonCount() < 3)
            {
                targets.Clear();
                targets.Add(owner);
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (selectionFilter == SelectionFilter.CorpseSlot)
        {
            if (owner.team.HasDeadSummonZombieUnit())
            {
                targets.Clear();
                targets.Add(owner);
                return true;
            }
            else
            {
                return false;
            }
        }

        // Self and Random are rewritten into plain filter combinations here, and every later step
        // works on the rewritten values.
        if (formationFilter == FormationFilter.Self)
        {
            teamFilter = TeamFilter.Self;
            selectionFilter = SelectionFilter.All;
            formationFilter = FormationFilter.All;
        }
        else if (formationFilter == FormationFilter.Random)
        {
            selectionFilter = SelectionFilter.Random;
            formationFilter = FormationFilter.Single;
        }


        BTeamModel team = GetTeam(owner, teamFilter);
        List<BUnitModel> teamUnits = GetTeamUnits(owner, team, teamFilter);

        // Hidden-unit and HP-requirement removal happen before the Self early return, so the owner
        // can be dropped from its own Self targets.
        RemoveHiddenUnits(teamUnits);

        RequirementsFilter(teamUnits,group);

        // Self returns true whatever remains, and skips selection, formation and all redirects.
        if (teamFilter == TeamFilter.Self)
        {
            targets.AddRange(teamUnits);
            return true;
        }

        BUnitModel selectedUnit = null;
        // The player's selection is read from the skill owner's team.
        if (trySelectedUnit)
        {
            if (teamFilter == TeamFilter.Ally)
            {
                selectedUnit = skill.owner.team.SelectedAllyUnit;
            }
            else if (teamFilter == TeamFilter.Enemy)
            {
                selectedUnit = skill.owner.team.SelectedEnemyUnit;
            }

            // When targeting enemies, an agro unit on the other team overrides the selection,
            // limited to the front row for Melee. GetAgroUnit searches teamUnits, so an agro unit
            // filtered out earlier leaves the selection null.
            if (teamFilter == TeamFilter.Enemy)
            {
                bool onlyfrontRow = selectionFilter == SelectionFilter.Melee;
                if (owner.team.OtherTeam.HasAgroUnit(onlyfrontRow))
                {
                    BUnitModel agroUnit = owner.team.OtherTeam.GetAgroUnit(teamUnits, onlyfrontRow);
                    selectedUnit = agroUnit;
                }
            }
        }
        if (selectedUnit != null)
        {
            // A dead selection is dropped unless the group targets Dead units, or targets Hurt
            // units and the selection's HPPercent is below 1.0.
            if (!selectedUnit.IsAlive() && group.unitState != BUnitState.Dead)
            {
                if (group.unitState == BUnitState.Hurt && selectedUnit.HPPercent < 1.0f)
                {
                    //allow hurt units to be targeted
                }
                else
                {
                    selectedUnit = null;
                }
                     
            }
        }

        List<BUnitModel> selectionUnits = GetSelectionUnits(owner, team, selectionFilter, teamUnits);
        if (selectionUnits.Count == 0)
        {
            return false;
        }

        List<BUnitModel> targetableUnits = GetTargetableUnits(rand,selectionUnits, selectionFilter);
        if (targetableUnits.Count == 0)
        {
            return false;
        }

        // A selection that is not among the final candidates is cleared, so each formation falls
        // back to its own choice.
        if(!targetableUnits.Contains(selectedUnit))
        {
            selectedUnit = null;
        }

        GetFormationFilter(skill, rand, targets, teamUnits, selectionFilter, formationFilter, targetableUnits, selectedUnit);

        //Change target to Ranger if within range
        if (!TargetMirrorImage(group, targets, rand, formationFilter) && teamFilter == TeamFilter.Enemy)
        {
           // Guard rescue runs only when targeting enemies and only when no mirror image was added
           // or swapped in.
           RangerResuce(owner, group, targets, rand);
        }

        // Wall redirection runs last, so it can override a mirror image or a rescuing unit
        // whenever exactly one target remains.
        WallFilter(targets,owner,team,teamFilter,selectionFilter,formationFilter);

        bool result = targets.Count > 0;
        return result;
    }

    /// <summary>
    /// Lets one guard on the targets' team take the hit. The first alive unit in team order that
    /// has guardWhenNextAllyAttacked set and is not already targeted replaces a randomly chosen
    /// target. That target is stored in its guardTarget, and the guard's flag is cleared so it
    /// guards only once. Nothing happens when there are no targets or the attacker is stunned.
    /// </summary>
    private static void RangerResuce(BUnitModel owner, SkillApplyToGroup group, List<BUnitModel> targets, DRandom rand)
    {
        if (targets.Count == 0)
            return;

        BTeamModel team = targets[0].team;//the enemy team
        //Look for the Ranger

        foreach (BUnitModel unit in team.units)
        {
            if(unit.IsAlive() && !owner.IsStunned() && unit.stats.guardWhenNextAllyAttacked && !targets.Contains(unit))
            {
                BUnitModel guardedTarget = targets[rand.Range(0, targets.Count)];
                unit.stats.guardTarget = guardedTarget;

                targets.Remove(guardedTarget);
                targets.Add(unit);


                unit.TriggerRescue();

                unit.stats.guardWhenNextAllyAttacked = false;
                return;
            }
        }
    }

    /// <summary>
    /// Effect ops that mirror images may absorb; the list is built on first use and reused
    /// afterwards.
    /// </summary>
    private static List<EffectModelOp> validMirrorImageEffects = null;

    private static List<EffectModelOp> GetValidMirrorImageEffects()
    {
        if(validMirrorImageEffects == null)
        {
            validMirrorImageEffects = new List<EffectModelOp>();
            validMirrorImageEffects.AddRange(new EffectModelOp[] {
            EffectModelOp.DealDamage,
            EffectModelOp.StunTargetPhysical,
            EffectModelOp.FreezeTarget,
            EffectModelOp.ReduceTargetsDefense,
            EffectModelOp.ReduceTargetsDamage,
            EffectModelOp.Agro,
            EffectModelOp.Slow,
            EffectModelOp.DOT,
            EffectModelOp.ReduceTargetsAttack,
            EffectModelOp.TurnIntoToad,
            EffectModelOp.RemoveBuffs,
            EffectModelOp.PolymorphTarget,
            EffectModelOp.ZeroDefense,
            EffectModelOp.ReduceTargetsResistance,
            EffectModelOp.DisableSoulSkill
            });
        }

        return validMirrorImageEffects;
    }

    /// <summary>
    /// Returns false at once if any effect in the group is outside the allowed list. For All, Row
    /// and Column, every mirror image of each target is appended; the loop bound is re-read, so
    /// appended images are scanned too. Otherwise each target with n images is replaced by a roll
    /// from rand.Range(0, n + 1): 0 keeps the original, and k selects image k - 1. With two images,
    /// a roll of 2 picks mirrorImages[1]. Returns true if any image was added or swapped in.
    /// </summary>
    private static bool TargetMirrorImage(SkillApplyToGroup group, List<BUnitModel> targets, DRandom rand, FormationFilter formationFilter)
    {
        bool validFormation = formationFilter == FormationFilter.All || formationFilter == FormationFilter.Row || formationFilter == FormationFilter.Column;
        bool validEffects = true;


        List<EffectModelOp> validEffectsList = GetValidMirrorImageEffects();

        

        foreach (var effect in group.effects)
        {
            if (!validEffectsList.Contains(effect.op))
            {
                return false;
            }
        }

        bool result = false;
        if (validEffects)
        {
            if (validFormation)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    if (targets[i].mirrorImages.Count > 0) {
                        for (int k = 0; k < targets[i].mirrorImages.Count; k++)
                        {
                            result = true;
                            targets.Add(targets[i].mirrorImages[k]);
                        }
                    }
                }
            }
            else
            {

                for (int i = 0; i < targets.Count; i++)
                {
                    if (targets[i].mirrorImages.Count > 0)
                    {
                        int rUnitChoice = rand.Range(0, targets[i].mirrorImages.Count + 1);
                        if (rUnitChoice > 0)
                        {
                            result = true;
                            targets[i] = targets[i].mirrorImages[rUnitChoice - 1];
                        }
                    }
                }
            }
        }
        return result;
    }
}
