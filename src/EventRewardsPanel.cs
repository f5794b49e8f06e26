/*
 * Rebuilds a vertical list of reward bracket buttons for a game event and scrolls to the current
 * bracket. DisplayRewards stores the display type, which also decides milestone mode, and clears
 * the old buttons. It then adds one button per bracket through AddButton, which passes the stored
 * type to each button's Init.
 */
using Renromex.Framework.AssetManagement.Sources;
using Renromex.Framework.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Values are explicit and skip 1 and 4, so this enum must not be used as a dense array index.
/// </summary>
public enum EventRewardPanelDisplayType
{
    CatacombEvent = 0,
    CatacombMilestone = 2,
    PvPTower = 3,
    WizardTowerMilestone = 5,
}

public class EventRewardsPanel : MonoBehaviour
{
    public Transform buttonContainer;
    public EventRewardButton btnActiveFloorPrefab;
    public EventRewardButton btnCompletedFloorPrefab;
    public EventRewardButton btnNextFloorPrefab;
    public bool isMilestone;
    public ScrollRectOptimiser scrollOptimiser;

    EventRewardPanelDisplayType displayType;

    private void AddButton(EventRewardButton prefab, SKUEventRewardBracket rewardBracket)
    {
        EventRewardButton btn = Instantiate(prefab);
        btn.Init(displayType, rewardBracket);
        btn.transform.SetParent(buttonContainer, false);
    }

    private void ButtonClicked(Button btn, int index)
    {
        
    }

    public void DisplayRewards(EventRewardPanelDisplayType displayType, GameEvent gameEvent)
    {
        this.displayType = displayType;
        isMilestone = (displayType == EventRewardPanelDisplayType.CatacombMilestone || displayType == EventRewardPanelDisplayType.WizardTowerMilestone);

        // clear the buttons
        while (buttonContainer.childCount > 0)
        {
            // Each child is detached before Destroy because Destroy only takes effect at the end
            // of the frame. Without SetParent(null), childCount would never drop and the loop
            // would not end.
            Transform child = buttonContainer.GetChild(0);
            child.SetParent(null);
            GameObject.Destroy(child.gameObject);
        }

        if (gameEvent != null)
        {
            List<SKUEventRewardBracket> rewardBrackets = isMilestone ? gameEvent.GetMilestonesRewardBrackets(): gameEvent.GetCompletedRewardBrackets();
            int rewardIndex = isMilestone ? gameEvent.GetMilestoneRewardIndex(): gameEvent.GetCompletedRewardIndex();
            int actualIndex = rewardIndex;

            // reverse the map so the milestones are displayed in the right order
            if (!isMilestone)
            {
                // A copy is reversed, so the event's own list is left untouched. The index is
                // mirrored to match: 5 brackets with index 1 give index 3, while a negative index
                // stays as it is.
                List<SKUEventRewardBracket> reversedRewards = new List<SKUEventRewardBracket>();
                reversedRewards.AddRange(rewardBrackets);
                reversedRewards.Reverse();
                rewardBrackets = reversedRewards;

                if (rewardIndex >= 0)
                {
                    rewardIndex = rewardBrackets.Count - rewardIndex - 1;
                }
            }

            // In milestone mode the threshold is one past the reached milestone. With index 2,
            // brackets 0 to 2 get the completed prefab, bracket 3 the active prefab and the rest
            // the next prefab. Otherwise only the mirrored index gets the active prefab.
            int threshholdIndex = isMilestone ? actualIndex + 1: rewardIndex;

            // Runs from the last index down, so the highest bracket is added first and sits at the
            // top of the container.
            for (int i = rewardBrackets.Count - 1; i >= 0; i--)
            {
                SKUEventRewardBracket rewardBracket = rewardBrackets[i];
                if (i < threshholdIndex)
                {
                    if(isMilestone)
                    {
                        AddButton(btnCompletedFloorPrefab, rewardBracket);
                    }
                    else
                    {
                        AddButton(btnNextFloorPrefab, rewardBracket);
                    }
                }
                else if (i == threshholdIndex)
                {
                    AddButton(btnActiveFloorPrefab, rewardBracket);
                }
                else
                {
                    AddButton(btnNextFloorPrefab, rewardBracket);
                }
            }

            // scroll to the current index
            ScrollRect scroll = GetComponentInChildren<ScrollRect>();
            // Uses the unmirrored index over the number of content children: index 2 with 8
            // children gives 0.25.
            float verticalPos = (float)actualIndex / ((float)scroll.content.transform.childCount);
            scroll.verticalNormalizedPosition = verticalPos;
        }
        if (scrollOptimiser != null)
        {
            scrollOptimiser.Refresh();
        }
    }
}
