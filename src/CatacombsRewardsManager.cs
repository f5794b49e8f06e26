/*
 * Turns each of the event's milestone brackets into a CatacombsRewardData record and passes the
 * records, in bracket order, to the record scroller. It then scrolls to the first unclaimed
 * milestone. Each record carries the claim state and progress-bar flags that CatacombsRewardPane
 * draws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View state for one bracket, read by CatacombsRewardPane.Init. nextPane holds the bracket's own
/// index in the milestone list.
/// </summary>
public class CatacombsRewardData
{
    public SKUEventRewardBracket rewardBracket;
    public bool isClaimable = false;
    public int nextPane = 0;
    public bool showNextPane = false;
    public bool isFirstPane = false;
    public bool isClaimed = false;
}

public class CatacombsRewardsManager : MonoBehaviour
{
    public CatacombsRewardPane catacombsRewardsPanePrefab;
    public ScrollRect scroller;
    public GameObject parentGrid;

    public RecordScrollerPanel pnlRecordScroller;

    /// <summary>
    /// Panes held here are destroyed at the start of each DisplayRewards and returned by
    /// GetCatacombsRewardPanes.
    /// </summary>
    private List<CatacombsRewardPane> catacombsRewardsPanels = new List<CatacombsRewardPane>();

    void Awake()
    {
        
    }

    public void DisplayRewards(GameEvent gameEvent)
    {
        List<CatacombsRewardData> minigameRewards = new List<CatacombsRewardData>();

        // Clear Pool
        while (catacombsRewardsPanels.Count > 0)
        {
            Transform instanceToRemove = catacombsRewardsPanels[0].transform;
            instanceToRemove.SetParent(null);
            GameObject.Destroy(instanceToRemove.gameObject);
            catacombsRewardsPanels.RemoveAt(0);
        }

        if (gameEvent != null)
        {
            List<SKUEventRewardBracket> reward_brackets = gameEvent.GetMilestonesRewardBrackets();
            int nextReward = gameEvent.GetMilestoneRewardIndex();
            int claimedReward = gameEvent.claimedMilestoneCount;
            
            // Records are built from last to first and reversed below, so the array reaches the
            // scroller in bracket order.
            for (int i = reward_brackets.Count - 1; i >= 0; --i)
            {
                bool showNextPane = false;
                SKUEventRewardBracket reward_bracket = reward_brackets[i];
                // A progress bar is drawn for every bracket up to one past the milestone index.
                // For example, with index 1, brackets 0 to 2 get a bar and bracket 3 stays empty.
                if (i <= (nextReward + 1))
                {
                    showNextPane = true;
                }

                CatacombsRewardData data = new CatacombsRewardData();
                data.rewardBracket = reward_bracket;
                // Only the bracket at claimedMilestoneCount is claimable, and every lower bracket
                // counts as claimed. For example, 2 claimed marks brackets 0 and 1 claimed and
                // bracket 2 claimable.
                data.isClaimable = i == claimedReward;
                data.nextPane = i;
                data.showNextPane = showNextPane;
                data.isFirstPane = i == 0;
                data.isClaimed = claimedReward > i;

                minigameRewards.Add(data);
            }
        }

        minigameRewards.Reverse();

        pnlRecordScroller.Display(minigameRewards.ToArray());

        if (gameEvent != null)
        {
            int claimedReward1 = gameEvent.claimedMilestoneCount;
            // Uses the claimed count as the record index. Since records are in bracket order, this
            // lands on the first unclaimed bracket.
            pnlRecordScroller.ScrollToRecordIndex(claimedReward1);
        }
    }

    public List<CatacombsRewardPane> GetCatacombsRewardPanes()
    {
        return catacombsRewardsPanels;
    }
}
