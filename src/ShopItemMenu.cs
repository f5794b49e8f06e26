/*
 * Builds the store screen for one tab at a time by destroying the old panes under itemParent and
 * instantiating prefab panes loaded from Resources for the tab's items. Open pushes the requested
 * tab onto openForTabs, BackClicked and Close pop it, and ReturnShow redraws whatever tab is on
 * top, so nested openings of the same menu come back to the right tab. While enabled, it redraws
 * the hero tab when the profile raises ShopHeroesRefreshed and updates the reset countdown once a
 * second. The hero refresh can be bought through the shared buy confirm dialog, or shortened by a
 * video that removes a set number of minutes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;

public class ShopItemMenu : Menu
{
	public Button backBtn;
	public TextMeshProUGUI titleTxt;
	public GameObject itemParent;
	public string basicItemPrefabName;
	public string starterPackPrefabName;
	public string heroItemPrefabName;
	public string heroPackPrefabName;
	public string newHeroPrefabName;
	public string watchVideoPrefabName;
	public string gemGoldPrefabName;
	public string dailyGemsPrefabName;
	public string dailyDealPanePrefabName;
	public GameObject heroMenuObj;
	public TextMeshProUGUI heroTimerTxt;
	public Button refreshHeroesBtn;
	public TextMeshProUGUI lblRefreshNow;
	public TextMeshProUGUI lblRefreshIn;

	public string shopItemPrefabPath = "UI/Store/Prefabs/";
	ShopTab shopTab;
	/// <summary>
	/// Minutes taken off the hero reset timer per watched video; the float setting is cast to int,
	/// so a fraction is truncated (e.g. 7.9 becomes 7).
	/// </summary>
	int time;
	/// <summary>
	/// Stack of tabs this menu was opened for; the last entry is the tab currently meant to be
	/// shown.
	/// </summary>
	List<ShopTab> openForTabs = new List<ShopTab>();

	void Awake()
	{
		lblRefreshIn.text = Localization.Instance.GetText("ShopItemDlg.RefreshIn");
		lblRefreshNow.text = Localization.Instance.GetText("ShopItemDlg.RefreshNowBtn");
		backBtn.onClick.AddListener(BackClicked);
		refreshHeroesBtn.onClick.AddListener(RefreshHeroesClicked);

		time = (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo;
	}

	/// <summary>
	/// The event subscription and the repeating timer are paired with OnDisable, so neither runs
	/// while the menu is hidden.
	/// </summary>
	void OnEnable()
	{
		GameController.Instance.SetStateOfCharacterPreview(true);
		Secure.PlayerProfile.Instance.shopData.ShopHeroesRefreshed += ShopHeroesRefreshed;
		// InvokeRepeating finds the method by its string name, so renaming UpdateHeroTimer
		// silently stops the countdown; a zero delay fills the text on the first frame.
		InvokeRepeating("UpdateHeroTimer", 0f, 1f);
	}

	void OnDisable()
	{
		// The null check lets this run even when no GameController instance exists.
		if (GameController.Instance != null)
		{
			GameController.Instance.SetStateOfCharacterPreview(false);
		}
		Secure.PlayerProfile.Instance.shopData.ShopHeroesRefreshed -= ShopHeroesRefreshed;
		CancelInvoke("UpdateHeroTimer");
	}

	public void Open(ShopTab shopTab)
	{
		this.shopTab = shopTab;
		// Every Open must be matched by a BackClicked or Close, or the stack keeps growing.
		openForTabs.Add(shopTab);
		Show();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		ShowShopTab(shopTab);
	}

	public override void ReturnShow(Menu menuReturnedFrom)
	{
		// Example: the menu is open on Gems and is opened again for Chests, so the stack is [Gems,
		// Chests] and shopTab is Chests; after Chests is popped, shopTab no longer matches the
		// top, and Gems is restored before redrawing.
		if (shopTab != openForTabs[openForTabs.Count - 1])
		{
			// The shop is returning with a different tab open (Eg. after purchasing an item and being returned to the reward item dialog).
			shopTab = openForTabs[openForTabs.Count - 1];
		}
		ShowShopTab(shopTab);
	}

	void ShowShopTab(ShopTab shopTab)
	{
		// Clean up the previously active objects
		foreach (Transform child in itemParent.transform)
		{
			// Destroy is deferred to the end of the frame, so the old children still exist while
			// the new panes are added below.
			Destroy(child.gameObject);
		}

		
		List<ShopItemDef> itemsToShow = new List<ShopItemDef>();
		// Get a list of only the items belonging to spefified tab
		foreach (var shopItemDef in DataAsset.Instance.def.shopItems)
		{
			if (shopItemDef.shopTab == shopTab)
			{
				if (shopItemDef.isSaleItem)
				{
					// For now just show sale items while using the test settings.
					if (SKUSettings.Instance.testSettings.unlockIAP)
					{
						ShopItemDef baseItem = DataAsset.Instance.def.GetShopItem(shopItemDef.saleBaseItemID);
						// Writes the base item's loot set into the shared sale definition, so the
						// sale item keeps it after this menu closes.
						shopItemDef.lootSet = baseItem.lootSet; 
						itemsToShow.Add(shopItemDef);
					}
				}
				else
				{
					itemsToShow.Add(shopItemDef);
				}
			}
		}

		// Hidden for every tab and shown again only for Heroes, so the timer and refresh button
		// appear only there.
		heroMenuObj.SetActive(false);
		// Any other tab value, such as a daily deal tab, matches no case: the title stays
		// unchanged and the item list ends up empty.
		switch (shopTab)
		{
			case ShopTab.Gold:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.Gold");
				ShowGemGoldItems(itemsToShow);
				break;
			case ShopTab.Gems:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.Gems");
				ShowGemGoldItems(itemsToShow);
				break;
			case ShopTab.Heroes:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.Heroes");
				ShowHeroItems(itemsToShow);
				heroMenuObj.SetActive(true);
				// Opening the hero tab marks the new heroes for sale as seen.
				Secure.PlayerProfile.Instance.shopData.newHeroesForSale.SetSeen();
				break;
			case ShopTab.Chests:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.Chests");
				ShowChestItems(itemsToShow);
				break;
			case ShopTab.SpecialPack:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.SpecialPacks");
				ShowSpecialPackItems(itemsToShow);
				break;
			case ShopTab.TrainingPack:
				titleTxt.text = Localization.Instance.GetText("ShopItemDlg.Tab.TrainingPack");
				ShowTrainingPackItems(itemsToShow);
				break;
		}

	}

	// Close and return to the previous menu
	public override void BackClicked()
	{
		// Clean up prefab objects that are no longer needed.
		foreach (Transform child in itemParent.transform)
		{
			Destroy(child.gameObject);
		}

		// Pops the tab pushed by Open; with an empty stack this throws.
		openForTabs.RemoveAt(openForTabs.Count - 1);
		Hide();
	}

	// Close and return to the Home menu
	public void Close()
	{
		openForTabs.RemoveAt(openForTabs.Count - 1);
		Hide();
	}

	// Create and populate a new item tab with only hero items
	void ShowHeroItems(List<ShopItemDef> itemsToShow)
	{
		// New hero panes appear only after the adventure tutorial is done, and come before the
		// hero packs and hero items.
		if (Secure.PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.AdventureTutorial))
		{
			// Create only new hero items that are available to buy
			GameObject newHeroItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + newHeroPrefabName);
			List<SKUNewHero> availablePurchaseHeroes = SKUSettings.Instance.GetNewHeroesAvailableToBuy();
			foreach (var sHero in availablePurchaseHeroes)
			{
				UnitCode heroCode = sHero.heroCode;

				// Don't show a new hero that the players already owns.
				if (Secure.PlayerProfile.Instance.HasHero(heroCode))
				{
					continue;
				}

				GameObject newHeroItemClone = Instantiate(newHeroItemPrefab);
				newHeroItemClone.transform.SetParent(itemParent.transform, false);
				ShopNewHeroPane newHeroPane = newHeroItemClone.GetComponent<ShopNewHeroPane>();
				newHeroPane.Init(sHero);
			}
		}
		
		GameObject heroPackItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + heroPackPrefabName);

		
		// Brings the profile's hero pack list up to date before it is read below.
		Secure.PlayerProfile.Instance.shopData.CheckHeroPacks();

		foreach (var heroPack in Secure.PlayerProfile.Instance.shopData.heroPacks)
		{
			if (!heroPack.IsUnlocked())
			{
				continue;
			}

			GameObject heroPackItem = Instantiate(heroPackItemPrefab);
			heroPackItem.transform.SetParent(itemParent.transform, false);
			ShopHeroPackPane shopHeroPackPane = heroPackItem.GetComponent<ShopHeroPackPane>();
			shopHeroPackPane.SetHeroPack(heroPack);
		}

		//Create and populate items with the hero shop item
		int count = 0;
		GameObject heroItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + heroItemPrefabName);
		foreach (var shopItem in itemsToShow)
		{
			// Caps the hero panes at the number of heroes for sale. Example: 5 hero definitions
			// and 3 heroes for sale give 3 panes with slot indexes 0, 1 and 2.
			if (count == Secure.PlayerProfile.Instance.shopData.heroesForSale.Count)
			{
				break;
			}
			GameObject heroItemClone = Instantiate(heroItemPrefab);
			heroItemClone.transform.SetParent(itemParent.transform, false);
			ShopHeroPane heroPane = heroItemClone.GetComponent<ShopHeroPane>();
			// count is passed as the pane's slot index, in list order.
			heroPane.SetItem(shopItem, count);
			count++;
		}
		
	}

	// Create and populate a new item tab with only gem and gold items
	void ShowGemGoldItems(List<ShopItemDef> itemsToShow)
	{
		// Gold is the default group; only the Gems tab switches it.
		ShopSaleGroup shopSaleGroup = ShopSaleGroup.Gold;

		if (shopTab == ShopTab.Gems)
		{
			shopSaleGroup = ShopSaleGroup.Gems;
			// Show the daily 25 gems item
			ShopItemDef item = DataAsset.Instance.def.GetShopItem(49);
			GameObject itemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + dailyGemsPrefabName);
			GameObject itemClone = Instantiate(itemPrefab);
			itemClone.transform.SetParent(itemParent.transform, false);
			ShopDailyGemsPane shopDailyGemsPane = itemClone.GetComponent<ShopDailyGemsPane>();
			shopDailyGemsPane.SetItem(item);
		}
		
		List<SKUShopSaleEvent> saleEvents = SKUSettings.Instance.GetActiveSaleEvents(shopSaleGroup);

		GameObject gemGoldItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + gemGoldPrefabName);
		foreach (var shopItem in itemsToShow)
		{
			if (shopItem.uid == 49)
			{
				continue; // Skip because the daily gems item is being displayed via a special prefab
			}

			GameObject itemClone = Instantiate(gemGoldItemPrefab);
			itemClone.transform.SetParent(itemParent.transform, false);
			ShopGemGoldPane shopGemGoldPane = itemClone.GetComponent<ShopGemGoldPane>();
			shopGemGoldPane.SetItem(shopItem);
		}

		// Create one more item for watch videos
		GameObject watchVideoItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + watchVideoPrefabName);
		GameObject watchVideoItemClone = Instantiate(watchVideoItemPrefab);
		watchVideoItemClone.transform.SetParent(itemParent.transform, false);

		ShopVideoPane shopVideoPane = watchVideoItemClone.GetComponent<ShopVideoPane>();
		shopVideoPane.InitPane(shopTab);
		
	}

	// Create and populate a new item tab with only chest items
	void ShowChestItems(List<ShopItemDef> itemsToShow)
	{
		// Chests, special packs and training packs each put their daily deal pane first, then the
		// regular items.
		ShowDailyDeal(ShopTab.DailyDealChests);

		ShowBasicShopItems(itemsToShow);
	}

	// Create and populate a new item tab with only special pack items
	void ShowSpecialPackItems(List<ShopItemDef> itemsToShow)
	{
		// Populates one UI element with a daily deal item. This will eventually evolve into multiple daily deals.
		ShowDailyDeal(ShopTab.DailyDealSpecialPack);

		// Get the next available starter pack
		ShopItemDef starterPackItemDef = Secure.PlayerProfile.Instance.shopData.GetAvailableStarterPack();

		// No pane is added when the profile has no starter pack to offer.
		if (starterPackItemDef != null)
		{
			GameObject starterPackItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + starterPackPrefabName);
			GameObject starterPackItemClone = Instantiate(starterPackItemPrefab);
			starterPackItemClone.transform.SetParent(itemParent.transform, false);
			ShopStarterPane shopStarterPane = starterPackItemClone.GetComponent<ShopStarterPane>();
			shopStarterPane.SetItem(starterPackItemDef);
		}
		
		ShowBasicShopItems(itemsToShow);
	}
	void ShowTrainingPackItems(List<ShopItemDef> itemsToShow)
	{
		// Populates training packs and chests
		ShowDailyDeal(ShopTab.DailyDealTrainingPack);
		ShowBasicShopItems(itemsToShow);
	}

	void ShowDailyDeal(ShopTab dailyShopTab)
	{
		DailyDeal dailyDeal = Secure.PlayerProfile.Instance.shopData.GetDailyDeal(dailyShopTab);
		// When no definition matches the deal's item id, no daily deal pane is added.
		ShopItemDef dailyShopItem = DataAsset.Instance.def.GetShopItem(dailyDeal.shopItemID);
		if (dailyShopItem != null)
		{
			GameObject dailyShopItemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + dailyDealPanePrefabName);
			GameObject dailyShopItemClone = Instantiate(dailyShopItemPrefab);
			var shopDailyDealPane = dailyShopItemClone.GetComponent<ShopDailyDealPane>();
			// The pane component sits on the clone itself, so this reparents the whole clone, like
			// the other panes.
			shopDailyDealPane.transform.SetParent(itemParent.transform, false);
			shopDailyDealPane.SetItem(dailyShopItem, dailyDeal);
		}
	}
	void ShowBasicShopItems(List<ShopItemDef> itemsToShow)
	{
		// Basic Item / Reusable item prefab
		GameObject itemPrefab = Resources.Load<GameObject>(shopItemPrefabPath + basicItemPrefabName);

		// Create and populate items tab with shop items
		foreach (var shopItem in itemsToShow)
		{
			GameObject itemClone = Instantiate(itemPrefab);
			itemClone.transform.SetParent(itemParent.transform, false);
			ShopBasicPane shopBasicPane = itemClone.GetComponent<ShopBasicPane>();
			shopBasicPane.SetItem(shopItem);
		}
	}

	/// <summary>
	/// Runs once a second while the menu is enabled, but writes the text only while the hero tab is
	/// current.
	/// </summary>
	public void UpdateHeroTimer()
	{
		if (shopTab == ShopTab.Heroes)
		{
			System.TimeSpan timeUntilHeroReset = Secure.PlayerProfile.Instance.shopData.GetTimeUntilHeroReset();
			heroTimerTxt.text = TimeUtils.TimeRemainingToTKFormat(timeUntilHeroReset);
		}
	}

	public void RefreshHeroesClicked()
	{
		int cost = Secure.PlayerProfile.Instance.shopData.GetRefreshHeroShopCost();
		string itemName = Localization.Instance.GetText("ShopItemDlg.RefreshHeroes");

		// Both handlers are handed to the shared buy confirm dialog before it is shown; the
		// purchase path rebuilds the hero list, and the video path only shortens the timer.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(RefreshNowPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(VideoSuccess);
		// The refresh is priced in Metal, the video option is hidden, and time is the number of
		// minutes a video removes.
		Menus.Instance.buyConfirmDialog.ShowPurchase(
		  itemName,
		  cost,
		  CurrencyType.Metal,
		  true/*hideVideo*/,
		  AnalyticsManager.VideoRewardType.ShopHeroRefresh,
		  time);
	}

	void RefreshNowPurchaseSuccess()
	{
		Secure.PlayerProfile.Instance.shopData.RefreshShopHeroSection();

		// The cost is read again after the refresh, so the analytics call reports the value
		// GetRefreshHeroShopCost gives at that point.
		Singleton<AnalyticsManager>.singleton.RefreshHeroShop((int)Secure.PlayerProfile.Instance.lordLevel, 
			Secure.PlayerProfile.Instance.shopData.GetRefreshHeroShopCost());
	}

	void VideoSuccess()
	{
		Secure.PlayerProfile.Instance.shopData.DeductFromHeroResetTime(time);
		// Saves straight away so that the shortened timer is stored in the profile.
		Secure.PlayerProfile.Instance.Save(false);
	}

	void ShopHeroesRefreshed()
	{
		// The event can arrive while another tab is shown; only the hero tab is rebuilt.
		if (shopTab == ShopTab.Heroes)
		{
			ShowShopTab(ShopTab.Heroes);
		}
	}
}
