/*
 * Shows a window of up to three milestone reward panels for a game event, each parented to the
 * next spawn point. DisplayRewards destroys the previous panels and picks which brackets fill the
 * slots from the claimed count. AddPanel instantiates each panel, advances displayIndex, and uses
 * the shared usedNext flag so that at most one panel per pass is marked next.
 */
using Renromex.Framework.AssetManagement.Sources;
using Renromex.Framework.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Renromex.Framework.BarrageBadger.PsuedoAnalytics;

public class MilestoneRewardsPanel : MonoBehaviour
{
    public MilestoneRewardPanel milestoneRewardPanelPrefab;
    EventRewardPanelDisplayType displayType;
    public List<Transform> pnlMilestoneSpawnPoints;

    public List<MilestoneRewardPanel> milestoneRewardPanels;
    bool usedNext;
    int displayIndex;
    /// <summary>
    /// AddPanel indexes one spawn point per slot, so pnlMilestoneSpawnPoints needs at least this
    /// many entries.
    /// </summary>
    int displayRewardCount = 3;

    private void AddPanel(MilestoneRewardPanel prefab, SKUEventRewardBracket rewardBracket, bool isMaxReward, bool canClaim, bool collected, bool disableNext)
    {
        MilestoneRewardPanel panel = Instantiate(prefab);
        panel.gameObject.SetActive(true);
        panel.transform.SetParent(pnlMilestoneSpawnPoints[displayIndex].transform, false);
        // A panel is next only if it is not the pinned last slot, is neither collected nor
        // claimable, and no earlier panel in this pass took the role.
        panel.Init(displayType, rewardBracket, isMaxReward, canClaim, !disableNext && !collected && !canClaim && !usedNext, collected);
        if (!disableNext && !collected && !canClaim && !usedNext)
        {
            usedNext = true;
        }

        milestoneRewardPanels.Add(panel);

        displayIndex++;
    }

    public void DisplayRewards(EventRewardPanelDisplayType displayType, GameEvent gameEvent)
    {
        this.displayType = displayType;

        // Other types only log an error; the panels are still rebuilt.
        if (displayType != EventRewardPanelDisplayType.CatacombMilestone && displayType != EventRewardPanelDisplayType.CatacombEvent)
        {
            Debug.LogError("Invalid milestone type " + displayType);
        }

        // clear the buttons
        while (milestoneRewardPanels.Count > 0)
        {
            Transform child = milestoneRewardPanels[0].transform;
            child.SetParent(null);
            GameObject.Destroy(child.gameObject);
            milestoneRewardPanels.RemoveAt(0);
        }

        if (gameEvent != null)
        {
            List<SKUEventRewardBracket> rewardBrackets = gameEvent.GetMilestonesRewardBrackets();
            int rewardIndex = gameEvent.GetMilestoneRewardIndex();

            SKUEventRewardBracket bracket = null;
            int claimedIndex = (int)gameEvent.claimedMilestoneCount;

            int preExtension = rewardIndex + displayRewardCount - 1 - rewardBrackets.Count;
            if (preExtension < 0)
            {
                preExtension = 0;
            }

            displayIndex = 0;
            usedNext = false;
            int displayStartingValue = claimedIndex;
            // With 10 brackets and 4 claimed, the slots show brackets 4, 5 and 9, the last pinned
            // in the third slot with next disabled. With 8 claimed, 8 + 3 > 10 overflows and the
            // slots show 7, 8 and 9. With fewer than 3 brackets any non-negative claimed count
            // overflows and display starts at 0.
            bool displayOverflow = (claimedIndex + displayRewardCount > rewardBrackets.Count);

            if (displayOverflow)
            {
                displayStartingValue = Mathf.Max(0, rewardBrackets.Count - displayRewardCount);
            }

            for (int i = 0; i < Mathf.Min(displayRewardCount, rewardBrackets.Count); i++)
            {
                bool disableNext = false;

                int bracketIndex = displayStartingValue + i;
                if (i == displayRewardCount - 1 && !displayOverflow)
                {
                    bracketIndex = rewardBrackets.Count -1 ;
                    disableNext = true;
                }

                bracket = rewardBrackets[bracketIndex];
                // canClaim holds for every bracket up to the reached milestone index, and
                // collected for every bracket below the claimed count.
                AddPanel(milestoneRewardPanelPrefab, bracket, bracketIndex == rewardBrackets.Count - 1, (rewardIndex >= bracketIndex), (claimedIndex > bracketIndex), disableNext);
            }
        }
    }
}
