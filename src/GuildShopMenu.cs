/*
 * Runs the guild shop screen. Open builds the item list from SKU settings and the player's saved
 * data, loads the items' balances, and then creates one pane per item, sorted by end date. Each
 * pane raises PaneClickedEvent back to this menu. A click either claims a finished reward or
 * reloads balances and puts all of the player's guild marks into the item, deducting only the
 * marks reported as used. The listOfItems field is shared state: FetchListOfItemsToCheck must fill
 * it before the balance load, the weekly refresh and the pane sync read it. The buy-marks buttons
 * open a purchase dialog priced by any active guild-marks sale.
 */
using UnityEngine;
using System.Collections.Generic;
using Renromex.LiNK.Net;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using CodeStage.AntiCheat.Storage;
using SmartLocalization;
using Renromex.Players.Caching;
using Renromex.Players.LocalStorage;
using RSG;
using Renromex.Framework.Utils;
using Renromex.Players.Profiles;
using UnityEngine.UI;

public class GuildShopMenu : Menu {

	public Button backBtn;
	public Button guildsBtn;
	public Button buyGuildMarksBtn;
	public Button buyGuildMarksSaleBtn;

	public GameObject shopPanePrefab;
	public GameObject shopRewardsPanePrefab;
	public GameObject content;

	public GameObject guildMarksSpendModeObj;
	public TextMeshProUGUI guildMarksTxt;
	public GameObject loadingObj;

	/// <summary>
	/// Rebuilt on every Open and trimmed after the first balance load and after claims. Panes are
	/// matched to these entries by reference, not by SKU.
	/// </summary>
	List<GuildShopItem> listOfItems;

	//Localisation
	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblLoading;
	public TextMeshProUGUI lblGoToGuildsBtn;
	public TextMeshProUGUI lblAssign;
	public TextMeshProUGUI lblBuyGuildMarksBtn;
	public TextMeshProUGUI lblDescription;

	/// <summary>
	/// These three are set together by UpdateBuyGuildMarksBtn and passed unchanged to the purchase
	/// dialog. A null saleItemDef with a multiplier of 1.0 means no sale applies.
	/// </summary>
	private ShopItemDef shopItemDef;
	private ShopItemDef saleItemDef = null;
	private float saleMultiplier = 1.0f;
	private void Awake() {
		lblTitle.text = Localization.Instance.GetText ("GuildShop.Title");
		lblLoading.text = Localization.Instance.GetText ("GuildShop.Loading");
		lblGoToGuildsBtn.text = Localization.Instance.GetText ("GuildShop.GoToGuildsBtn");
		lblAssign.text = Localization.Instance.GetText ("GuildShop.Assign");
		lblBuyGuildMarksBtn.text = Localization.Instance.GetText ("GuildShop.BuyGuildMarksBtn");
		lblDescription.text = Localization.Instance.GetText ("GuildShop.Description");

		backBtn.onClick.AddListener(BackClicked);
		guildsBtn.onClick.AddListener(GuildsClicked);
		buyGuildMarksBtn.onClick.AddListener(BuyGuildMarksClicked);
		// Both buttons share one handler; the sale state lives only in which button is visible and
		// in the fields above.
		buyGuildMarksSaleBtn.onClick.AddListener(BuyGuildMarksClicked);

	}
	
	public override void BackClicked()
	{
		Hide();
	}
	public void Open(bool fromMyGuildMenu = false)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Show ();
		guildsBtn.gameObject.SetActive(!fromMyGuildMenu);
	
		CheckForSpendMarkMode ();
		UpdateBuyGuildMarksBtn();

		FetchListOfItemsToCheck ();

		// The load is asynchronous, so panes appear only when FirstBalanceLoadCallback runs, not
		// when Open returns.
		LoadShopItemBalances (FirstBalanceLoadCallback);
		RefreshWeeklyShopFixedItems();
		// The info dialog shows once, the first time the player opens the shop while holding
		// marks. The flag is saved so it does not show again.
		if(!Secure.PlayerProfile.Instance.shownGuildMarksInfo && (int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks > 0) {
			Menus.Instance.guildPrestigeDialog.Open(GuildDialogType.GuildMarks);
			Secure.PlayerProfile.Instance.shownGuildMarksInfo = true;
			Secure.PlayerProfile.Instance.Save();
		}
	}
	/// <summary>
	/// Coming back from another menu only refreshes the marks count and the existing panes;
	/// balances are not reloaded.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom) {
		CheckForSpendMarkMode();
		UpdateShopPanes();
	}
	private void FetchListOfItemsToCheck()
	{
		List<SKUGuildShopItem> tempSKUList = SKUSettings.Instance.GetAllGuildShopItems();
		listOfItems = new List<GuildShopItem>();
		foreach(SKUGuildShopItem skuShopItem in tempSKUList)
		{
			// Active and fixed items are always looked up with true. Other SKUs are kept only when
			// the lookup with false returns data, so inactive items the player has no record for
			// never enter the list.
			if (skuShopItem.IsActive() || skuShopItem.isFixed) {
				listOfItems.Add (Secure.PlayerProfile.Instance.heroBattleData.GetGuildShopItemDataForSku (skuShopItem, true));
			}
			else
			{
				GuildShopItem tempItem = Secure.PlayerProfile.Instance.heroBattleData.GetGuildShopItemDataForSku(skuShopItem, false);
				if (tempItem != null) {
					listOfItems.Add (tempItem);
				}
			}
		}
		Secure.PlayerProfile.Instance.Save ();
	}

	public delegate void LoadBalancesCallback(bool success);
		
	private void LoadShopItemBalances(LoadBalancesCallback callback)
	{
		loadingObj.SetActive (true);
		GuildShopItem.LoadBalances (listOfItems, delegate(bool success, List<GuildShopItem> items) {
			loadingObj.SetActive (false);
			if (callback != null) {
				callback (success);
			}
		});

	}
	/// <summary>
	/// Keeps fixed items, active items and items still waiting to be claimed, so an ended event
	/// stays visible until its reward is taken. Removal uses a second list because a List cannot be
	/// changed while foreach walks it.
	/// </summary>
	private void FirstBalanceLoadCallback(bool success)
	{
		if (success) {
			List<GuildShopItem> removalList = new List<GuildShopItem>();
			foreach (GuildShopItem item in listOfItems) {
				if(item.fixedItem)
					continue;
				if(item.skuItem.IsActive())
					continue;
				if(item.ReadyToClaim())
					continue;

				removalList.Add(item);
			}
			foreach (GuildShopItem item in removalList) {
				listOfItems.Remove(item);
			}
			listOfItems.Sort(SortByEndDate);
			CheckAndShowShopPanes();
			UpdateShopPanes();
		} else {
			Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildShop.FailedToLoadStore"));
		}
	}

	/// <summary>
	/// Orders by end date, soonest first, and breaks ties by SKU id so the order is stable. For
	/// example, two items ending at the same moment with ids 3 and 7 sort as 3 then 7.
	/// </summary>
	private int SortByEndDate(GuildShopItem itemA, GuildShopItem itemB)
	{
		if(itemA.skuItem.endDate < itemB.skuItem.endDate)
			return -1;
		else if(itemA.skuItem.endDate > itemB.skuItem.endDate)
			return 1;
		return itemA.skuItem.id.CompareTo(itemB.skuItem.id);
	}
	/// <summary>
	/// Syncs the content children with listOfItems in both directions. Every child is assumed to
	/// carry a GuildShopPane. New panes are appended as the last sibling, so panes created later do
	/// not follow the sort order.
	/// </summary>
	private void CheckAndShowShopPanes()
	{
		foreach (GuildShopItem item in listOfItems) {
			bool alreadyExists = false;
			foreach (Transform child in content.transform) {
				GuildShopPane tempPane = child.gameObject.GetComponent<GuildShopPane>();
				if (tempPane.guildShopItem == item) {
					alreadyExists = true;
					break;
				}
			}

			if(!alreadyExists) {
				MakeNewPane(item);
			}
		}
		//		Remove Items
		foreach (Transform child in content.transform) {
			GuildShopPane tempPane = child.gameObject.GetComponent<GuildShopPane>();

			bool exists = false;
			foreach (GuildShopItem item in listOfItems) {
				if (tempPane.guildShopItem == item) {
					exists = true;
					break;
				}
			}

			if(!exists) {
				tempPane.PaneClickedEvent -= PaneClicked;
				// Destroy takes effect after the current frame's update, so the loop over
				// content.transform still sees this child. Unsubscribing first stops the menu from
				// holding the pane's event.
				Destroy(child.gameObject);
			}
		}
	}

	private void MakeNewPane(GuildShopItem item)
	{
		// DisplayRewards picks the prefab. The rewards pane derives from GuildShopPane, so both
		// kinds subscribe and initialise the same way.
		GameObject tempClone = (item.DisplayRewards()) ? Instantiate(shopRewardsPanePrefab) : Instantiate(shopPanePrefab);
		tempClone.transform.SetParent(content.transform, false);
		tempClone.SetActive(true);
		GuildShopPane tempPane = (item.DisplayRewards()) ? tempClone.GetComponent<GuildShopRewardsPane>() : tempClone.GetComponent<GuildShopPane>();
		tempPane.PaneClickedEvent += PaneClicked;
		tempPane.Init (item);
	}

	private void CheckForSpendMarkMode()
	{
		if ((int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks > 0) {
			guildMarksSpendModeObj.SetActive (true);
			guildMarksTxt.text = Secure.PlayerProfile.Instance.heroBattleData.guildMarks.ToString ();
		} else {
			guildMarksSpendModeObj.SetActive (false);
		}
	}

	private void UpdateShopPanes()
	{
		foreach (Transform child in content.transform) {
			GuildShopPane tempPane = child.gameObject.GetComponent<GuildShopPane>();
			tempPane.UpdateVis();
		}
	}

	/// <summary>
	/// A click either claims a ready reward or, when the player holds marks, starts the spend flow.
	/// It does nothing when the player has no marks.
	/// </summary>
	private void PaneClicked(GuildShopPane pane){
		if (pane.guildShopItem.ReadyToClaim()) {
			LootSet tempLootSet = pane.guildShopItem.skuItem.GetLootSet();
			Menus.Instance.rewardItemsDialog.Open(tempLootSet, pane.guildShopItem.skuItem.name);
			pane.guildShopItem.ClaimItem();
			Secure.PlayerProfile.Instance.Save(true);
			// After claiming, an item that is neither fixed nor active cannot be filled again, so
			// it is dropped from the list and its pane is destroyed.
			if(!pane.guildShopItem.fixedItem && !pane.guildShopItem.skuItem.IsActive()) {
				listOfItems.Remove(pane.guildShopItem);
				Destroy(pane.gameObject);
			}
		} else {
			if ((int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks > 0) {
				// A mark count at or above the flagHackerGuildMarks setting shows an error and
				// reports a MEMORY hacking type. Nothing is spent.
				if ((int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks >= (int)SKUSettings.Instance.storeSettings.flagHackerGuildMarks) {
					Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildShop.Error"));
					Secure.PlayerProfile.Instance.HackingDetected(Secure.PlayerProfile.HackingType.MEMORY);
					return;
				}
				if (Secure.PlayerProfile.Instance.HasHacked) {
					Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildShop.Error"));
					return;
				}
				if (pane.CanSpendOn ()) {
					// Interaction stays off until one of the callback branches below turns it back
					// on; each of them does.
					SetInteractable (false);
					// Balances are reloaded and CanSpendOn is checked again, because the item may
					// have expired or been filled since the panes were last drawn.
					LoadShopItemBalances (delegate(bool success) {
						if (success) {
							UpdateShopPanes();
							if (pane.CanSpendOn ()) {
								loadingObj.SetActive (true);
								// All of the player's marks are offered, but only usedMarks is
								// subtracted. For example, with 800 marks and a reported use of
								// 300, the player keeps 500.
								pane.guildShopItem.PutMarksInto ((int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks, delegate(bool success2, GuildShopItem item, int usedMarks) {
									if (success2) {
										Secure.PlayerProfile.Instance.heroBattleData.SubtractGuildMarks (usedMarks);
										Singleton<AnalyticsManager>.singleton.GuildMarksSpent (usedMarks, pane.guildShopItem.skuItem.name, (int)Secure.PlayerProfile.Instance.heroBattleData.guildMarks);
										Secure.PlayerProfile.Instance.Save (true);
										pane.purchaseAnimator.SetTrigger ("Play");
										CheckForSpendMarkMode ();
										UpdateShopPanes ();
										// The guild chat announcement is sent only for 500 or more
										// marks in one spend; 499 sends nothing.
										if (usedMarks >= 500) {
											LootSet tempLootSet = pane.guildShopItem.skuItem.GetLootSet ();
											GuildChatController.Instance.SendEventMessage (GuildEventMessageType.SpentGuildMarks,
												TKProfileService.getSingleton().Player.LiNKAccount.ID,
												Localization.Instance.GetFormatedText ("GuildShop.UsedGuildMarks",
													new string[] { "UserName", "UsedMarks", "ShopItemName" },
													new string[] { TKProfileService.getSingleton().Player.LiNKAccount.DisplayName, usedMarks.ToString (), pane.guildShopItem.skuItem.FormatTitle (tempLootSet) }
												));
										}
									} else {
										Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildShop.Error"));
									}
									loadingObj.SetActive (false);
									SetInteractable (true);
								});
							} else {
								SetInteractable (true);
								// If the item is still active, CanSpendOn can only have failed
								// because the item is now ready to claim or sold out, so the
								// message credits another member.
								if(!pane.guildShopItem.IsItemActive()) {
									Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildShop.Expired"));
								} else {
									Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildShop.CompletedByAnotherMember"));
								}
							}
						} else {
							SetInteractable (true);
							Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildShop.UnableToLoadItemBalance"));
						}
					});
				}
			}
		}
	}

	private void GuildsClicked()
	{
		GuildController.Instance.OpenMenu(GuildOpenForMenu.Guilds);
	}

	private void RefreshWeeklyShopFixedItems() {
		// When server time passes the stored refresh time, the next reset is set from the
		// configured weekday, and claim counts on fixed items start over at zero.
		if(TimeUtils.ServerTimeUTC > Secure.PlayerProfile.Instance.heroBattleData.guildShopRefreshTime) {
			Secure.PlayerProfile.Instance.heroBattleData.guildShopRefreshTime = TimeUtils.GetNextWeekDateTime(SKUSettings.Instance.storeSettings.guildShopResetDay);
			Debug.Log("Next week: " + Secure.PlayerProfile.Instance.heroBattleData.guildShopRefreshTime.ToLongDateString());
			foreach (GuildShopItem item in listOfItems) {
				if(item.fixedItem) {
					item.weeklyClaimCount = 0;
				}
			}
		}
	}
		
	/// <summary>
	/// The normal button is restored first, and only the first active guild-marks sale is read.
	/// SalePrice looks up a sale definition by the normal item's uid; Multiply takes the event's
	/// multiplier. Any other sale type leaves the normal button showing.
	/// </summary>
	void UpdateBuyGuildMarksBtn()
	{
		buyGuildMarksBtn.gameObject.SetActive(true);
		buyGuildMarksSaleBtn.gameObject.SetActive(false);
		saleMultiplier = 1.0f;
		
		shopItemDef = DataAsset.Instance.def.GetShopItem(86);
		List<SKUShopSaleEvent> saleEvents = SKUSettings.Instance.GetActiveSaleEvents(ShopSaleGroup.GuildMarks);
		saleItemDef = null;
		
		if(saleEvents.Count > 0) {
			SKUShopSaleEvent saleEvent = saleEvents[0];
			switch(saleEvent.shopSaleType) {
				case ShopSaleType.SalePrice:
					saleItemDef = DataAsset.Instance.def.GetShopSaleItem(shopItemDef.uid);
					buyGuildMarksBtn.gameObject.SetActive(false);
					buyGuildMarksSaleBtn.gameObject.SetActive(true);
					break;
				case ShopSaleType.Multiply:
					buyGuildMarksBtn.gameObject.SetActive(false);
					buyGuildMarksSaleBtn.gameObject.SetActive(true);
					saleMultiplier = saleEvent.itemMultiplier;
					break;
			}
		}
	}
	
	void BuyGuildMarksClicked() {
		Menus.Instance.buyConfirmIAPDialog.ShowPurchase(shopItemDef, null, saleItemDef, saleMultiplier, UnitCode.None);
	}
}
