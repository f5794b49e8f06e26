/*
 * Drives the hero detail screen. SetHero loads a hero's definition and profile record, or builds
 * an unowned placeholder when the player lacks the hero, then fills the rarity art, portrait,
 * equipment, skills and locked-state visuals, and binds the hero's loot record. The arrow buttons
 * step through an optional order list by running SetHero again. While the object is enabled, a
 * one-second repeating UpdateTimer redraws the loot countdown, and the loot record's ready event
 * swaps the loot panels when the wait ends. Purchases go through the shared buy-confirm dialog,
 * whose success callbacks change the profile and save it; ReturnShow refreshes only what the
 * closed child menu could have changed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;

public class CharacterMenuMob : Menu
{
	public Button backBtn;

	[Header("Switching Between Character Arrows")]
	public GameObject arrows;
	public Button leftArrowBtn;
	public Button rightArrowBtn;
	public TextMeshProUGUI nameTxt;
	public TextMeshProUGUI rarityTxt;
	public Image rarityImg;
	public Image smallRarityImg;
	public CharacterTrainingPanel trainingPanel;

	[Header("Tips")]
	public Image rarityBGImg;
	public Image titleBanner;

	[Header("Character Portrait")]
	public RawImage charImg;
	public SoulTrainingPanel soulTrainingPanel;

	[Header("Locked Hero Stuff")]
	public GameObject lockedObj;
	public Image learnAllScrollsImg;

	[Header("Skins")]
	public Button swapSkinBtn;
	public GameObject swapSkinNewObj;

	[Header("Stats")]
	public Button statsBtn;

	[Header("Equipment")]
	public EquipmentSlot weaponSlot;
	public EquipmentSlot armorSlot;
	public GameObject hasLootObj;
	public GameObject noLootObj;
	public Button findLootBtn;
	public Button readyLootNowBtn;
	public Button heroPackBtn;
	public Button learnAllScrollsBtn;
	public TextMeshProUGUI heroLootTimeTxt;
	public TextMeshProUGUI lockedTxt;

	[Header("-- Skills --")]
	public SkillSlotManager skillSlotManager;
	public Button viewSoulBtn;
	public GameObject portraitSkillsDisplayPanel;
	public CharacterStatsPanel statsDisplayPanel;
	/// <summary>
	/// Flipped by StatsClicked; Open resets it to false, so the screen always opens on the portrait
	/// and skills panel rather than the stats panel.
	/// </summary>
	bool showingStats = false;

	[Header("Other --")]
	public Material greyscaleMat;
	public Material normalMat;
	public Animator floatingTextAnimator;
	public GameObject floatingTxtFields;
	public MessagePopupDisplayer flavourPopup;

	[Header("-- Language Stuff --")]
	public TextMeshProUGUI lblEquipment;
	public TextMeshProUGUI lblHeroLootReadyIn;
	public TextMeshProUGUI lblCollectSoulSkills;
	public TextMeshProUGUI lblSoulSkill;
	public TextMeshProUGUI lblNewSkillScrollsActive;
	public TextMeshProUGUI lblNewSkillScrollsPassive;
    public TextMeshProUGUI lblResetNow;
    public TextMeshProUGUI lblFindLoot;
    public TextMeshProUGUI lblHeroPackAvailable;
    public TextMeshProUGUI lblPromote;
    public TextMeshProUGUI soulSkillLevelTxt;
    public TextMeshProUGUI unlockActiveSlotTxt;
    public TextMeshProUGUI unlockPassiveSlotTxt;

    UnitAsset unitAsset = null;
	/// <summary>
	/// Never null once SetHero has run; most handlers dereference it without a check, so SetHero
	/// must be called before the screen is used.
	/// </summary>
	Hero hero;
	List<UnitCode> orderList;
	/// <summary>
	/// Position of the current hero in orderList; only updated when the list has more than one
	/// entry.
	/// </summary>
	int index;

	/// <summary>
	/// Loot record of the current hero. This screen subscribes to its ready event only while the
	/// loot is pending, and unsubscribes before replacing it or when going back.
	/// </summary>
	HeroLoot heroLoot;
	/// <summary>
	/// Set by DeactivateWhenInPartyView and cleared only by ResetHeroLoot; while it is set, both
	/// loot panels stay hidden and heroLoot is not refreshed, even across later SetHero calls.
	/// </summary>
	bool deactivateHeroLoot = false;

    /// <summary>
    /// Read once in Awake from the ads settings' reduceMinsPerVideo, truncated to int. It is passed
    /// to the buy dialog as the video value and subtracted from the loot reset time in
    /// VideoSuccess.
    /// </summary>
    int time;

    void Awake()
	{
		var loc = Localization.Instance;

		lblEquipment.text = loc.GetText("Heroes.HeroDlg.Equipment");
		lblHeroLootReadyIn.text = loc.GetText("Heroes.HeroDlg.HeroLootReadyIn");
		lblCollectSoulSkills.text = loc.GetText("Heroes.HeroDlg.CollectSoulSkills");
		lblSoulSkill.text = loc.GetText("Heroes.HeroDlg.SoulSkill");
		lblNewSkillScrollsActive.text = loc.GetText("Heroes.HeroDlg.NewSkillScrolls");
		lblNewSkillScrollsPassive.text = loc.GetText("Heroes.HeroDlg.NewSkillScrolls");
        lblResetNow.text = loc.GetText("Heroes.HeroDlg.ResetNowBtn");
        lblFindLoot.text = loc.GetText("Heroes.HeroDlg.FindLootBtn");
        lblHeroPackAvailable.text = loc.GetText("Heroes.HeroDlg.HeroPackAvailable");
        lockedTxt.text = loc.GetText("Heroes.HeroDlg.LockedTxt");
        soulSkillLevelTxt.text= loc.GetText("CraftDlg.LevelUpBtn");

        // The promote label is optional on this prefab, so it is only set when assigned.
        if (lblPromote != null)
            lblPromote.text = loc.GetText("Heroes.HeroDlg.PromoteBtn");

        findLootBtn.onClick.AddListener(FindLootClicked);
        readyLootNowBtn.onClick.AddListener(ReadyLootNowClicked);
        backBtn.onClick.AddListener(BackClicked);
        statsBtn.onClick.AddListener(StatsClicked);
        leftArrowBtn.onClick.AddListener(LeftClicked);
        rightArrowBtn.onClick.AddListener(RightClicked);
        viewSoulBtn.onClick.AddListener(ViewSoulClicked);
        heroPackBtn.onClick.AddListener(HeroPackClicked);
        learnAllScrollsBtn.onClick.AddListener(LearnAllScrollsClicked);
        swapSkinBtn.onClick.AddListener(SwapSkinBtnClicked);

	    time = (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo;
	}

	void OnEnable()
	{
		GameController.Instance.SetStateOfCharacterPreview(true);
		// The repeat is started by method name, so renaming UpdateTimer silently stops the
		// countdown. The first tick comes after one second, which is why SetHero also calls
		// UpdateTimer directly.
		InvokeRepeating("UpdateTimer", 1f, 1f);
	}

	void OnDisable()
	{
		GameController.Instance.SetStateOfCharacterPreview(false);
		// Pairs with OnEnable so that showing the screen again does not stack a second repeating
		// timer.
		CancelInvoke("UpdateTimer");
	}
    
	public void Open()
	{
		Show();

		statsDisplayPanel.gameObject.SetActive(false);
		portraitSkillsDisplayPanel.SetActive(true);
		showingStats = false;
	}

	/// <summary>
	/// Example: with orderList [A, B, C] and unitCode B, index becomes 1 and the arrows appear;
	/// with a null or one-entry list the arrows are hidden and index is left as it was.
	/// </summary>
	public void SetHero(UnitCode unitCode, List<UnitCode> orderList = null)
	{
		HideFloatingText();

		unitAsset = DataAsset.Instance.def.GetUnit(unitCode);
		hero = Secure.PlayerProfile.Instance.GetHero(unitCode);

		this.orderList = orderList;

		if (orderList != null && orderList.Count > 1)
		{
			index = orderList.IndexOf(unitCode);
			arrows.SetActive(true);
		}
		else
		{
			arrows.SetActive(false);
		}

        // An unowned hero gets a fresh Hero built from the asset and marked not owned, so the rest
        // of the method renders the locked layout. This method never stores the placeholder in the
        // profile.
        if (hero == null)
		{
			hero = new Hero();
			hero.InitNew(unitCode, unitAsset);
			hero.isOwned = false;
		}
		else if (hero.isNew)
		{
			// Clears the new flag the first time an owned hero is viewed here.
			hero.SetSeen();
		}

		nameTxt.text = unitAsset.UnitName;
	    // The rarity enum is cast to int to index the sprite arrays, so each array needs an entry
	    // for every rarity value.
	    rarityImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unitAsset.rarity];
        smallRarityImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unitAsset.rarity];
        rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)unitAsset.rarity);
		titleBanner.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[(int)unitAsset.rarity];
		rarityTxt.text = RarityParser.ToString(unitAsset.rarity);

		flavourPopup.titleStr = unitAsset.UnitName + " (" + UnitRoleTypeParser.ToString(unitAsset.roleType) + ")";
		flavourPopup.messageStr = unitAsset.FlavorText;

		skillSlotManager.SetHero(hero);

		// Runs before the owned branch; it picks the animated or greyscale portrait from
		// hero.isOwned on its own.
		RefreshHeroPreview();

		if (hero.isOwned)
		{
			rarityImg.material = normalMat;
			rarityBGImg.material = normalMat;
			trainingPanel.gameObject.SetActive(true);
			trainingPanel.SetHero(hero);
			soulTrainingPanel.SetHero(hero);
			lockedObj.SetActive(false);
			weaponSlot.SetEquipment(hero.equipedWeapon, hero);
			armorSlot.SetEquipment(hero.equipedArmor, hero);

			// Runs before the skin list is read, so the count and the badge below use its result.
			hero.CheckSKUSkins();

			List<Skin> skins = hero.GetSkinsToChooseFromOrPurchase();
			// The swap button only appears with more than one skin, since a single skin leaves
			// nothing to switch to; the new badge shows if any skin is still unseen.
			swapSkinBtn.gameObject.SetActive(skins.Count > 1);
			swapSkinNewObj.SetActive(skins.FindAll(skin => skin.seen == false).Count > 0);
        }
		else
		{
			rarityImg.material = greyscaleMat;
			rarityBGImg.material = greyscaleMat;
			trainingPanel.gameObject.SetActive(false);
			soulTrainingPanel.SetHero(hero);
			// Runs after soulTrainingPanel.SetHero so that the blank locked values overwrite
			// whatever SetHero wrote to that panel.
			UpdateLockedHeroVis();
			lockedObj.SetActive(true);
			weaponSlot.SetEquipment(null, hero);
			armorSlot.SetEquipment(null, hero);
			swapSkinBtn.gameObject.SetActive(false);
        }

		// Cancels any victory pose still queued from the previously shown hero.
		StopVictoryPose();
		// Must run before UpdateTimer, which reads the heroLoot field that this call replaces.
		UpdateHeroLootVis();
		UpdateTimer();

		// Stat Panel
		statsDisplayPanel.UpdateHeroStats(hero);

		ShowHeroPackBtn(Secure.PlayerProfile.Instance.shopData.IsAvailableHeroPackForHero(unitCode));
		
		// Also refreshes the skill slots through UpdateSkillVis.
		UpdateLearnAllScrollsVis();
	}

	public void UpdateSkillVis()
	{
		skillSlotManager.UpdateSkillVis();
	}

	public override void BackClicked()
	{
		// Unsubscribes so that the loot record no longer calls into this menu after it is hidden.
		if (heroLoot != null)
		{
			heroLoot.HeroLootReadyEvent -= HeroLootReady;
		}

		Hide();
	}

	private void StatsClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		HideFloatingText();

		showingStats = !showingStats;
		portraitSkillsDisplayPanel.SetActive(!showingStats);
		statsDisplayPanel.gameObject.SetActive(showingStats);
	}

	private void LeftClicked()
	{
		// Ignores clicks while the arrows are hidden.
		if (!leftArrowBtn.IsActive())
		{
			return;
		}

		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);

		// Wraps backwards: with three heroes, index 0 becomes 2.
		index--;
		if (index < 0)
		{
			index = orderList.Count - 1;
		}
        
		SetHero(orderList[index], orderList);
	}

	private void RightClicked()
	{
		if (!rightArrowBtn.IsActive())
		{
			return;
		}

        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);

		// Wraps forwards: with three heroes, index 2 becomes 0.
		index++;
		if (index >= orderList.Count)
		{
			index = 0;
		}

		SetHero(orderList[index], orderList);
	}

	private void ViewSoulClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        
		Menus.Instance.soulSkillInfoDialog.Open(hero);
	}

	/// <summary>
	/// Since heroloot displays on the party viewer, we need to deactivate it in that context.
	/// </summary>
	public void DeactivateWhenInPartyView()
	{
		deactivateHeroLoot = true;
		UpdateHeroLootVis();
	}

	public void FloatText()
	{
		floatingTxtFields.SetActive(true);
		// The trigger name must match a parameter on floatingTextAnimator.
		floatingTextAnimator.SetTrigger("Float");
	}

	public void HideFloatingText()
	{
		floatingTxtFields.SetActive(false);
	}

	public void HideArrows()
	{
		arrows.SetActive(false);
	}

	/// <summary>
	/// There are three states. With no loot record, the loot button shows greyed out and disabled.
	/// With loot available, it is enabled. With loot pending, the waiting panel shows and the
	/// handler subscribes to the ready event.
	/// </summary>
	private void UpdateHeroLootVis()
	{
		if (deactivateHeroLoot)
		{
			hasLootObj.SetActive(false);
			noLootObj.SetActive(false);

			return;
		}

		if (heroLoot != null)
		{
			// Removes the handler from the previous record first, so repeated calls never register
			// it twice.
			heroLoot.HeroLootReadyEvent -= HeroLootReady;
		}

		heroLoot = Secure.PlayerProfile.Instance.heroLoots.GetHeroLootForHero(hero.unitCode);

		if (heroLoot == null)
		{
			hasLootObj.SetActive(true);
			hasLootObj.GetComponent<Button>().interactable = false;
			// Tints only the first TextMeshProUGUI found under the loot object.
			hasLootObj.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;

			noLootObj.SetActive(false);
		}
		else if (heroLoot.isAvailable)
		{
			hasLootObj.SetActive(true);
			hasLootObj.GetComponent<Button>().interactable = true;
			hasLootObj.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;

			noLootObj.SetActive(false);
		}
		else
		{
			hasLootObj.SetActive(false);

			noLootObj.SetActive(true);

			heroLoot.HeroLootReadyEvent += HeroLootReady;
		}
	}

	/// <summary>
	/// By the time the event fires the loot is available, so UpdateHeroLootVis takes the available
	/// branch and does not subscribe again.
	/// </summary>
	private void HeroLootReady()
	{
		UpdateHeroLootVis();
	}

	private void FindLootClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		// Fetches the record again from the profile instead of using the cached field, and expects
		// one to exist.
		HeroLoot heroLoot = Secure.PlayerProfile.Instance.heroLoots.GetHeroLootForHero(hero.unitCode);

		Menus.Instance.playModeMenu.ShowAdventure(heroLoot.adventureId, hero.unitCode);
		Menus.Instance.playModeMenu.HighlightMode(heroLoot.diff, hero.unitCode, ComponentType.None);
	}

	public void UpdateLockedHeroVis()
	{
		// Blanks the XP text, empties the bar, sets zero stars and hides promote, so a locked hero
		// shows no progress.
		soulTrainingPanel.experienceTxt.text = string.Empty;
		soulTrainingPanel.msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroDlg.HeroLocked");
        soulTrainingPanel.xpBar.fillAmount=0;
        soulTrainingPanel.starDisplay.SetStars(0);
        soulTrainingPanel.promoteBtn.SetActive(false);
	}

	public void UpdateTimer()
	{
		// Only writes while loot is pending; when the loot is ready or absent, the text is left as
		// it was.
		if (heroLoot != null && !heroLoot.isAvailable)
		{
			TimeSpan span = heroLoot.GetTimeUntilReady();
			heroLootTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(span);
		}
	}

	private void ReadyLootNowClicked()
	{
		// The price is read at click time. The success and video listeners are registered on the
		// dialog before ShowPurchase opens it.
		int price = heroLoot.GetCostToFinishNow();
		string msg = Localization.Instance.GetText("Heroes.ReadyLootNowConfirmDlg.Message");
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(ResetPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(VideoSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(msg, price, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.FindLootRefresh, time);
	}

	void ShowHeroPackBtn(bool show)
	{
		heroPackBtn.gameObject.SetActive(show);
	}

	void HeroPackClicked()
	{
		// Does nothing if a shop menu is already on the menu stack, so the shop never opens twice.
		if (Menus.Instance.IsMenuInStack("ShopItemMenu") || Menus.Instance.IsMenuInStack("ShopMenu"))
			return;

		Menus.Instance.shopItemMenu.Open(ShopTab.Heroes);
	}

	void LearnAllScrollsClicked()
	{
		int price = Secure.PlayerProfile.Instance.GetCostToLearnAllScrolls(hero.unitCode);
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(ConfirmLearnAll);
		Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetText("Heroes.LearnAllSkillScrollsForHeroDlg.Message"), price, CurrencyType.Gold, false, AnalyticsManager.VideoRewardType.Interstitial, 15);
	}

	void ConfirmLearnAll()
	{
		Secure.PlayerProfile.Instance.LearnAllScrolls(hero.unitCode);
		Secure.PlayerProfile.Instance.Save(false);
		SoundManager.PlaySFX(AudioEffectType.UI_LEARNSCROLL);
		UpdateLearnAllScrollsVis();
	}

	void UpdateLearnAllScrollsVis()
	{
		// Example: at lord level 9, or for an unowned hero, the button is hidden; at level 10 or
		// above it shows but is only clickable when HasValidScrolls finds a usable scroll.
		bool show = (int)Secure.PlayerProfile.Instance.lordLevel >= 10 && hero.isOwned;
		learnAllScrollsBtn.gameObject.SetActive(show);

		if (show)
			learnAllScrollsBtn.interactable = HasValidScrolls();

        UpdateSkillVis();
	}

	/// <summary>
	/// Returns true for the first skill that has a standard or ancient scroll, is not at max level,
	/// and is below soulLevel + 3. Example: at soul level 2, a skill at level 4 qualifies (4 &lt;
	/// 5) but one at level 5 does not.
	/// </summary>
	bool HasValidScrolls()
	{
		foreach (var skill in hero.skills)
		{
			var normalScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);
			var ancientScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);

			if (normalScroll.quantity <= 0 && ancientScroll.quantity <= 0)
				continue;

			if (skill.IsMaxLevel())
				continue;

			if (skill.level < (hero.soulLevel + 3))
				return true;
		}

		return false;
	}

	void ResetPurchaseSuccess()
	{
		// The analytics call reads the finish-now cost before ReadyNow runs.
		Singleton<AnalyticsManager>.singleton.RefreshFindLoot(hero.unitAsset.unitCode.ToString(), heroLoot.GetCostToFinishNow());
		heroLoot.ReadyNow();
		Secure.PlayerProfile.Instance.Save(false);
	}

    void VideoSuccess()
    {
        // Passes the negated video value to SetResetTime, then saves.
        heroLoot.SetResetTime(-time);
        Secure.PlayerProfile.Instance.Save(false);
    }

   	public override void ReturnShow(Menu menuReturnedFrom)
	{
		HideFloatingText();
		StopVictoryPose();

		// Refresh the portrait image in case the skin for this hero was swapped.
		RefreshHeroPreview();

		if (menuReturnedFrom is EquipmentInfoDialog || menuReturnedFrom is EquipmentPickDialog)
		{
			weaponSlot.UpdateEquipmentList();
			armorSlot.UpdateEquipmentList();
			weaponSlot.UpdateDisplayVis();
			armorSlot.UpdateDisplayVis();
		}
		else if (menuReturnedFrom is SkillInfoDialog || menuReturnedFrom is SkillPickDialog)
		{
			skillSlotManager.SetHero(hero);
		}
        else if (menuReturnedFrom is CharacterSkinsDialog)
        {
            List<Skin> skins = hero.GetSkinsToChooseFromOrPurchase();
            swapSkinNewObj.SetActive(skins.FindAll(skin => skin.seen == false).Count > 0);
        }
		else if (menuReturnedFrom is ShopItemMenu || menuReturnedFrom is ShopMenu)
		{
			ShowHeroPackBtn(Secure.PlayerProfile.Instance.shopData.IsAvailableHeroPackForHero(hero.unitCode));
            
			soulTrainingPanel.UpdateVis();
			skillSlotManager.SetHero(hero);
		}
	}

	public void ShowVictoryPose()
	{
		// Delays the pose by 0.3 seconds; StopVictoryPose cancels it if the hero changes or the
		// screen returns before then.
		Invoke("StartPoseAnimation", 0.3f);
	}

	public void ResetHeroLoot()
	{
		deactivateHeroLoot = false;
	}

	private void StartPoseAnimation()
	{
		GameController.Instance.uiUnitPreview.triggerVictoryPose = true;
	}

	private void StopVictoryPose()
	{
		CancelInvoke("StartPoseAnimation");
		GameController.Instance.uiUnitPreview.ReturnIdleAnim();
	}

	public void RefreshHeroPreview()
	{
		if (hero.isOwned)
		{
			// Grab information from our last view
			GameController.Instance.uiUnitPreview.Init(unitAsset.unitCode, hero.equipedWeapon == null ? WeaponCode.None : hero.equipedWeapon.weaponCode, hero.equippedSkin);
			GameController.Instance.uiUnitPreview.Play();

			charImg.material = normalMat;
		}
		else
		{
			// If we don't own the hero, use blank data to initialize
			GameController.Instance.uiUnitPreview.Init(unitAsset.unitCode, WeaponCode.None, UnitSkin.Normal);
			GameController.Instance.uiUnitPreview.Stop();

			charImg.material = greyscaleMat;
		}
	}

	public void CheckForHeroLootTutorial()
	{
		// The tutorial starts only while loot is shown, the hero is owned, and the find-loot
		// button is active in the hierarchy.
		if (!deactivateHeroLoot && hero.isOwned && findLootBtn.gameObject.activeInHierarchy)
		{
			BNewTutorialManager.Instance.EnterCharacterMenu();
		}
	}

	public void SwapSkinBtnClicked()
	{
		if (!hero.isOwned)
			return;

		// The preview is cleared before the skins dialog opens; ReturnShow rebuilds it through
		// RefreshHeroPreview when this menu comes back.
		GameController.Instance.uiUnitPreview.Clear();
		Menus.Instance.characterSkinsDialog.Open(hero);
	}
}
