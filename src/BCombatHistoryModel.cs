/*
 * Keeps two first-in-first-out queues of BApplySkillModel, turns and actions: the Add methods
 * append at the end and the Dequeue methods take from the front. Only turns exposes a count.
 * Dequeuing an empty queue throws ArgumentOutOfRangeException from the list indexer.
 */
using System.Collections.Generic;

public class BCombatHistoryModel
{
    public List<BApplySkillModel> turns = new List<BApplySkillModel>();
    private List<BApplySkillModel> actions = new List<BApplySkillModel>();

    public int TurnCount
    {
        get
        {
            return this.turns.Count;
        }
    }
    
    public void AddTurnToHistory(BApplySkillModel turn)
    {
        this.turns.Add(turn);
    }

    public void AddActionToHistory(BApplySkillModel action)
    {
        this.actions.Add(action);
    }

    public BApplySkillModel DequeueTurn()
    {
        BApplySkillModel turn = this.turns[0];
        this.turns.RemoveAt(0);
        return turn;
    }

    public BApplySkillModel DequeueAction()
    {
        BApplySkillModel action = this.actions[0];
        this.actions.RemoveAt(0);
        return action;
    }

    public void Clear()
    {
        this.turns.Clear();
        this.actions.Clear();
    }
}
