/*
 * Builds the wizard tower milestone reward list for a game event, highest milestone first, and
 * scrolls a record scroller to the milestone that can be claimed next. A null event displays an
 * empty record set without scrolling.
 */
using Renromex.Framework.AssetManagement.Sources;
using Renromex.Framework.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class WizardTowerRewardsManager : MonoBehaviour
{
    public WizardTowerRewardsPanel wizardTowerRewardsPanelPrefab;

    public ScrollRect scroller;
    public GameObject parentGrid;
    public RecordScrollerPanel recordScrollerPanel;

    private List<WizardTowerRewardsPanel> wizardTowerRewardsPanels = new List<WizardTowerRewardsPanel>();

    public void DisplayRewards(GameEvent gameEvent)
    {
        List<WizardTowerRecordData> recordData = new List<WizardTowerRecordData>();

        // clear the buttons
        while (wizardTowerRewardsPanels.Count > 0)
        {
            Transform child = wizardTowerRewardsPanels[0].transform;
            child.SetParent(null);
            GameObject.Destroy(child.gameObject);
            wizardTowerRewardsPanels.RemoveAt(0);
        }

        if (gameEvent != null)
        {
            List<SKUEventRewardBracket> rewardBrackets = new List<SKUEventRewardBracket>();
            // Copied into a new list, so the removal below does not touch the event's own list.
            rewardBrackets.AddRange(gameEvent.GetMilestonesRewardBrackets());
            int rewardIndex = gameEvent.GetMilestoneRewardIndex();

            // With the boss fight enabled, the last bracket stays hidden until the claimed count
            // reaches the second-to-last index. With 10 brackets, it appears from claimed count 9
            // on.
            if (WizardsTower.enableBossFight && (int)gameEvent.claimedMilestoneCount < rewardBrackets.Count - 1)
            {
                rewardBrackets.RemoveAt(rewardBrackets.Count - 1);
            }

            for (int i = 0; i < rewardBrackets.Count; i++)
            {
                SKUEventRewardBracket rewardBracket = rewardBrackets[i];

                WizardTowerRecordData record = new WizardTowerRecordData();
                record.rewardBracket = rewardBracket;
                record.isClaimable = (i == (int)gameEvent.claimedMilestoneCount);

                recordData.Add(record);
            }
        }

        recordData.Reverse();
        recordScrollerPanel.Display(recordData.ToArray());

        // The jump happens under Unrestricted movement, so the scroll view applies no elastic
        // bounds during it; Elastic is restored straight after.
        scroller.movementType = ScrollRect.MovementType.Unrestricted;
        if (gameEvent != null)
        {
            // Mirrors the claimed index after the reversal: 9 records with 5 claimed scroll to
            // record 3, which is bracket 5.
            recordScrollerPanel.ScrollToRecordIndex(recordData.Count - (int)gameEvent.claimedMilestoneCount - 1);
        }
        scroller.movementType = ScrollRect.MovementType.Elastic;
    }
}
