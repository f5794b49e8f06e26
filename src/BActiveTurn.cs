/*
 * Tracks progress through the targets of one skill application. SetSkill stores the skill, sets
 * targetCount to 1 and creates one cursor per apply-to set. The accessors then resolve the current
 * unit action, or every unit action in a set, to unit views through the controller. NextTarget
 * moves a set's cursor forward by one, and the count methods compare that cursor with the set's
 * action count. Init must run first, because it creates the cursor list that SetSkill clears and
 * refills.
 */
using System.Collections.Generic;
using UnityEngine;

public class BActiveTurn {
    public BGameControllerView gc;
    public BApplySkillModel turn;
    /// <summary>
    /// One cursor per apply-to set, in the same order as turn.applyToSet. Each cursor counts the
    /// unit actions of that set that have been processed so far and is also the index of the
    /// current one.
    /// </summary>
    public List<int> applyToIndex;
    public int _targetCount;
    public int targetCount {
        get {
            return _targetCount;
        }
        set {
            _targetCount = value;
        }
    }

    public void Init(BGameControllerView gc) {
        this.gc = gc;
        applyToIndex = new List<int>();
    }

    /// <summary>
    /// Must be called before any accessor, since they all read turn. Every cursor restarts at zero,
    /// so a skill with two apply-to sets ends up with applyToIndex = [0, 0].
    /// </summary>
    public void SetSkill(BApplySkillModel skillVC) {
        targetCount = 1;
        turn = skillVC;
        applyToIndex.Clear();
        for (int i = 0; i < skillVC.applyToSet.Count; i++) {
            applyToIndex.Add(0);
        }
    }

    public BSkillApplyToModel GetApplyToSet(int targetSetIndex) {
        return turn.applyToSet[targetSetIndex];
    }

    /// <summary>
    /// Resolves the unit of the set's current action to its view. It does no range check, so it
    /// fails with ArgumentOutOfRangeException once the cursor has passed the last action.
    /// </summary>
    public IUnitView GetCurrentTarget(int targetSetIndex) {
        var index = applyToIndex[targetSetIndex];
        var unit = turn.applyToSet[targetSetIndex].unitActions[index].unitModel;
        return gc.GetUnitView(unit);
    }

    /// <summary>
    /// Logs the skill code and the sizes when the set index or the cursor is past the end, and then
    /// does the same lookup anyway.
    /// </summary>
    public BSkillApplyToUnitModel GetCurrentApplyToTarget(int targetSetIndex) {
        if (targetSetIndex >= applyToIndex.Count) {
            Debug.LogError("Out of index: " + turn.skillCode + " targetSetIndex:" + targetSetIndex + ", " + applyToIndex.Count);
        }
        var index = applyToIndex[targetSetIndex];

        if (index >= turn.applyToSet[targetSetIndex].unitActions.Count) {
            Debug.LogError("Out of action index: " + index + ">=" + turn.applyToSet[targetSetIndex].unitActions.Count);
        }
        return turn.applyToSet[targetSetIndex].unitActions[index];
    }


    public List<IUnitView> GetTargets(int targetSetIndex) {
        var ret = new List<IUnitView>();
        var applyToSet = turn.applyToSet[targetSetIndex];
        foreach (var unitAction in applyToSet.unitActions) {
            ret.Add(gc.GetUnitView(unitAction.unitModel));
        }

        return ret;
    }

    /// <summary>
    /// Same walk as GetTargets, but the list holds gc.GetUnitView results as BUnitView rather than
    /// as the interface.
    /// </summary>
    public List<BUnitView> GetTargetViews(int targetSetIndex) {
        var ret = new List<BUnitView>();
        var applyToSet = turn.applyToSet[targetSetIndex];
        foreach (var unitAction in applyToSet.unitActions) {
            ret.Add(gc.GetUnitView(unitAction.unitModel));
        }

        return ret;
    }

    /// <summary>
    /// No bound is checked here. Callers should test GetTargetsRemaining before they read the
    /// current target again.
    /// </summary>
    public void NextTarget(int targetSetIndex) {
        applyToIndex[targetSetIndex]++;
    }

    /// <summary>
    /// Example: a set with 3 unit actions and a cursor at 1 gives 3 - 1 = 2 remaining. After three
    /// NextTarget calls it gives 0.
    /// </summary>
    public int GetTargetsRemaining(int targetSetIndex) {
        int total = turn.applyToSet[targetSetIndex].unitActions.Count;
        int index = applyToIndex[targetSetIndex];
        return total - index;
    }
    public int GetTotalTargets(int targetSetIndex) {
        return turn.applyToSet[targetSetIndex].unitActions.Count;
    }

    public int GetProcessedTargets(int targetSetIndex) {
        return applyToIndex[targetSetIndex];
    }

}
