/*
 * Runs the victory screen. Show stores the combat loot, plays victory music and activates the
 * panel with both buttons hidden. The intro animation's event then starts dropping the combat
 * rewards. Each ClaimRewards click advances one step: finish the current drop, show the next
 * reward group, show the chest, open it, or finally call Complete. The chestOpen finish event
 * shows the chest's loot and advances treasureChestIndex. The flags block clicks during the intro
 * or while a chest opens, and completeCalled blocks them for good once Complete runs.
 */
using Newtonsoft.Json;
using Secure;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class BCompletePanelView : MonoBehaviour
{
	private const float dropSpeed = .25f;
	private bool playingIntroAnimation = true;
	private bool displayingTreasureChest = false;

	private BGameControllerView gameController;
	public BUnitStatsDialogView unitStatsDialog;

	public Button btnClaimRewards;
	private CombatLoot combatRewards;
	public BRewardItemsPanel rewardsItemPanel;

	public Transform pnlKeeperXP;
	public TextMeshProUGUI lblKeeperXP;
	public TextMeshProUGUI lblTrophies;

	public BChestOpen chestOpen;
	private bool completeCalled = false;
	private int treasureChestIndex = 0;

	public Button btnNext;
	public Button btnOk;
	public Animator animatorController;
	private bool playingOpenTreasureChestAnimation = false;

	public TextMeshProUGUI lblStats;
	public TextMeshProUGUI lblOk;
	public TextMeshProUGUI lblMore;

	public void TransitionOut()
	{
		animatorController.SetTrigger("TransitionOut");
		rewardsItemPanel.gameObject.SetActive(false);
	}
	
	public void OnIntroAnimationComplete()
	{
		rewardsItemPanel.gameObject.SetActive(true);
		playingIntroAnimation = false;
		rewardsItemPanel.DisplayRewards(combatRewards.combatLS);
		rewardsItemPanel.PrepAnimation();
		rewardsItemPanel.StartAnimation(dropSpeed);
        UpdateNextButtons();
	}

	private void UpdateNextButtons()
	{
		// True while a chest remains at or past the index, or while a chest exists but is not
		// being shown. Example: one chest at index 0 gives Next. After it opens the index is 1 and
		// displayingTreasureChest is true, so OK is shown.
		bool moreTxt = treasureChestIndex < combatRewards.treasureChests.Count || (combatRewards.HasTreasureChest( ) && !displayingTreasureChest);
		
		// Exactly one of Next or OK is visible until Complete sets completeCalled, after which
		// both stay hidden.
		btnNext.gameObject.SetActive(moreTxt && !completeCalled);
		btnOk.gameObject.SetActive(!moreTxt && !completeCalled);
	}

	public void Awake()
	{
		lblStats.text = Localization.Instance.GetText("Combat.VictoryDlg.StatsBtn");
		lblOk.text = Localization.Instance.GetText("Combat.VictoryDlg.OkBtn");
		lblMore.text = Localization.Instance.GetText("Combat.VictoryDlg.MoreBtn");

		// The handler is subscribed in Awake and removed in OnDestroy, so it lives exactly as long
		// as the panel.
		chestOpen.OpenAnimationFinishedEvent += ChestOpen_OpenAnimationFinishedEvent;
	}

	private void OnDestroy()
	{
		chestOpen.OpenAnimationFinishedEvent -= ChestOpen_OpenAnimationFinishedEvent;
	}

	private void ChestOpen_OpenAnimationFinishedEvent()
	{
		// This uses the same index that ClaimRewards used to show the chest. The index only moves
		// on after this loot is displayed.
		TreasureChest treasureChest = combatRewards.treasureChests[treasureChestIndex];
		treasureChest.lootSet.lootSource = Singleton<AnalyticsManager>.singleton.GetLootSourceFromChestType(treasureChest.chestType);
		rewardsItemPanel.DisplayRewards( treasureChest.lootSet );
		rewardsItemPanel.PrepAnimation();
		rewardsItemPanel.StartAnimation(dropSpeed);
		
		//Server update of chest time
		if( treasureChest.chestType == TreasureChestType.Ruby )
		{
			// Ruby chests also record the claim in the player's daily chests for this adventure
			// and difficulty.
			PlayerProfile.Instance.dailyChests.ClaimChest( gameController.adventure.advId, gameController.difficulty );
		}
			
		// Clearing the flag lets ClaimRewards accept clicks again.
		playingOpenTreasureChestAnimation = false;
		treasureChestIndex++;
		UpdateNextButtons();
	}

	public void Show( CombatLoot combatRewards )
	{
		// At most one chest is kept. For example, three chests become one by removing 2 entries
		// starting at index 1.
		if (combatRewards.treasureChests.Count > 1)
		{
			Debug.LogError("Should only have a max of one treasure chest");
			combatRewards.treasureChests.RemoveRange(1, combatRewards.treasureChests.Count - 1);
		}

		SoundManager.PlayMusic (AudioEffectType.BGM_VICTORY, .75f, 0, false);

		pnlKeeperXP.gameObject.SetActive( false );

		// The chest handler and Complete rely on this controller, so Show must run before either
		// of them.
		gameController = FindObjectOfType<BGameControllerView>();
		this.combatRewards = combatRewards;
		btnNext.gameObject.SetActive( false );
		btnOk.gameObject.SetActive( false );
		rewardsItemPanel.gameObject.SetActive( false );

		CheckFirstTimeEvents( combatRewards.combatLS );

		gameObject.SetActive( true );
	}

	private void CheckFirstTimeEvents(LootSet rewardSet)
	{
	}

	public void Close()
	{
		gameObject.SetActive(false);
		StopAllCoroutines();
	}

	/// <summary>
	/// Repeats the first two steps of ClaimRewards, without the chest or completion steps. Once
	/// everything is shown, a click here does nothing.
	/// </summary>
	private void RewardsClicked()
	{
		if (!rewardsItemPanel.IsAnimationFinished())
		{
			rewardsItemPanel.ForceAnimationFinish();
		}
		else if (rewardsItemPanel.IsThereMoreRewardsToDisplay())
		{
			rewardsItemPanel.LoadNextGroup();
			rewardsItemPanel.PrepAnimation();
			rewardsItemPanel.StartAnimation(dropSpeed);
		}
		else
		{
			// clicked on rewards panel when the animation is done. We could lock in this
			// button, but even if it's misclicked, the player benefits (it just closes the dialog)
		}
	}

	public void ClaimRewards()
	{
		// Clicks are ignored during the intro animation, while a chest is opening, and after
		// completion.
		if( completeCalled || playingIntroAnimation || playingOpenTreasureChestAnimation )
		{
			return;
		}

		SoundManager.PlaySFX (AudioEffectType.UI_CLICK2, 1);
		// A click during a running drop only skips it to its end. Nothing else changes, so the
		// buttons are not updated.
		if (!rewardsItemPanel.IsAnimationFinished())
		{
			rewardsItemPanel.ForceAnimationFinish();
			return;
		}
		else if (rewardsItemPanel.IsThereMoreRewardsToDisplay())
		{
			rewardsItemPanel.LoadNextGroup();
			rewardsItemPanel.PrepAnimation();
			rewardsItemPanel.StartAnimation(dropSpeed);
			return;
		}
		else if (treasureChestIndex < combatRewards.treasureChests.Count)
		{
            // A chest takes two clicks: the first shows the closed chest, the second starts
            // opening it.
            if (!displayingTreasureChest)
            {
                TreasureChest treasureChest = combatRewards.treasureChests[treasureChestIndex];
                displayingTreasureChest = true;

                chestOpen.ShowTreasureChest(treasureChest.chestType);

                rewardsItemPanel.LoadNextGroup();
            }
            else
            {

                // The flag is set before the trigger, so clicks stay ignored until
                // ChestOpen_OpenAnimationFinishedEvent clears it.
                playingOpenTreasureChestAnimation = true;
                chestOpen.TriggerOpenAutoDestroyChest();

            }
		}
		else
		{
			Complete();
		}
		UpdateNextButtons();
	}

	private void Complete()
	{
		// Only adventures with a positive id check for a newly unlocked campaign. If one exists,
		// the unlocked dialog takes over and returns to the menu when its own closing animation
		// ends.
		if( gameController.adventure.advId > 0 )
		{
            CampaignData campaignData = PlayerProfile.Instance.GetNewlyUnlockedCampaign( true );
			if( campaignData != null )
			{
				gameController.uiController.campaignUnlockedDialog.Show(campaignData);
				btnNext.gameObject.SetActive(false);
				btnOk.gameObject.SetActive(false);
				completeCalled = true;

				return;
			}
		}

		completeCalled = true;
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK2, 1);
		gameController.ReturnToMainMenu( AnalyticsManager.CombatStatus.Win );
	}

	public void BtnStats_Clicked()
	{
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK1, 1);
		unitStatsDialog.Show();
	}
}
