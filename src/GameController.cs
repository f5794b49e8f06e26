/*
 * Runs the main menu scene and parses gift payloads. Awake publishes the singleton, seeds the
 * random generator, adds gifting and sets up guild chat. The Start coroutine opens the menus,
 * picks music, schedules mail checks, returns the player to the screen they came from and opens at
 * most one startup popup, then sets startProcessed. From then on, Update feeds pending lord XP
 * into the bar over time and opens reward dialogs only while no level-up dialog is showing. The
 * Gift model classes turn a string, split into key maps by GiftMessageModel.ParseMapList, into
 * typed lists and skip entries that lack keys or fail to parse.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using Renromex.Framework;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;
using Secure;
using Renromex.LiNK;

public class GameController : MonoBehaviour
{

// Static singleton property
	private static GameController _instance;

	public DataAsset dataAsset;
	public GameObject characterPreview;
	public UnitPreview uiUnitPreview;
	/// <summary>
	/// Reference count of callers that asked for the character preview; SetStateOfCharacterPreview
	/// only toggles the object when the count crosses zero.
	/// </summary>
	private int unitPreviewCounter;
	public GameObject chatControllerPrefab;

	// extra variables for adding xp slowly
	public float timeToTakeForWholeBar = 2.0f;

// Instance property
	public static GameController Instance
	{
		get
		{
			return _instance;
		}
	}


	/// <summary>
	/// A chat controller is created only when none exists yet, but PlayerLinkIDOrGuildChanged runs
	/// on every Awake, so a returning scene still refreshes chat for the current player.
	/// </summary>
	void Awake()
	{
		_instance = this;
		Input.multiTouchEnabled = false;

		// The seed is the millisecond part of server time, so it takes one of 1000 values from 0
		// to 999.
		UnityEngine.Random.InitState( TimeUtils.ServerTimeUTC.Millisecond );
		gameObject.AddComponent<Gifting>();

		ProfanityFilter.Instance.Init();

		// Paired with the removal in OnDestroy; this lets a failed purchase recorded while the
		// menu is open show its dialog at once.
		PlayerProfile.Instance.rewardItems.FailedStoreItemPurchaseAddedEvent += CheckFailedStoreItemPurchases;

		if (GuildChatController.Instance == null)
		{
			SKUGameConfig gameConfig = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig;
		
			GuildChatController.Create(chatControllerPrefab,
				gameConfig.chatHostURL,
				gameConfig.chatPort,
				gameConfig.chatPath,
				gameConfig.chatNamespace
			);
		}

		GuildChatController.Instance.PlayerLinkIDOrGuildChanged();
	}


	/// <summary>
	/// Removes both event handlers so the long-lived profile objects stop calling into a destroyed
	/// controller; profile is only assigned in Start.
	/// </summary>
	void OnDestroy()
	{
		PlayerProfile.Instance.rewardItems.FailedStoreItemPurchaseAddedEvent -= CheckFailedStoreItemPurchases;
		profile.LiNKAccountController.IdentityUpdatedEvent -= IdentityUpdated;

		_instance = null;
	}

	AudioEffectType bgmTrack;
	public TKProfile profile;
	public bool startProcessed = false;

	/// <summary>
	/// Runs as a coroutine. Everything before the yield happens in the first frame, and
	/// startProcessed is raised only after one frame has passed, which keeps Update's dialog logic
	/// idle until the startup popups have been chosen.
	/// </summary>
	IEnumerator Start()
	{
		profile = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;
		profile.LiNKAccountController.IdentityUpdatedEvent += IdentityUpdated;
				
		Menus.Instance.mainMenu.Open();
		
		playBGM();

		Menus.Instance.topBar.gameObject.SetActive( true );
		Menus.Instance.eventPanel.gameObject.SetActive( true );

		// Invoked by method name, first after 3 seconds and then every 60 seconds, so renaming
		// CheckForMail would silently stop mail checks.
		InvokeRepeating( "CheckForMail", 3, 60 );

		PlayerProfile.Instance.CheckForPreviousLordLevelFeatureUnlocks();
		PlayerProfile.Instance.ValidateDynamicCampaigns();

		// Runs before the popup checks, so any popup chosen below opens on top of the screen
		// restored here.
		GotoPreviousModeOrMap();

		// The else-if chain opens at most one startup popup, in this priority: daily reward,
		// starter pack, login prompt, news panel.
		if (PlayerProfile.Instance.GetFeatureUnlock( FeatureUnlockType.DailyReward ).unlocked && PlayerProfile.Instance.dailyRewards.HasDailyReward())
		{
			Menus.Instance.dailyRewardsDialog.Open();
		}
		else if (PlayerProfile.Instance.showStarterPopup)
		{
			ShowStarterPackPromo();
		}
		else if (PlayerProfile.Instance.SuggestLogIn())
		{
			Menus.Instance.loginPromptDialog.Open();
		}
		else if (PlayerProfile.Instance.lordLevel >= SKUSettings.Instance.eventPanel.unlockLevel &&
				 (TimeUtils.ServerTimeUTC > PlayerProfile.Instance.lastSawNewsEventPanelTime + TimeSpan.FromHours( 20.0 ) ||
				  TimeUtils.DateTimeFromEpochTime( SKUSettings.Instance.eventPanel.newBannerAddedAt ) >
				  PlayerProfile.Instance.lastSawNewsEventPanelTime ))
		{
			// The news condition needs the unlock level and either 20 hours since the panel was
			// last seen or a banner added after that time. For example, last seen at 10:00 and now
			// 07:00 the next day is 21 hours, so it qualifies. When offline, the view time stays
			// unchanged, so the panel is offered again on a later start.
			if (InternetConnectivity.Online)
			{
				// Mark it as viewed.
				PlayerProfile.Instance.lastSawNewsEventPanelTime = TimeUtils.ServerTimeUTC;
				PlayerProfile.Instance.Save();

				Menus.Instance.newsEventDialog.Open();
			}
		}

		CheckFailedStoreItemPurchases();

		// If XP is still pending, the level-up check is left to UpdatePendingKeeperLevelXP, which
		// calls it once the pending XP reaches zero.
		if (PlayerProfile.Instance.pendingLordXP == 0)
		{
			CheckForLordLevelUp();
		}	

        yield return null;
        startProcessed = true;
	}

	/// <summary>
	/// Order matters: pending XP is applied first, and reward dialogs are considered only when that
	/// step reports no activity and no level-up dialog is in the menu stack. Each dialog is also
	/// skipped if it is already open, so it is not reopened every frame.
	/// </summary>
	void Update()
	{
		if (startProcessed)
		{
			PlayerProfile.Instance.Update();

			bool levelUpDialogShowed = UpdatePendingKeeperLevelXP();
			if (!levelUpDialogShowed && !Menus.Instance.IsMenuInStack("LordLevelUpDialog"))
			{
				//MAKE SURE to prevent more dialogs from being displayed on top of the keeper level dialog
				if (PlayerProfile.Instance.rewardItems.HasHeroPortalsToOpen() &&
					!Menus.Instance.IsMenuInStack("HeroPortalDialog"))
				{
					Menus.Instance.heroPortalDialog.Open();
				}

				if (PlayerProfile.Instance.rewardItems.HasUnclaimedTreasureChests() &&
					!Menus.Instance.IsMenuInStack("ChestOpenDialog"))
				{
					Menus.Instance.chestOpenDialog.OpenForUnclaimedChest();
				}

				if (PlayerProfile.Instance.rewardItems.HasUnclaimedLoot() && !Menus.Instance.IsMenuInStack("RewardItemsDialog"))
				{
					Menus.Instance.rewardItemsDialog.OpenForUnclaimedLoot();
				}
			}
		}
	}

	/// <summary>
	/// Carries the fractional part of XP between frames so that slow frame rates still add XP at
	/// the configured speed.
	/// </summary>
	float xpToAdd = 0.0f;

	/// <summary>
	/// Returns true while any lord XP is pending, even on frames where less than one whole point
	/// accrues. For example, 1000 XP needed, 2 seconds per bar and a deltaTime of 0.017 gives 8.5;
	/// 8 is applied and 0.5 is carried to the next frame.
	/// </summary>
	bool UpdatePendingKeeperLevelXP()
	{
		// At max level, pending XP is discarded, so the method returns false and reward dialogs
		// are no longer held back.
		if (PlayerProfile.Instance.IsMaxLordLevel())
		{
			PlayerProfile.Instance.pendingLordXP = 0;
		}

		if (PlayerProfile.Instance.pendingLordXP > 0)
		{
			xpToAdd +=
			(PlayerProfile.Instance.GetXPNeededForLordLevel() / timeToTakeForWholeBar) * Time.deltaTime;

			// Clamps the amount so the bar never adds more than is pending. For example, with 3
			// pending and 8.5 accrued, exactly 3 is added and the remainder becomes 0.
			if (xpToAdd > PlayerProfile.Instance.pendingLordXP)
			{
				xpToAdd = PlayerProfile.Instance.pendingLordXP;
			}

			int xpRemainingToAdd = (int)xpToAdd;
			if (xpRemainingToAdd > 0)
			{
				xpToAdd -= xpRemainingToAdd;

				// do this first so we don't cause an infinite loop 
				PlayerProfile.Instance.pendingLordXP -= xpRemainingToAdd;

				PlayerProfile.Instance.AddLordXP(xpRemainingToAdd);
				
				// check for level up once all pending xp has been added
				if (PlayerProfile.Instance.pendingLordXP == 0)
				{
					CheckForLordLevelUp();
				}
				
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Opens the level-up dialog when lord rewards exist; otherwise it opens the feature-unlocked
	/// dialog for an unseen unlock. It never opens both at once.
	/// </summary>
	void CheckForLordLevelUp()
	{
		if (PlayerProfile.Instance.HasLordRewards())
		{
            Menus.Instance.lordLevelUpDialog.Open();
		}
		else
		{
			FeatureUnlock locked = PlayerProfile.Instance.GetUnseenFeatureUnlock();
			if (locked != null)
			{
				Menus.Instance.featureUnlockedDialog.Open();
			}
		}
	}

	void CheckForMail()
	{
		PostManPat.CheckForMail();
	}

	/// <summary>
	/// Shows one failed purchase per call, oldest first. When a confirm dialog is already open, it
	/// returns and leaves the list untouched for the next event or Start. The entry is removed
	/// before the definition check, so an unknown item ID is dropped without a message.
	/// </summary>
	void CheckFailedStoreItemPurchases()
	{
		if (!PlayerProfile.Instance.rewardItems.HasFailedPurchaseItem())
		{
			return;
		}
		
		//Prevent showing two confirmation dialog messages springing up over each others like dialog sandwich
		if (Menus.Instance.IsMenuInStack("ConfirmDialog"))
		{
			return;
		}

		int itemID = PlayerProfile.Instance.rewardItems.failedStoreItemPurchases[0];

		ShopItemDef def = DataAsset.Instance.def.GetShopItem(itemID);
		PlayerProfile.Instance.rewardItems.failedStoreItemPurchases.RemoveAt(0);

		if (def == null)
		{
			return;
		}

		Menus.Instance.confirmDialog.ShowOk( Localization.Instance.GetText("StoreDlg.ItemPurchaseFailed") + "\n\n" + Localization.Instance.GetText("StoreDlg.ItemPurchased") + ": " + def.ItemName );
		// Chains the next failed purchase to the dialog's no action, so several failures are shown
		// one after another rather than stacked.
		Menus.Instance.confirmDialog.AddNoAction( CheckFailedStoreItemPurchases ); //If they click the X, check and see if there are more failed purchases
    }

	
	/// <summary>
	/// Restores the screen for the scene recorded in SessionData.sceneCameFrom. For any scene not
	/// listed, nothing changes and the main menu opened in Start stays in place.
	/// </summary>
	public void GotoPreviousModeOrMap()
	{
		if (SessionData.Instance.sceneCameFrom == SceneID.BattleScene)
		{
			//Check to see if there is a hero who needs to remind a player of an available loot that couldn't be collect at the time they finished the battle
			if (SessionData.Instance.cameFromHeroLoot != UnitCode.None)
			{
				Menus.Instance.barracksMenu.OpenForCharacter(SessionData.Instance.cameFromHeroLoot);
			}
			else
			{
				CampaignData campaignData = PlayerProfile.Instance.GetNewlyUnlockedCampaign( false );
				if (campaignData != null)
				{
					// With a newly unlocked campaign, the screen is opened with -1 instead of the
					// ID of the campaign just played.
					Menus.Instance.mainMenu.OpenCampaignScreen(-1);
				}
				else
				{
					Menus.Instance.mainMenu.OpenCampaignScreen(SessionData.Instance.campaignID);
				}
			}
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.BattleGameOverLevelUpScene)
		{
			// trainingMode is set before Open so the barracks menu is already in that mode when it
			// opens.
			Menus.Instance.barracksMenu.trainingMode = true;
			Menus.Instance.barracksMenu.Open();
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.WizardsTower)
		{
			Menus.Instance.mainMenu.WizardTowerClicked();
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.BossPortal)
		{
			Menus.Instance.mainMenu.BossPortalClicked();
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.Catacombs)
		{
			Menus.Instance.mainMenu.CatacombsClicked();
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.TestTowerScene)
		{
			Menus.Instance.mainMenu.TowerClicked();
		}
		else if (SessionData.Instance.sceneCameFrom == SceneID.PvPBattle)
		{
			Menus.Instance.mainMenu.PvpClicked();
        }
		else if (SessionData.Instance.sceneCameFrom == SceneID.TowerScene)
		{
			Menus.Instance.mainMenu.PvpClicked();
		}
	}

	private void ShowStarterPackPromo()
	{
		// Shows the starter pack popup only when the shop reports an available pack; when none is
		// available, no popup opens.
		ShopItemDef starterPack = PlayerProfile.Instance.shopData.GetAvailableStarterPack();
		if (starterPack == null)
			return;

		Menus.Instance.starterPackPromoDialog.Open(starterPack);
	}

	/// <summary>
	/// The track is chosen by lord level: below 10 plays MENU1, 10 to 19 plays MENU2, and 20 or
	/// above plays MENU3. For example, level 15 plays MENU2.
	/// </summary>
	private void playBGM()
	{
		bgmTrack = AudioEffectType.BGM_MENU1;

		int keeperLevel = PlayerProfile.Instance.lordLevel;
		if (keeperLevel < 10)
		{
			bgmTrack = AudioEffectType.BGM_MENU1;
		}
		else if (keeperLevel >= 10 && keeperLevel < 20)
		{
			bgmTrack = AudioEffectType.BGM_MENU2;
		}
		else if (keeperLevel >= 20)
		{
			bgmTrack = AudioEffectType.BGM_MENU3;
		}

		SoundManager.PlayMusic(bgmTrack, 0.5f, 2.0f, true);
	}


	/// <summary>
	/// Converts the screen point to the canvas's local space using the canvas camera, then to world
	/// space with TransformPoint. The result can be used as a position for objects under that
	/// canvas.
	/// </summary>
	private static Vector3 GetCanvasPositionForScreenPoint(Canvas canvas, Vector2 screenPoint)
	{
		// Ok, this is FACE PALM time.  No where does is it disclose that you need to pass in the camera when working with a canvas
		// which is set to Screen Space - Camera.  So this needed to get figured out
		// http://unity3d.com/support/documentation/Manual/HOWTO-UIWorldPosition.html (has some info)
		Vector2 localPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle( canvas.transform as RectTransform, screenPoint, canvas.worldCamera, out localPosition );
		return canvas.transform.TransformPoint( localPosition );
	}

	public static Vector3 GetMenuCanvasPositionForScreenPoint(Vector2 screenPoint)
	{
		// Looks up the canvas by tag on every call, so the scene needs an active object tagged
		// MenuCanvas that has a Canvas component.
		GameObject menuCanvasObject = GameObject.FindGameObjectWithTag( "MenuCanvas" );
		return GetCanvasPositionForScreenPoint( menuCanvasObject.GetComponent<Canvas>(), screenPoint );
	}

	/// <summary>
	/// Nested enables and disables are balanced. For example, two enables followed by one disable
	/// leave the preview active. Extra disables clamp the count at zero, so the next enable
	/// activates the preview again. When characterPreview is unassigned, the counter is not
	/// touched.
	/// </summary>
	public void SetStateOfCharacterPreview(bool enabled)
	{
		if (characterPreview != null)
		{
			if (enabled)
			{
				unitPreviewCounter++;
				if (unitPreviewCounter == 1)
				{
					characterPreview.SetActive(enabled);
				}
			}
			else
			{
				unitPreviewCounter--;
				if (unitPreviewCounter <= 0)
				{
					characterPreview.SetActive(enabled);
					unitPreviewCounter = 0;
				}
			}
		}
	}
   

	/// <summary>
	/// Both handlers are attached to the shared confirm dialog, and whichever answer arrives
	/// removes both. This keeps later uses of the dialog from triggering login.
	/// </summary>
	public void LoginRequired() 
	{
		Menus.Instance.confirmDialog.YesClickedEvent += LoginClicked;
		Menus.Instance.confirmDialog.NoClickedEvent += CancelLoginClicked;
		Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("Game.LoginRequired.Title"), Localization.Instance.GetText("Game.LoginRequired.LoginBtn"), Localization.Instance.GetText("Game.LoginRequired.CancelBtn"));	
	}

	private void LoginClicked()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= LoginClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelLoginClicked;

		// The login component is added lazily on the first login click and reused after that.
		if (_loginLogic == null)
		{
			_loginLogic = gameObject.AddComponent<ManageAccountsButton>();
		}

		_loginLogic.OnLoginButton();		
	}

	private void CancelLoginClicked()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= LoginClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelLoginClicked;
	}

    ManageAccountsButton _loginLogic;

    /// <summary>
    /// Static, so it works without an instance. Only Gold and Metal prompt the player; Metal uses
    /// the gem texts and opens the Gems tab. Any other currency type shows nothing.
    /// </summary>
    public static void RedirectToShop(CurrencyType currType)
    {
		if (currType == CurrencyType.Gold)
		{
			Menus.Instance.confirmDialog.YesClickedEvent += BuyGoldClicked;
			Menus.Instance.confirmDialog.NoClickedEvent += CancelBuyGoldClicked;
			string NotEnoughTitle = Localization.Instance.GetText("Game.NotEnoughGold.Title");
			Menus.Instance.confirmDialog.ShowYesNo(NotEnoughTitle, Localization.Instance.GetText("Game.NotEnoughGold.BuyGoldBtn"), Localization.Instance.GetText("Game.NotEnoughGold.CancelBtn"));
		}
		else if (currType == CurrencyType.Metal)
		{
			Menus.Instance.confirmDialog.YesClickedEvent += BuyGemsClicked;
			Menus.Instance.confirmDialog.NoClickedEvent += CancelBuyGemsClicked;
			string NotEnoughTitle = Localization.Instance.GetText("Game.NotEnoughGems.Title");
			Menus.Instance.confirmDialog.ShowYesNo(NotEnoughTitle, Localization.Instance.GetText("Game.NotEnoughGems.BuyGemsBtn"), Localization.Instance.GetText("Game.NotEnoughGems.CancelBtn"));
		}
	}

	private static void BuyGoldClicked() 
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= BuyGoldClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyGoldClicked;
		Menus.Instance.shopItemMenu.Open(ShopTab.Gold);
	}

	private static void CancelBuyGoldClicked() 
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= BuyGoldClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyGoldClicked;
	}

	private static void BuyGemsClicked() 
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= BuyGemsClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyGemsClicked;
		Menus.Instance.shopItemMenu.Open(ShopTab.Gems);
	}
	
	private static void CancelBuyGemsClicked() 
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= BuyGemsClicked;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyGemsClicked;
	}


	/// <summary>
	/// Chooses by current screen resolution width: below 1024 gives LOW, 1024 to 2047 gives HIGH,
	/// and 2048 or more gives ULTRA. For example, a width of 1920 gives HIGH.
	/// </summary>
	public static string GetImageQualityForDevice()
    {
        if (Screen.currentResolution.width < 1024)
        {
			return "LOW";
        }
        else if (Screen.currentResolution.width >= 2048)
        {
			return "ULTRA";
        }
        else
        {
			return "HIGH";
		}
    }

    /// <summary>
    /// Ignores the identity argument and saves the guild member player info each time the account
    /// identity changes.
    /// </summary>
    private void IdentityUpdated(Identity newIdentity)
    {
        GuildMember.SavePlayerInfo();
    }
}

/// <summary>
/// Holds a hero unit and a gift quantity; the int passed to the constructor is stored in an
/// ObscuredInt field.
/// </summary>
public class GiftUnitQtyModel
{
	public UnitCode unitCode;
	public ObscuredInt qty;

	public GiftUnitQtyModel(UnitCode unitCode, Int32 qty)
	{
		this.unitCode = unitCode;
		this.qty = qty;
	}

	//NOTE: expect the data to be: unit-10000;qty-5;

	public static List<GiftUnitQtyModel> Parse(string data)
	{
		List<GiftUnitQtyModel> models = new List<GiftUnitQtyModel>();

		// Each map is one gift entry. An entry is skipped when it lacks unit or qty, when qty is
		// not an integer, when the unit parses to None, or when qty is zero or less.
		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{			
			if (!map.ContainsKey("unit"))
			{
				continue;
			}
			if (!map.ContainsKey("qty"))
			{
				continue;
			}

			UnitCode unitCode = UnitCodeParser.Parse(map["unit"]);

			int qty;
			if (!Int32.TryParse(map["qty"], out qty))
			{
				continue;
			}
			
			if (unitCode != UnitCode.None && qty > 0)
			{
				// Only units whose definition is of Hero type are kept; entries for other unit
				// types are dropped without notice.
				UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(unitCode);

				//Ignore troll gifting.
				if (unitAsset.unitType == UnitType.Hero)
				{
					models.Add(new GiftUnitQtyModel(unitCode, qty));
				}
			}
		}
		return models;
	}
}

/// <summary>
/// Holds a unit and a skin to gift.
/// </summary>
public class GiftUnitSkinModel
{
	public UnitCode unitCode;
	public UnitSkin skinCode;

	public GiftUnitSkinModel(UnitCode unitCode, UnitSkin skinCode)
	{
		this.unitCode = unitCode;
		this.skinCode = skinCode;
	}

	//NOTE: expect the data to be: unit-10000;skin-normal;

	public static List<GiftUnitSkinModel> Parse(string data)
	{
		List<GiftUnitSkinModel> models = new List<GiftUnitSkinModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("unit"))
			{
				continue;
			}
			if (!map.ContainsKey("skin"))
			{
				continue;
			}

			UnitCode unitCode = UnitCodeParser.Parse(map["unit"]);

			UnitSkin skinCode = UnitSkinUtil.Parse(map["skin"]);

			// Entries are skipped when the unit is None or the skin is None or Normal, so only
			// non-default skins produce models.
			if (unitCode != UnitCode.None && skinCode != UnitSkin.None && skinCode != UnitSkin.Normal)
			{
				models.Add(new GiftUnitSkinModel(unitCode, skinCode));
			}
		}
		return models;
	}
}

/// <summary>
/// Holds a unit and the level it is gifted at.
/// </summary>
public class GiftUnitLevelModel
{
	public UnitCode unitCode;
	public ObscuredInt level;

	public GiftUnitLevelModel(UnitCode unitCode, Int32 level)
	{
		this.unitCode = unitCode;
		this.level = level;
	}

	//NOTE: expect the data to be: unit-10000;level-3;

	public static List<GiftUnitLevelModel> Parse(string data)
	{
		List<GiftUnitLevelModel> models = new List<GiftUnitLevelModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("unit"))
			{
				continue;
			}
			if (!map.ContainsKey("level"))
			{
				continue;
			}

			UnitCode unitCode = UnitCodeParser.Parse(map["unit"]);

			int level;
			if (!Int32.TryParse(map["level"], out level))
			{
				continue;
			}

			// The level is kept as parsed, with no range check, so zero or negative values pass
			// through to the caller.
			if (unitCode != UnitCode.None)
			{
				models.Add(new GiftUnitLevelModel(unitCode, level));
			}
		}
		return models;
	}
}

/// <summary>
/// Holds a weapon and the level it is gifted at.
/// </summary>
public class GiftWeaponModel
{
	public WeaponCode weaponCode;
	public ObscuredInt level;

	public GiftWeaponModel(WeaponCode weaponCode, Int32 level)
	{
		this.weaponCode = weaponCode;
		this.level = level;
	}

	//NOTE: expect the data to be: weapon-10000;level-3;

	public static List<GiftWeaponModel> Parse(string data)
	{
		List<GiftWeaponModel> models = new List<GiftWeaponModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("weapon"))
			{
				continue;
			}
			if (!map.ContainsKey("level"))
			{
				continue;
			}

			WeaponCode weaponCode = WeaponCodeParser.Parse(map["weapon"]);

			int level;
			if (!Int32.TryParse(map["level"], out level))
			{
				continue;
			}

			// Only a None weapon code is rejected; the parsed level is not range checked.
			if (weaponCode != WeaponCode.None)
			{
				models.Add(new GiftWeaponModel(weaponCode, level));
			}
		}
		return models;
	}
}

/// <summary>
/// Holds an armor set and the level it is gifted at.
/// </summary>
public class GiftArmorSetModel
{
	public ArmorSetCode armorSet;
	public ObscuredInt level;

	public GiftArmorSetModel(ArmorSetCode armorSet, Int32 level)
	{
		this.armorSet = armorSet;
		this.level = level;
	}

	//NOTE: expect the data to be: armorset-10000;level-3;

	public static List<GiftArmorSetModel> Parse(string data)
	{
		List<GiftArmorSetModel> models = new List<GiftArmorSetModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("armorset"))
			{
				continue;
			}
			if (!map.ContainsKey("level"))
			{
				continue;
			}

			ArmorSetCode armorSet = ArmorSetCodeParser.Parse(map["armorset"]);

			int level;
			if (!Int32.TryParse(map["level"], out level))
			{
				continue;
			}

			// ArmorSetCode.Empty is the value that marks an unparsed or missing set, and those
			// entries are skipped; the level is not range checked.
			if (armorSet != ArmorSetCode.Empty)
			{
				models.Add(new GiftArmorSetModel(armorSet, level));
			}
		}
		return models;
	}
}

/// <summary>
/// Holds a booster item and a quantity; the booster is built in the constructor from the combine
/// type, rarity and level.
/// </summary>
public class GiftBoosterModel
{
	public ItemBooster booster;
	public Int32 qty;

	public GiftBoosterModel(CombineMenuType combineType, Rarity rarity, int level, Int32 qty)
	{
		this.booster = ItemBooster.Create(combineType, rarity, level);
		this.qty = qty;
	}

	//NOTE: expect the data to be: rarity-rare;level-3;qty-3;
	public static List<GiftBoosterModel> Parse(CombineMenuType type, string data)
	{
		// The caller's combine type applies to every entry in the string. Unlike the potion
		// parser, rarity is not compared with None here; only level and qty must be positive.
		List<GiftBoosterModel> models = new List<GiftBoosterModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("qty"))
			{
				continue;
			}
			if (!map.ContainsKey("rarity"))
			{
				continue;
			}
			if (!map.ContainsKey("level"))
			{
				continue;
			}

			Rarity rarity = RarityParser.Parse(map["rarity"]);

			int level;
			if (!Int32.TryParse(map["level"], out level))
			{
				continue;
			}
			
			int qty;
			if (!Int32.TryParse(map["qty"], out qty))
			{
				continue;
			}

			//NOTE: Must be > 0 or the item will not be added to inventory.
			if (level > 0 && qty > 0)
			{
				models.Add(new GiftBoosterModel(type, rarity, level, qty));
			}
		}
		return models;
	}
}

/// <summary>
/// Holds a potion type, a rarity and a quantity to gift.
/// </summary>
public class GiftPotionModel
{
	public PotionType potionType;
	public Rarity rarity;
	public int qty;

	public GiftPotionModel(PotionType potionType, Rarity rarity, Int32 qty)
	{
		this.potionType = potionType;
		this.rarity = rarity;
		this.qty = qty;
	}

	//NOTE: expect the data to be: rarity-rare;potiontype-lootpotion;qty-3;
	public static List<GiftPotionModel> Parse(string data)
	{
		List<GiftPotionModel> models = new List<GiftPotionModel>();

		List<Dictionary<string, string>> list = GiftMessageModel.ParseMapList(data);

		foreach (Dictionary<string, string> map in list)
		{
			if (!map.ContainsKey("qty"))
			{
				continue;
			}
			if (!map.ContainsKey("rarity"))
			{
				continue;
			}
			if (!map.ContainsKey("potiontype"))
			{
				continue;
			}

			Rarity rarity = RarityParser.Parse(map["rarity"]);

			PotionType potionType = PotionTypeParser.Parse(map["potiontype"]);

			int qty;
			if (!Int32.TryParse(map["qty"], out qty))
			{
				continue;
			}
			
			//NOTE: Must be > 0 or the item will not be added to inventory.
			if (rarity != Rarity.None && potionType != PotionType.None && qty > 0)
			{
				models.Add(new GiftPotionModel(potionType, rarity, qty));
			}
		}
		return models;
	}
}
