/*
 * Runs the Wizard's Tower menu. It fetches the active tower event, enables or greys out the enter,
 * refresh and collect controls from the floor and claim counts, and shows the floor and top-floor
 * rewards. Player ticket changes come in through a profile event, subscribed while the menu is
 * enabled. A once-per-second tick updates the event-end and free-ticket countdowns. Ticket
 * purchases, floor resets and rewarded videos all go through shared dialogs; their success
 * callbacks change the player profile and save it. When boss fights are enabled, the boss level is
 * reached once 30 milestones are claimed, and it changes button state, the top reward and the
 * collect reset.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Secure;
using System;
using Renromex.Framework.LiNK.SKU;
using Renromex.Common.LiNK;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public class WizardsTowerMenu : Menu {

	public DataAsset dataAsset;
	
	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblFloorRewards;
	public TextMeshProUGUI lblTopFloorRewards;
	public TextMeshProUGUI lblResetFloorBtn;
	public TextMeshProUGUI lblYouHave;
	public TextMeshProUGUI lblGetTickets;
	public TextMeshProUGUI lblCollectBtn;
	public TextMeshProUGUI lblEnterBtn;
	
	public InputField txtClaimedCount;
	public InputField txtFloorsCleared;

	public TextMeshProUGUI lblTickets;
	public TextMeshProUGUI lblFreeTicketsCountdown;
	public TextMeshProUGUI lblEventEndCountdown;

	public TextMeshProUGUI enterTowerBtnLabel;
	public Image enterTowerBtnIco;
	public TextMeshProUGUI enterTowerTicketTxt;
	
	public TextMeshProUGUI refreshBtnLabelTxt;
	public TextMeshProUGUI refreshBtnCostTxt;
	public Image refreshGemIcon;

	public Transform pnlMain;
	public Transform pnlDebug;

	public Button btnEnterTower;
	public Button btnCollect;
	public Button btnInfo;
	public Button btnRefresh;
	public Button videoBtn;
	public WizardTowerRewardsManager wizardsTowerRewardsManager;
	public TextMeshProUGUI videoBtnTxt;

	public GameObject ticketsBGActive;
	public Image ticketsImg;
	public TextMeshProUGUI lblPurchaseTicketsPrice;

	public BRewardItemsPanel topFloorRewardsPanel;
	
	GameEvent currentGameEvent;
    DateTime endDateUTC;
    int floorsCompleted;
    /// <summary>
    /// This is the floor cap that IsBossLevel, RefreshGameEvent and EnterTowerButtonEnabled compare
    /// against.
    /// </summary>
    int maxFloors = 30;

    int time;
    
    /// <summary>
    /// Shows or hides the whole main panel.
    /// </summary>
    public void SetValidEvent(bool valid)
    {
    	pnlMain.gameObject.SetActive(valid);
    }

	void Awake () 
	{
        lblTitle.text = Localization.Instance.GetText("WizardTowerDlg.Title");
        lblFloorRewards.text = Localization.Instance.GetText("WizardTowerDlg.FloorRewards");
        lblTopFloorRewards.text = Localization.Instance.GetText("WizardTowerDlg.TopFloorRewards");
        lblResetFloorBtn.text = Localization.Instance.GetText("WizardTowerDlg.ResetFloorBtn");
        lblYouHave.text = Localization.Instance.GetText("WizardTowerDlg.YouHave");
        lblGetTickets.text = Localization.Instance.GetFormatedText("WizardTowerDlg.GetTickets", "Qty", DataAsset.Instance.def.formulas.towerTicketPackQty.ToString());
        lblCollectBtn.text = Localization.Instance.GetText("WizardTowerDlg.CollectBtn");
        lblEnterBtn.text = Localization.Instance.GetText("WizardTowerDlg.EnterBtn");

		// This value is read here but not used by any method in this class.
		time = (int)SKUSettingsManager.getSingleton().AdsSettings.reduceMinsPerVideo;
		
		// Awake runs before OnEnable, so the enter button is forced grey here. Then OnEnable's
		// ticket sync turns it back on when the player has tickets and the floor rules allow it.
		RefreshGameEvent();
		EnterTowerButtonEnabled(false);

		videoBtn.onClick.AddListener(() => WatchVideoClicked());

		btnInfo.onClick.AddListener(() => InfoBtnClicked());
		btnRefresh.onClick.AddListener(() => RefreshClicked());
		
		pnlDebug.gameObject.SetActive(false);
	}

	void OnEnable() {
		// The handler is called at once with change 0 so the ticket UI matches the profile without
		// waiting for a change. UpdateMe is found by name through InvokeRepeating, so renaming it
		// silently stops the countdowns.
		PlayerProfile.Instance.wizardsTower.WizardTowerTicketsChangedEvent += WizardTowerTicketsChangedEvent;
		WizardTowerTicketsChangedEvent((int)PlayerProfile.Instance.wizardsTower.wizardTowerTickets, 0);
		InvokeRepeating("UpdateMe", 0.0f, 1.0f);
	}
	
	void OnDisable() {
		// OnDestroy also unsubscribes. Removing a handler that is not attached does nothing, so
		// doing it twice is harmless.
		PlayerProfile.Instance.wizardsTower.WizardTowerTicketsChangedEvent -= WizardTowerTicketsChangedEvent;
		CancelInvoke("UpdateMe");
	}
	
	void OnDestroy() {
		PlayerProfile.Instance.wizardsTower.WizardTowerTicketsChangedEvent -= WizardTowerTicketsChangedEvent;
	}
	
	public void Open() {
		Show ();
		SoundManager.PlaySFX(AudioEffectType.UI_OPENWIZARDTOWER);
		
		lblPurchaseTicketsPrice.text = DataAsset.Instance.def.formulas.towerTicketPackCost.ToString();
		
        // When there is no active event, RefreshGameEvent has already hidden the menu and shown a
        // message, so the ticket and video labels are not updated.
        if (!RefreshGameEvent())
        {
        	return;
        }
        
		WizardTowerTicketsChangedEvent((int)PlayerProfile.Instance.wizardsTower.wizardTowerTickets, 0);
		int sec = (int)SKUSettingsManager.getSingleton().AdsSettings.reduceMinsPerVideo;
		videoBtnTxt.text = Localization.Instance.GetFormatedText("WizardTowerDlg.WatchVideoBtn", "Time", "-" + sec.ToString());
	}
		
	/// <summary>
	/// The enter button needs tickets above zero, but EnterTowerButtonEnabled can still grey it out
	/// when the floors are finished.
	/// </summary>
	void WizardTowerTicketsChangedEvent (int newWizardTowerTicketsAmount, int change)
	{
		EnterTowerButtonEnabled (newWizardTowerTicketsAmount>0);
		lblTickets.text = newWizardTowerTicketsAmount.ToString();
		
		if (newWizardTowerTicketsAmount>0) {
			ActivateTicketsAvailable(true);
		} else {
			ActivateTicketsAvailable(false);
		}
	}

	void BuyTicketSuccess() {
    	// Adds one pack of tickets, saves without the flag that btnCollect_Clicked passes, and
    	// logs the pack's cost and quantity.
    	PlayerProfile.Instance.wizardsTower.AddWizardTowerTickets(DataAsset.Instance.def.formulas.towerTicketPackQty);
    	PlayerProfile.Instance.Save(false);
    	AnalyticsManager.singleton.BuyTowerTickets(DataAsset.Instance.def.formulas.towerTicketPackCost, DataAsset.Instance.def.formulas.towerTicketPackQty);
	}

	void WatchVideoSuccess() {
    	// The rewarded video shortens the wait for the next free ticket by the configured amount.
    	PlayerProfile.Instance.wizardsTower.DeductFromNextTicketTime((int)SKUSettingsManager.getSingleton().AdsSettings.reduceMinsPerVideo);
    	PlayerProfile.Instance.Save(false);
	}

	void ActivateTicketsAvailable(bool isOn)
	{
		if (isOn)
		{
			ticketsImg.color = Color.white;
			lblTickets.color = Color.white;
		}
		
		else  
		{
			ticketsImg.color = Color.grey;
			lblTickets.color = Color.grey;
		}
		
		ticketsBGActive.SetActive (isOn);
	}
	
	public void ShowPurchaseTickets()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		int qty = DataAsset.Instance.def.formulas.towerTicketPackQty;
		int cost = DataAsset.Instance.def.formulas.towerTicketPackCost;

		// The success callback is registered before the dialog opens, so BuyTicketSuccess runs
		// only if the Metal purchase goes through.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(BuyTicketSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("WizardTower.ConfirmPurchase", "Qty", qty.ToString()), cost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
	}

	public void WatchVideoClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		// The callback gets a success flag. On failure, the error text from the ad helper is shown
		// as-is.
		NKDontDestroySingleton<AdsHelper>.getSingleton().ShowRewardedIfReady(delegate(bool result, string errorMsg) {
            if (result) {
            	WatchVideoSuccess();
        	} else {
            	Menus.Instance.confirmDialog.ShowOk(errorMsg, null);
            }
        	
        }, AnalyticsManager.VideoRewardType.WizardTowerRefreshTicket.ToString());
	}

	public override void BackClicked ()
	{
		Hide ();
	}
	
	public void EnterTower() {
		
		// The boss flag is stored in session data before the party menu opens, whichever branch
		// runs.
		SessionData.Instance.isWizardTowerBossFight = IsBossLevel();
		
		if (WizardsTower.enableBossFight && IsBossLevel()) {

			// The yes action is added before ShowYesNo, so accepting the boss prompt opens the
			// party menu and declining does nothing.
			Menus.Instance.confirmDialog.AddYesAction(() => {
				Menus.Instance.partyMenu.Open(GameMode.WizardsTower);
			});

			Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("WizardTowerDlg.ConfirmBossFight.Title"), null , null);
		} else {
			Menus.Instance.partyMenu.Open(GameMode.WizardsTower);
		}
	}

	public void UpdateBossFloorRewards() {
		
		if (WizardsTower.enableBossFight) {
			// The last milestone bracket is treated as the boss floor. Its manual reward gets the
			// boss loot for the configured boss level appended to it.
			var floorRewards = currentGameEvent.GetMilestonesRewardBrackets();
			var lastFloorBracket = floorRewards[floorRewards.Count - 1];
			var bossLootSet = lastFloorBracket.SetupManualReward();
			var level = DataAsset.Instance.def.formulas.randomCombat.GetWizardBossLevel();
			bossLootSet.Append(lastFloorBracket.GetBossLootSet(level) );
		}
	}
	
	bool IsBossLevel() {
		// With no event this is false. Otherwise it is the boss level once at least 30 milestones
		// are claimed, whatever the score.
		return currentGameEvent != null && (int)currentGameEvent.claimedMilestoneCount >= maxFloors;
	}
	
	public bool RefreshGameEvent ()
	{
        // Any call can hide the menu: when no event is active, the method shows a message and
        // returns false before touching buttons or rewards.
        currentGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
        if (currentGameEvent != null)
        {
        	PlayerProfile.Instance.wizardsTower.CheckGameEvent(currentGameEvent);
        }

        //Default just incase the game event is disabled when entering the UI
        endDateUTC = DateTime.UtcNow;

        if (currentGameEvent != null)
        {

        	floorsCompleted = (int)currentGameEvent.score;
        	endDateUTC = currentGameEvent.skuEvent.endDate;

			// A negative score is clamped to zero floors.
			if (floorsCompleted < 0) {
				floorsCompleted = 0;
			}
        }
        else
        {
			Hide();
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("WizardTowerDlg.NoActiveEvent"), null); 
            return false;
        }

		// Reaching 30 floors disables entering and refreshing, unless boss fights are on and 30
		// milestones are claimed. In that case the boss floor stays playable.
		bool disable = floorsCompleted >= maxFloors;
        
        if (WizardsTower.enableBossFight && IsBossLevel()) {
        	disable = false;
        }
        
		EnterTowerButtonEnabled(!disable);
		EnableRefreshBtn(!disable);

		wizardsTowerRewardsManager.DisplayRewards(currentGameEvent);

		var currentRewardIndex = currentGameEvent.GetMilestoneRewardIndex();
		var claimedCount = (int)currentGameEvent.claimedMilestoneCount;
		// Collect replaces Enter while unclaimed milestones remain. For example, 2 claimed with
		// reward index 4 shows Collect; 5 claimed with index 4 shows Enter.
		var canCollectRewards = claimedCount <= currentRewardIndex;
		
		btnCollect.gameObject.SetActive(canCollectRewards);
		btnEnterTower.gameObject.SetActive(!canCollectRewards);
        
        UpdateBossFloorRewards();
        
        DisplayTopFloorRewards();
		return true;
	}
	
	void UpdateMe() {

		// When the event has run out, the event is fetched again and the countdown is recomputed
		// from the new end date, or from now if none is active.
		TimeSpan countdownTimeSpan = TimeUtils.GetTimeRemainning(endDateUTC);
		
		if (countdownTimeSpan.Ticks < 0) { //Event has ran-out
			RefreshGameEvent();
			countdownTimeSpan = TimeUtils.GetTimeRemainning(endDateUTC);
		}

		string timeLeftAsString = TimeUtils.TimeRemainingToTKFormat(countdownTimeSpan);
		lblEventEndCountdown.text = Localization.Instance.GetFormatedText("WizardTowerDlg.EndsIn", "Time", timeLeftAsString);
		
		var timeRemainingToNewTicket = PlayerProfile.Instance.wizardsTower.FreeTicketTimeRemainning();
		lblFreeTicketsCountdown.text = Localization.Instance.GetFormatedText("WizardTowerDlg.NewTicketInTimer", "Countdown", TimeUtils.TimeRemainingToTKFormat(timeRemainingToNewTicket));
	}

	void EnterTowerButtonEnabled (bool enable)
	{
		// Entering is blocked at 30 or more floors even with tickets, except on the boss level
		// when boss fights are on.
		var needFloorsComplete = floorsCompleted >= maxFloors;
        
        if (WizardsTower.enableBossFight && IsBossLevel()) {
        	needFloorsComplete = false;
        }
        
		if (enable && !needFloorsComplete)
		{
			enterTowerBtnLabel.color = Color.white;
			enterTowerBtnIco.color = Color.white;
			enterTowerTicketTxt.color = Color.white;
			btnEnterTower.interactable = true;
		}
		
		else 
		{
			enterTowerBtnLabel.color = Color.grey;
			enterTowerBtnIco.color = Color.grey;
			enterTowerTicketTxt.color = Color.grey;
			btnEnterTower.interactable = false;
		}
	}

	void EnableRefreshBtn(bool enable)
	{
		btnRefresh.interactable = enable;
		
		if (enable)
		{
			refreshBtnLabelTxt.color = Color.white;
			refreshBtnCostTxt.color = Color.white;
			refreshGemIcon.color = Color.white;
		}
		
		else 
		{
			refreshBtnLabelTxt.color = Color.grey;
			refreshBtnCostTxt.color = Color.grey;
			refreshGemIcon.color = Color.grey;
		}
	}

	public void btnCollect_Clicked()
	{
		// IsBossLevel is read before the claimed count is incremented, because the increment
		// itself can change the result.
		var isBossLevel = IsBossLevel();
		
		List<SKUEventRewardBracket> milestoneReward = new List<SKUEventRewardBracket>();
		milestoneReward.AddRange(currentGameEvent.GetMilestonesRewardBrackets());
		
		// The loot is converted to an adventure level that comes from the claimed count before it
		// goes up.
		var level = DataAsset.Instance.def.formulas.randomCombat.GetWizardTowerAdventureLevel((int)currentGameEvent.claimedMilestoneCount);
		
		// The claimed count is the index of the next unclaimed bracket. With 3 claimed, the fourth
		// bracket is paid.
		var reward = milestoneReward [(int)currentGameEvent.claimedMilestoneCount];
	
		var lootSet = reward.GetLootSet();
		lootSet = lootSet.Convert( LootSetConvertConfig.CreateBasicAdventure(level) );
		
		Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetFormatedText("WizardTower.CollectRewardsMessage", "Floor", reward.threshold.ToString("N0") ));

		// Update claimed count
		currentGameEvent.claimedMilestoneCount++;

        if (WizardsTower.enableBossFight && isBossLevel) {
    		// Collecting the boss reward restarts the tower: both the claimed count and the score
    		// go back to zero.
    		currentGameEvent.claimedMilestoneCount = 0;
        	currentGameEvent.SetScore(0);
        }

		// Save Player
		PlayerProfile.Instance.Save(true);
	}

	/// <summary>
	/// Coming back from another menu, such as the party menu after a run, rereads the event and the
	/// tickets.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom) {
		RefreshGameEvent();
		WizardTowerTicketsChangedEvent((int)PlayerProfile.Instance.wizardsTower.wizardTowerTickets, 0);
	}
	
	void DisplayTopFloorRewards() {
		var floorRewards = currentGameEvent.GetMilestonesRewardBrackets();
		// The top reward is normally the last bracket. Before the boss level with boss fights on,
		// the boss floors are skipped: 32 brackets with 2 boss floors gives index 29.
		var rewardIndex = floorRewards.Count - 1;
		if (WizardsTower.enableBossFight && !IsBossLevel()) {
			rewardIndex -= WizardsTower.bossFightFloors;
		}
		var rewardBracket = floorRewards[rewardIndex];
		topFloorRewardsPanel.DisplayRewards(rewardBracket.GetLootSet());
	}
	
	private void InfoBtnClicked()
	{
		var text = Localization.Instance.GetText("WizardTowerDlg.Info");
		Menus.Instance.confirmDialog.ShowOk(text, null);
	}
	
	private void RefreshClicked()
	{
		var text = Localization.Instance.GetText("WizardTower.ConfirmReset");
		var cost = 50;
		// The reset costs 50 Metal here and uses the same shared dialog pattern: register the
		// success callback, then show the purchase.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(FloorResetPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(text, cost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
	}
	
	
	private void FloorResetPurchaseSuccess()
	{
		PlayerProfile.Instance.wizardsTower.ResetMonsters();
		
		 // The confirmation message is opened by name one second after the monsters reset.
		 Invoke ("ConfirmedPurchaseSuccess", 1.0f);
	}
	
	void ConfirmedPurchaseSuccess() {
		 
		 Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("WizardTower.CurrentFloorReset"), null);
	}
	
	public void SetClaimedCount() {
	}
	
	public void SetFloorsCleared() {
	}

	public void SkipFreeTicketCountdown() {
		
	}

	public void EndEventNow() {
	}
}
