/*
 * Drives the event menu. Open shows it, sets the rules text and calls RefreshGameEvent. That
 * method fetches the active event, fills in the points, starts an asynchronous rank lookup,
 * rebuilds the milestone list through catacombsRewardsManager, and chooses between the collect and
 * enter buttons. Collecting opens the reward dialog, raises claimedMilestoneCount, saves, and sets
 * playClaimedAnimation, so that ReturnShow refreshes again and animates a pane. Update redraws the
 * countdown every frame and refreshes once the end date has passed. The three Show* methods each
 * look up the event afresh and report through the shared confirm dialog.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;

public class CatacombsMenu : Menu
{
	public DataAsset dataAsset;

	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblTopRewards;
	public TextMeshProUGUI lblTopPlayersBtn;
	public TextMeshProUGUI lblNextFight;
	public TextMeshProUGUI lblEnterBtn;
	public TextMeshProUGUI lblCollectBtn;
	public TextMeshProUGUI lblEventEndCountdown;
	public TextMeshProUGUI lblEventPoints;
	public TextMeshProUGUI lblRank;

	/// <summary>
	/// When true, Update stops after the base update, so the countdown is no longer redrawn or
	/// checked for expiry.
	/// </summary>
	private bool exiting = false;

    /// <summary>
    /// Set by RefreshGameEvent and read by Update, btnCollect_Clicked and DisplayTopFloorRewards.
    /// It is null when no event is active, and in that case RefreshGameEvent hides the menu.
    /// </summary>
    private GameEvent currentGameEvent;
	public Button btnEnterTower;
	public Button btnCollect;

	public Button btnTopPlayers;
	public Button btnInfo;

    public TextMeshProUGUI CatacombsRuleTxt;
    public BRewardItemsPanel topRewardsPanel;

	public CatacombsRewardsManager catacombsRewardsManager;
    /// <summary>
    /// Set when a reward is collected and cleared in ReturnShow, so the claim animation is
    /// attempted once, on the first return to this menu after collecting.
    /// </summary>
    private bool playClaimedAnimation = false;

	void Awake()
	{
        (btnInfo.onClick as UnityEngine.Events.UnityEvent).AddListener(InfoBtnClicked);

		// The static labels are localized once here. The points, rank and countdown labels are
		// instead rewritten on each refresh or frame.
		lblTitle.text			= Localization.Instance.GetText("CatacombsDlg.Title");
		lblTopRewards.text		= Localization.Instance.GetText("CatacombsDlg.TopRewards");
		lblTopPlayersBtn.text	= Localization.Instance.GetText("CatacombsDlg.TopPlayersBtn");
		lblNextFight.text		= Localization.Instance.GetText("CatacombsDlg.NextFight");
		lblEnterBtn.text		= Localization.Instance.GetText("CatacombsDlg.EnterBtn");
		lblCollectBtn.text		= Localization.Instance.GetText("CatacombsDlg.CollectBtn");
	}

	public void Open()
	{
		Show();
		SoundManager.PlaySFX(AudioEffectType.UI_OPENCATACOMBS);
        // The rule text comes from the profile's current ruleset and is set on every open, before
        // the event data is refreshed.
        CatacombsRuleTxt.text = Secure.PlayerProfile.Instance.GetCatacombRuleset().LocDesc();
        RefreshGameEvent();
    }

    // ---------------------------------------------------------------------
	public void btnEnterTower_Clicked()
	{
        // Starts party selection for the event mode, with -1 and Difficulty.None passed as they
        // stand.
        Menus.Instance.partyMenu.Open(GameMode.Catacombs, -1, Difficulty.None);
	}

	// ---------------------------------------------------------------------
	public void btnCollect_Clicked()
	{
		// claimedMilestoneCount is used as an index into the milestone list, so the first
		// unclaimed bracket is always the one paid out. For example, with three brackets and one
		// claimed, bracket 1 is paid. The button is only active when RefreshGameEvent found that
		// count at or below GetMilestoneRewardIndex.
		SKUEventRewardBracket rewardBracket = currentGameEvent.GetMilestonesRewardBrackets()[currentGameEvent.claimedMilestoneCount];
		LootSet loots = rewardBracket.GetLootSet();

        // Set before the dialog opens, so that ReturnShow, which runs when control comes back from
        // the dialog, knows to attempt the claim animation.
        playClaimedAnimation = true;
        Menus.Instance.rewardItemsDialog.Open(loots, Localization.Instance.GetText("CatacombsDlg.RewardsTitle"));

        // The count is raised only after the loot set has been read, and is saved at once. The
        // next refresh then moves the claim on to the following bracket.
        currentGameEvent.claimedMilestoneCount++;
		Secure.PlayerProfile.Instance.Save(true);
    }

    public void TopPlayersClicked()
    {
		Menus.Instance.topAttackersDialog.Open(SKUEventType.Catacombs);
    }

	// ---------------------------------------------------------------------
	public void RefreshGameEvent()
	{
		// Re-read on every refresh, so the menu follows whichever event the manager currently
		// reports as active.
		currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent == null)
		{
			Hide();
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CatacombsDlg.NoActiveEvent"));
			return;
		}

		if (lblEventPoints != null)
		{
			lblEventPoints.text = Localization.Instance.GetFormatedText("CatacombsDlg.Points", "Score", currentGameEvent.score.ToString("N0"));
		}

		// Rank may take time to generate, clear UI in the meantime
		lblRank.text = string.Empty;
		// The callback runs when the rank lookup finishes, and on failure the label stays empty. A
		// rank is written only when the profile has a linked account. A placing percent of exactly
		// 1.0 is shown as unranked rather than as a percentage.
		currentGameEvent.RefreshRank(delegate(bool success, GameEvent me)
		{
			if (!success)
			{
				return;
			}

			if (GameController.Instance.profile.LiNKAccount != null)
			{
				if (currentGameEvent.GetPlacingPercent() == 1.0f)
				{
					lblRank.text = Localization.Instance.GetText("CatacombsDlg.Unranked");
				}
				else
				{
					lblRank.text = Localization.Instance.GetFormatedText("CatacombsDlg.Rank", "Value", currentGameEvent.GetPlacingPercentStr());
				}
			}
		});

        // Display Rewards
        catacombsRewardsManager.DisplayRewards(currentGameEvent);

		// Claim Button Check
		int nextReward = currentGameEvent.GetMilestoneRewardIndex();
		// Collect shows while claimedMilestoneCount is at or below GetMilestoneRewardIndex. For
		// example, index 2 with 2 claimed shows collect, and with 3 claimed shows enter instead.
		// Exactly one of the two buttons is ever active.
		bool isClaimable = currentGameEvent.claimedMilestoneCount <= nextReward;
		btnCollect.gameObject.SetActive(isClaimable);
		btnEnterTower.gameObject.SetActive(!isClaimable);

        DisplayTopFloorRewards();
	}

	// ---------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();

		if (exiting) return;

		// Countdown
		if (currentGameEvent != null)
		{
			// Negative ticks mean the end date has passed. RefreshGameEvent then reloads the event
			// and hides the menu if none is active. The label is still written from this frame's
			// span.
			TimeSpan timeSpan = TimeUtils.GetTimeRemainning(currentGameEvent.skuEvent.endDate);
			if (timeSpan.Ticks < 0)
			{
				RefreshGameEvent();
			}

			lblEventEndCountdown.text = Localization.Instance.GetFormatedText("CatacombsDlg.EndsIn", "Time", TimeUtils.TimeRemainingToTKFormat(timeSpan));
		}

	}

	// ---------------------------------------------------------------------
	public void ShowMilestoneRewards()
	{
		// This local hides the field, so the dialog reflects the manager's current event even if
		// the menu has not been refreshed.
		GameEvent currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CatacombsDlg.Milestone.DataNotFound"));
			return;
		}
		
		string msg = Localization.Instance.GetFormatedText("CatacombsDlg.Milestone.CurrentPoints",   "Points", currentGameEvent.score.ToString("N0"));
		msg += "\n\n";

		List<SKUEventRewardBracket> reward_brackets = currentGameEvent.GetMilestonesRewardBrackets();
		// Walks the brackets from last to first, so the last bracket is listed first. Each
		// threshold the score has reached gets the heading text in front of it.
		for (int i = reward_brackets.Count - 1; i >= 0; --i)
		{
			SKUEventRewardBracket reward_bracket = reward_brackets[i];
			
			if (currentGameEvent.score >= reward_bracket.threshold)
			{
				msg += Localization.Instance.GetText("CatacombsDlg.Milestone.ClaimmedEventPointsHeading") + " ";
			}
			
			msg += Localization.Instance.GetFormatedText("CatacombsDlg.Milestone.ClaimmedEventPointsScore",    "Points", reward_bracket.threshold.ToString("N0"));
		}

		Menus.Instance.confirmDialog.ShowOk(msg);
	}

	// ---------------------------------------------------------------------
	public void ShowPlacementRewards()
	{
		GameEvent currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CatacombsDlg.Milestone.DataNotFound"));
			return;
		}
		
		string msg = Localization.Instance.GetFormatedText("CatacombsDlg.Milestone.CurrentPoints",   "Points", currentGameEvent.score.ToString("N0"));
		msg += "\n\n";
		
		// Same listing as ShowMilestoneRewards, but over GetCompletedRewardBrackets.
		List<SKUEventRewardBracket> reward_brackets = currentGameEvent.GetCompletedRewardBrackets();
		for (int i = reward_brackets.Count - 1; i >= 0; --i)
		{
			SKUEventRewardBracket reward_bracket = reward_brackets[i];
			
			if (currentGameEvent.score >= reward_bracket.threshold)
			{
				msg += Localization.Instance.GetText("CatacombsDlg.Milestone.ClaimmedEventPointsHeading") + " ";
			}
			
			msg += Localization.Instance.GetFormatedText("CatacombsDlg.Milestone.ClaimmedEventPointsScore",    "Points", reward_bracket.threshold.ToString("N0"));
		}
		
		Menus.Instance.confirmDialog.ShowOk(msg);
	}

	// ---------------------------------------------------------------------
    public void ShowLeaderboard()
	{
		GameEvent currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
		if (currentGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CatacombsDlg.Milestone.DataNotFound"));
			return;
		}

		string metric = currentGameEvent.eventID;
		if (GameController.Instance.profile.LiNKAccount == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("Catacombs.LeaderboardDlg.Error"));
			return;
		}
		// Requests the scores around the player's own in the metric named by the event ID, with 3
		// passed as it stands. On error the message and error text are shown. Otherwise the above,
		// equal and below groups are listed in that order, one score and its metadata per line.
		GameController.Instance.profile.LiNKAccount.Scores_GetNeighbours.Call(metric, 3, delegate (HttpError error, LeaderboardModel response)
			{
				if (error != null)
				{
					string msg = Localization.Instance.GetText("Catacombs.LeaderboardDlg.Error") + "\n\n" + error.ToString();
					Menus.Instance.confirmDialog.ShowOk(msg);

					return;
				}

				string msg1 = Localization.Instance.GetText("Catacombs.LeaderboardDlg.Heading") + "\n\n";
				foreach(ScoreModel model in response.scores.above)
				{
					msg1 += model.score.ToString("N0") + ": " + model.metadata + "\n";
				}

				foreach(ScoreModel model in response.scores.equal)
				{
					msg1 += model.score.ToString("N0") + ": " + model.metadata + "\n";
				}

				foreach(ScoreModel model in response.scores.below)
				{
					msg1 += model.score.ToString("N0") + ": " + model.metadata + "\n";
				}

				Menus.Instance.confirmDialog.ShowOk(msg1);
			});
	}

    private void DisplayTopFloorRewards()
    {
        List<SKUEventRewardBracket> reward_brackets = currentGameEvent.GetMilestonesRewardBrackets();
        // The last milestone bracket's loot is shown as the top prize. The list must hold at least
        // one bracket, or this index is out of range.
        SKUEventRewardBracket lastRewardBracket = reward_brackets[reward_brackets.Count - 1];
        topRewardsPanel.DisplayRewards(lastRewardBracket.GetLootSet());
    }

    private void InfoBtnClicked()
    {
		string text = Localization.Instance.GetText("CatacombsDlg.Info");
		Menus.Instance.confirmDialog.ShowOk(text);
    }

    public override void ReturnShow(Menu menuReturnedFrom)
    {
        // Runs whenever another menu hands control back here, so changes made there, such as a
        // claim, are redrawn before the animation check.
        RefreshGameEvent();
        if (playClaimedAnimation)
        {
            // Plays the claim animation on the first pane marked claimed, then stops looking.
            for(int i = 0; i < catacombsRewardsManager.GetCatacombsRewardPanes().Count; i++)
            {
                CatacombsRewardPane pane = catacombsRewardsManager.GetCatacombsRewardPanes()[i];
                if (pane.IsAlreadyClaimed())
                {
                    pane.Claimed();
                    break;
                }
            }

            playClaimedAnimation = false;
        }
    }

    // ---------------------------------------------------------------------
    public override void BackClicked()
    {
        Hide();
    }
}
