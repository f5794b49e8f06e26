/*
 * Builds the milestone reward list for the boss-portal event. DisplayRewards turns each reward
 * bracket into a BossPortalRewardData, marking which brackets are claimed, which one is claimable
 * and which boss icon to use. It hands them to a record scroller that shows BossPortalRewardPane
 * records. Each pane's Init copies the data in, and DisplayVis picks sprites and greyscale from
 * the claimed and claimable flags.
 */
using Renromex.Framework.LiNK.SKU;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-pane settings worked out by DisplayRewards and copied into a pane by Init.
/// </summary>
public class BossPortalRewardData
{
	public SKUEventRewardBracket rewardBracket;
	public bool isClaimable;
	public int nextPane;
	public bool showNextPane;
	public bool isFirstPane;
	public bool isClaimed;
	public UnitCode bossUnitCode;
}
public class BossPortalRewardPane : BaseRecordPane
{
	public TMPro.TextMeshProUGUI pointsTxt;
	public GameObject claimedTxtObj;
	public GameObject claimableGlow;
	public Image pointsBanner;
	public Image border;
	public Image bg;
	public Image iconBoss;
	public BRewardItemsPanel rewardsItemPanel;
	public Animator rewardsClaimedAnimator;
	public Material greyScaleMat;

	public List<Sprite> borderList;
	public List<Sprite> bgList;
	public List<Sprite> markerList;
	public List<Sprite> bannerList;
	public List<Sprite> zalussBossIconList;

	public Button btnClaim;

	private SKUEventRewardBracket rewardBracket;
	private bool isClaimable;
	private int nextPane;
	private bool showNextPane;
	private bool isFirstPane;
	private bool isClaimed;

	private RewardPaneState currentState;

	private enum RewardPaneState
	{
		Current, Claimed, Unclaimed, Locked
	}
	/// <summary>
	/// Entry point used by the record scroller; the record index isn't used.
	/// </summary>
	public override void Display(object data, int recordIndex)
	{
		Init(data as BossPortalRewardData);
	}

	public void Init(BossPortalRewardData data)
	{
		this.rewardBracket = data.rewardBracket;
		this.isClaimable = data.isClaimable;
		this.nextPane = data.nextPane;
		this.showNextPane = data.showNextPane;
		this.isFirstPane = data.isFirstPane;
		this.isClaimed = data.isClaimed;

		// Bosses at or after Star12Boss2 in UnitCode order get the second icon; earlier bosses get
		// the first.
		UnitAsset unit = DataAsset.Instance.def.GetUnit(data.bossUnitCode);

		if(unit.unitCode >= UnitCode.Star12Boss2)
        {
			this.iconBoss.sprite = this.zalussBossIconList[1];
        }
		else
        {
			this.iconBoss.sprite = this.zalussBossIconList[0];
		}

		this.rewardsItemPanel.DisplayRewards(this.rewardBracket.GetLootSet());
		
		this.DisplayVis();
	}
	/// <summary>
	/// Everything is first reset to white with no material, so greyscale appears only when the
	/// unclaimed, unclaimable branch applies it.
	/// </summary>
	private void DisplayVis()
	{
		this.pointsTxt.text = Localization.Instance.GetFormatedText("BossPortalDlg.RewardStage", "Stage", this.rewardBracket.threshold.ToString("N0"));

		this.claimableGlow.SetActive(this.isClaimable);
		this.claimedTxtObj.SetActive(this.isClaimed);

		btnClaim.gameObject.SetActive(false);		
		pointsBanner.material = null;
		pointsBanner.color = Color.white;

		bg.material = null;
		bg.color = Color.white;

		border.material = null;
		border.color = Color.white;

		if (this.isClaimed)
		{
			this.bg.sprite = this.bgList[1];
			this.border.sprite = this.borderList[1];
			this.pointsBanner.sprite = this.bannerList[1];
		}
		else
		{
			bg.sprite = this.bgList[0];
			this.border.sprite = this.borderList[0];
			this.pointsBanner.sprite = this.bannerList[0];
			if (this.isClaimable == false)
			{
				pointsBanner.material = this.greyScaleMat;
				pointsBanner.color = Color.grey;

				bg.material = this.greyScaleMat;
				bg.color = Color.grey;
				
				border.material = this.greyScaleMat;
				border.color = Color.grey;
			}
		}

		// This is checked after the claimed branch, so a claimable pane always ends on the
		// highlighted sprites.
		if (this.isClaimable)
		{
			this.bg.sprite = this.bgList[2];
			this.border.sprite = this.borderList[2];
			this.pointsBanner.sprite = this.bannerList[2];
		}

		GameEvent currentEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortal);

		if(currentEvent == null)
        {
			return;
        }

		List<SKUEventRewardBracket> rewardBrackets = currentEvent.GetMilestonesRewardBrackets();

		float lastPointsNeeded;

		if(this.nextPane == 0)
        {
			lastPointsNeeded = 0;
        }
        else
        {
			SKUEventRewardBracket lastTierRewardBracket = rewardBrackets[this.nextPane - 1];
			lastPointsNeeded = lastTierRewardBracket.threshold;
		}
	}

	//Play the claimed animation for this pane
	public void Claimed()
	{
		// The animation fires only while an event is active and the pane is marked claimed.
		GameEvent currentEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortal);

		if (currentEvent != null && this.isClaimed == true)
		{
			this.rewardsClaimedAnimator.SetTrigger("RewardClaimed");
		}
	}

	//Just to stop the animation being played again
	//Called when we return from the reward dialog
	public bool IsAlreadyClaimed()
	{
		return this.isClaimed;
	}


}
public class BossPortalRewardsManager : MonoBehaviour
{
	public ScrollRect scroller;
	public RecordScrollerPanel pnlRecordScroller;

	private List<BossPortalRewardPane> bossPortalRewardsPanels = new List<BossPortalRewardPane>();

	private void Awake()
	{
	}
	/// <summary>
	/// Any tracked panes are destroyed first. Data is then built from the last bracket down to the
	/// first and reversed, so the scroller receives it in bracket order.
	/// </summary>
	public void DisplayRewards(GameEvent gameEvent, int bossStage)
	{
		List<BossPortalRewardData> rewardDatas = new List<BossPortalRewardData>();

		while (this.bossPortalRewardsPanels.Count > 0)
		{
			Transform t = this.bossPortalRewardsPanels[0].transform;
			t.SetParent(null);
			Destroy(t.gameObject);
			this.bossPortalRewardsPanels.RemoveAt(0);
		}

		if (gameEvent != null)
		{
			List<SKUEventRewardBracket> milestonesRewardBrackets = gameEvent.GetMilestonesRewardBrackets();

			int currentTier = gameEvent.GetMilestoneRewardIndex();

			//If we join the guild later then we also automatically level up a bit
			DateTime joinedGuildDate = Secure.PlayerProfile.Instance.guildData.joinedGuildDate;
			DateTime startEventDate = gameEvent.skuEvent.startDate;
			// For players who joined the guild after the event started, this runs once, guarded by
			// appliedJoinGuildRewards. It sets the claimed count just past the reached milestone:
			// reached index 3 gives a count of 4, so brackets 0 to 3 show as claimed.
			if(joinedGuildDate > startEventDate && Secure.PlayerProfile.Instance.bossPortal.appliedJoinGuildRewards == false)
            {
				gameEvent.claimedMilestoneCount = currentTier + 1;
				Secure.PlayerProfile.Instance.bossPortal.appliedJoinGuildRewards = true;
			}

			int claimedMilestoneCount = gameEvent.claimedMilestoneCount;

			for (int s = milestonesRewardBrackets.Count - 1; s >= 0; s--)
			{
				bool showNextPane = false;

				SKUEventRewardBracket rewardBracket = milestonesRewardBrackets[s];

				// Brackets up to one past the reached milestone are flagged to show the next pane.
				if (s <= currentTier+1)
				{
					showNextPane = true;
				}

				BossPortalRewardData rewardData = new BossPortalRewardData();
				rewardData.rewardBracket = rewardBracket;
				// Bracket s uses the boss of stage s+1.
				rewardData.bossUnitCode = DataAsset.Instance.def.GetBossCode(s + 1);
				// Only the bracket at the claimed count can be claimable, and only if its index is
				// below the boss stage. Example: count 2 and stage 4 make bracket 2 claimable and
				// brackets 0 and 1 claimed.
				rewardData.isClaimable = (s == claimedMilestoneCount && s < bossStage);
				rewardData.nextPane = s;
				rewardData.showNextPane = showNextPane;
				rewardData.isFirstPane = s == 0;
				rewardData.isClaimed = claimedMilestoneCount > s;

				rewardDatas.Add(rewardData);
			}
		}

		rewardDatas.Reverse();

		this.pnlRecordScroller.Display(rewardDatas.ToArray());

		if (gameEvent != null)
		{
			// Scrolls to the first unclaimed bracket, whose index equals the claimed count.
			int scrollTo = gameEvent.claimedMilestoneCount;
			this.pnlRecordScroller.ScrollToRecordIndex(scrollTo);
		}
	}

	public List<BossPortalRewardPane> GetBossPortalRewardPanes()
	{
		return this.bossPortalRewardsPanels;
	}
}
