/*
 * Draws one milestone record in the scroller. Display passes the record to Init, which copies its
 * fields, shows the bracket's loot, and calls DisplayVis to choose sprites, grey tint and progress
 * fill for the claimed, claimable or other look. Claimed plays the claim animation on a pane
 * already marked claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class CatacombsRewardPane : BaseRecordPane
{
	public TextMeshProUGUI pointsTxt;

	public GameObject initialSkullObj;
	public GameObject claimedTxtObj;
	public GameObject claimableGlow;
	public GameObject markerGlow;

	public Image pointsBanner;
	public Image markerImg;
	public Image fillbarImg;
	public Image border;
	public Image bg;

	public BRewardItemsPanel rewardsItemPanel;
	public Animator rewardsClaimedAnimator;

	public Material greyScaleMat;

	/// <summary>
	/// Index 0 of each list is the unclaimed look, 1 the claimed look and 2 the claimable look;
	/// markerList is only read at 0 and 1.
	/// </summary>
	public List<Sprite> borderList;
	public List<Sprite> bgList;
	public List<Sprite> markerList;
	public List<Sprite> bannerList;

	private enum RewardPaneState
	{
		Current,
		Claimed,
		Unclaimed,
		Locked
	}

	private SKUEventRewardBracket rewardBracket;
	private bool isClaimable = false;
	private int nextPane = 0;
	private bool showNextPane = false;
	private bool isFirstPane = false;
	private bool isClaimed = false;
	private RewardPaneState currentState;


	/// <summary>
	/// recordIndex is not read. The pane's position comes from nextPane in the record instead.
	/// </summary>
	public override void Display(object data, int recordIndex)
	{
		Init(data as CatacombsRewardData);
	}	

	public void Init(CatacombsRewardData data)
	{
		rewardBracket = data.rewardBracket;
		isClaimable = data.isClaimable;
		nextPane = data.nextPane;
		showNextPane = data.showNextPane;
		isFirstPane = data.isFirstPane;
		isClaimed = data.isClaimed;
		rewardsItemPanel.DisplayRewards(rewardBracket.GetLootSet());
		DisplayVis();
	}

	private void DisplayVis()
	{
		pointsTxt.text = Localization.Instance.GetFormatedText("CatacombsDlg.Points", "Score", rewardBracket.threshold.ToString("N0"));
		claimableGlow.SetActive(isClaimable);
		markerGlow.SetActive(isClaimed);
		claimedTxtObj.SetActive(isClaimed);
		initialSkullObj.SetActive(isFirstPane);

		// Materials and tints are reset first, so a pane drawn again after being greyed starts
		// from the plain look.
		pointsBanner.material = null;
		pointsBanner.color = Color.white;
		bg.material = null;
		bg.color = Color.white;
		border.material = null;
		border.color = Color.white;

		if (isClaimed)
		{
			markerImg.sprite = markerList[1];
			bg.sprite = bgList[1];
			border.sprite = borderList[1];
			pointsBanner.sprite = bannerList[1];
		}
		else
		{
			markerImg.sprite = markerList[0];
			bg.sprite = bgList[0];
			border.sprite = borderList[0];
			pointsBanner.sprite = bannerList[0];

			// Only panes that are neither claimed nor claimable get the greyscale material and
			// grey tint.
			if (!isClaimable)
			{
				pointsBanner.material = greyScaleMat;
				pointsBanner.color = Color.grey;
				bg.material = greyScaleMat;
				bg.color = Color.grey;
				border.material = greyScaleMat;
				border.color = Color.grey;
			}
		}

		// Applied after the claimed branch, so the claimable sprites replace the unclaimed ones.
		// The manager never marks a bracket as both claimed and claimable.
		if (isClaimable)
		{
			markerImg.sprite = markerList[1];
		    bg.sprite = bgList[2];
		    border.sprite = borderList[2];
		    pointsBanner.sprite = bannerList[2];
		}

		GameEvent currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent == null)
		{
			return;
		}

		List<SKUEventRewardBracket> reward_brackets = currentGameEvent.GetMilestonesRewardBrackets();
		int prevPointThreshold;
		// The bar measures from the previous bracket's threshold, or from 0 for the first bracket,
		// up to this bracket's threshold.
		if (nextPane == 0)
		{
			prevPointThreshold = 0;
		}
		else
		{
			SKUEventRewardBracket prevReward = reward_brackets[nextPane - 1];
			prevPointThreshold = (int)prevReward.threshold;
		}

		SKUEventRewardBracket nextRewardBracket = reward_brackets[nextPane];
		if (showNextPane)
		{
			// Fill is (score − previous threshold) / (this threshold − previous threshold). For
			// example, thresholds 100 and 300 with score 200 give 100 / 200 = 0.5. Unity clamps
			// fillAmount to 0..1, so a bracket not yet started shows empty and one already passed
			// shows full.
			float pointsDivisor = (int)currentGameEvent.score - prevPointThreshold;
			float nextPointsDivisor = nextRewardBracket.threshold - prevPointThreshold;
			fillbarImg.fillAmount = pointsDivisor / nextPointsDivisor;
		}
		else
		{
			fillbarImg.fillAmount = 0;
		}
	}

	public void Claimed()
	{
		GameEvent currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent != null)
		{
			// Only a pane already marked claimed fires the trigger, whose name must match a
			// trigger in the animator.
			if (isClaimed)
			{
				rewardsClaimedAnimator.SetTrigger("RewardClaimed");
			}
		}
	}

	public bool IsAlreadyClaimed()
	{
		return isClaimed;
	}

}
