/*
 * Shows one floor's reward row in the tower list: the floor number, that floor's loot, and a
 * highlight that separates the floor that can be claimed now from the others.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using TMPro;

public class WizardTowerRewardsPanel : BaseRecordPane
{
	
	public TextMeshProUGUI floorTxt;
	public GameObject currentLevelArrow;
	public GameObject currentLevelGlow;
	public Image floorBanner;
		
	public BRewardItemsPanel rewardsItemPanel;
	public Material greyScaleMat;
	
	private SKUEventRewardBracket rewardBracket;
	
    /// <summary>
    /// The bracket is kept in a field, and its threshold, truncated to an int, is the floor number
    /// shown; for example, 12 is formatted as "12" using N0 grouping.
    /// </summary>
    public void Init(WizardTowerRecordData data)
    {
    	var rewardBracket = data.rewardBracket;
    	var isClaimable = data.isClaimable;
    	this.rewardBracket = rewardBracket;
    	rewardsItemPanel.DisplayRewards(rewardBracket.GetLootSet());
    	
    	int floor = (int)rewardBracket.threshold;
    	floorTxt.text = Localization.Instance.GetFormatedText("WizardTowerDlg.Floor", "FloorNumber", floor.ToString("N0"));
    	
    	// The arrow and the glow follow the claimable flag, so only a claimable row stands out.
    	currentLevelArrow.SetActive(isClaimable);
    	currentLevelGlow.SetActive(isClaimable);
    	
    	if (isClaimable) {
    		// A null material makes the Image fall back to its default UI material, which drops
    		// the greyscale tint.
    		floorBanner.material = null;
    	} else {
    		floorBanner.material = greyScaleMat;

    	}
    }

    
	/// <summary>
	/// This is the list's per-record hook; it casts the record to WizardTowerRecordData and passes
	/// it to Init.
	/// </summary>
	public override void Display(object data, int recordIndex)
	{
		Init(data as WizardTowerRecordData);
	}

    public void Claim()
    {
    }
    
}
