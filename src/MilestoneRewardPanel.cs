/*
 * Displays one milestone reward bracket. Init sets the threshold label, fills the loot panel and
 * stores the state flags. Start copies those flags into animator parameters, and Claim marks the
 * panel claimed through the animator.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class MilestoneRewardPanel : MonoBehaviour
{
    public TextMeshProUGUI lbl;
    public SKUEventRewardBracket rewardBracket;
    public BRewardItemsPanel rewardItemsPanel;
    public Image borderImg;
    public Animator animator;

    public int rewardIndex;
    public int claimedIndex;
    public bool isMaxReward;
    public bool canClaim;
    public bool claimed;
    public bool isNext;
    public bool collected;

    [HideInInspector]
    public EventRewardPanelDisplayType displayType;

    /// <summary>
    /// If lbl is missing, Init returns before the loot is shown and before canClaim, isNext and
    /// collected are stored, so Start then sends their previous values. Only the two milestone
    /// types set text; any other type logs an error and continues.
    /// </summary>
    public void Init(EventRewardPanelDisplayType displayType, SKUEventRewardBracket rewardBracket, bool isMaxReward, bool canClaim, bool isNext, bool collected)
    {
        this.displayType = displayType;
        this.rewardBracket = rewardBracket;
        this.isMaxReward = isMaxReward;
        if (lbl == null)
        {
            return;
        }
        switch (displayType)
        {
            case EventRewardPanelDisplayType.CatacombMilestone:
                lbl.text = rewardBracket.threshold.ToString("N0");
                break;
            case EventRewardPanelDisplayType.WizardTowerMilestone:
                lbl.text = "Floor " + rewardBracket.threshold.ToString("N0");
                break;
            default:
                Debug.LogError("Unknown type " + displayType);
                break;
        }

        rewardItemsPanel.DisplayRewards(rewardBracket.GetLootSet());
        this.isMaxReward = isMaxReward;
        this.canClaim = canClaim;
        this.isNext = isNext;
        this.collected = collected;
    }

    /// <summary>
    /// Reads the flags Init stored, so Init must run before this first frame. MilestoneRewardsPanel
    /// calls it right after Instantiate.
    /// </summary>
    public void Start()
    {
        animator.SetBool("IsMaxReward", isMaxReward);
        animator.SetBool("CanClaim", canClaim);
        animator.SetBool("IsNext", isNext);
        animator.SetBool("Collected", collected);
    }

    public void Claim()
    {
        claimed = true;
        animator.SetBool("Claimed", true);
    }
}
