/*
 * Shows one hero skill in detail and lets the player train, assign or swap it, stepping through
 * the hero's other skills of the same type with the arrow buttons. SetHeroSkill binds a skill and
 * fills the labels, then UpdateSkillLevel and UpdateSkillXPVis refresh the level, description and
 * XP bar; the skill's LevelChangedEvent calls back into them when training crosses a level.
 * Training queues XP in the skill's pendingXP, and Update drains it into real XP a little each
 * frame so the bar fills visibly while the train button is disabled. Pending XP is flushed
 * instantly before switching skill or closing, and closing also refreshes the skill pick dialog's
 * panes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using Secure;


public class SkillInfoDialog : Menu
{
	public Button backBtn;
	public TextMeshProUGUI nameTxt, titleTypeTxt, descTxt;
	public SkillInfoPane skillInfoPane;
	public TextMeshProUGUI skillLvlTxt, skillXPTxt;
	public Image skillBarImg;
	public SkillScrollBtn skillTrainBtn;
	public TextMeshProUGUI typeTxt, cooldownTxt, targetTxt, damageTypeTxt;
	public Button assignBtn;
	public GameObject assignedObj;
	public TextMeshProUGUI assignBtnTxt;
	public Button viewAllBtn;
	public Button skillScrollPackBtn;
	public GameObject arrows;
	public Button leftArrowBtn, rightArrowBtn;
	public Animator assignBtnAnim, skillUpAnim;

	// Localisations
	public TextMeshProUGUI lblGetSkillScrollPackBtn;
	public TextMeshProUGUI lblAssignSkillBtn;
	public TextMeshProUGUI lblAssignedSkillBtn;
	public TextMeshProUGUI lblViewAllBtn;

	public TextMeshProUGUI lblSkillType;
	public TextMeshProUGUI lblCooldown;
	public TextMeshProUGUI lblTarget;
	public TextMeshProUGUI lblDamageType;

	/// <summary>
	/// Skills of the current type in the hero's order, with index pointing at the shown one; the
	/// arrow buttons wrap around this list.
	/// </summary>
	List<Skill> orderList;
	int index;
	Hero hero;
	Skill skill;
	SkillType skillType;
	/// <summary>
	/// The slot the dialog was opened for; nullSlot means no slot was chosen, so the assign button
	/// swaps instead of assigning.
	/// </summary>
	AssignedSlot skillSlot;

	/// <summary>
	/// True while queued XP is being animated in; Update clears it and re-enables the train button
	/// once pendingXP reaches zero.
	/// </summary>
	bool addingXP = false;
	ShopItemDef shopitemDef;

	// How fast we fill the bar when training
	float percToTrainPerSecond = 1f;
	// How much percentage of XP we are about to add
	float xpToAddThisFrame;


    /// <summary>
    /// Fills the static labels from localisation and wires each button once, so rebinding a skill
    /// later never adds listeners again.
    /// </summary>
    void Awake()
    {
        lblGetSkillScrollPackBtn.text	= Localization.Instance.GetText("SkillsInfoDlg.GetSkillScrollPackBtn");
        lblAssignSkillBtn.text			= Localization.Instance.GetText("SkillsInfoDlg.AssignSkillBtn");
        lblViewAllBtn.text              = Localization.Instance.GetText("SkillsInfoDlg.ViewAllBtn");

        lblSkillType.text = Localization.Instance.GetText("SkillsInfoDlg.SkillType");
        lblCooldown.text  = Localization.Instance.GetText("SkillsInfoDlg.Cooldown");
        lblTarget.text    = Localization.Instance.GetText("SkillsInfoDlg.Target");
        lblDamageType.text= Localization.Instance.GetText("SkillsInfoDlg.DamageType");

        lblAssignedSkillBtn.text        = Localization.Instance.GetText("SkillsInfoDlg.AssignedSkillBtn");


		backBtn.onClick.AddListener(BackClicked);
		assignBtn.onClick.AddListener(AssignClicked);
		viewAllBtn.onClick.AddListener(ViewAllClicked);
		skillScrollPackBtn.onClick.AddListener(BuySkillScrollPackClicked);
		leftArrowBtn.onClick.AddListener(LeftClicked);
		rightArrowBtn.onClick.AddListener(RightClicked);
		skillTrainBtn.trainBtn.onClick.AddListener(SkillTrainClicked);
		skillTrainBtn.wholePanelBtn.onClick.AddListener(WholePanelClicked);
	}

	/// <summary>
	/// Unsubscribes from the bound skill's level event; SetHeroSkill and Close call it first so a
	/// previously shown skill no longer refreshes or saves through this dialog.
	/// </summary>
	void Release()
	{
		if(skill != null)
		{
			skill.LevelChangedEvent -= SkillLevelChangedEvent;
		}
	}

	/// <summary>
	/// Shows the dialog and sets the SkillReset trigger on the level-up animator; SkillPickPane
	/// calls SetHeroSkill right after it to fill the content.
	/// </summary>
	public void Open()
    {
    	Show();
		skillUpAnim.SetTrigger("SkillReset");
    }

	public void SetHeroSkill(Hero hero, Skill skill, SkillType skillType, AssignedSlot skillSlot = AssignedSlot.nullSlot )
	{
		// Drop the old skill's subscription before the fields are overwritten, otherwise that
		// skill could no longer be unsubscribed.
		Release();

		this.hero = hero;
		this.skill = skill;
		this.skillType = skillType;
		this.skillSlot = skillSlot;

		// Only an owned hero's skill is subscribed for level changes and offers the scroll pack
		// button.
		if(!hero.isOwned)
		{
			HideButtons();
			skillScrollPackBtn.gameObject.SetActive(false);
		}
		else
		{
			skill.LevelChangedEvent += SkillLevelChangedEvent;
			skillScrollPackBtn.gameObject.SetActive(true);
		}

		// If the skill is not in the list IndexOf gives -1; the left arrow then wraps to the last
		// skill and the right arrow goes to index 0.
		orderList = hero.GetSkillsOfType( skillType );
		index = orderList.IndexOf( skill );

		if(skillType == SkillType.Active)
		{
			titleTypeTxt.text = Localization.Instance.GetText("SkillsInfoDlg.ActiveSkill");
		}
		else
		{
			titleTypeTxt.text = Localization.Instance.GetText("SkillsInfoDlg.PassiveSkill");
		}

        nameTxt.text        = skill.skillDef.SkillName;
        typeTxt.text        = AttackTypeParser.ToString(skill.skillDef.attackType, skill.skillDef.skillType);
        targetTxt.text      = TargetingTypeUtil.Format(skill.skillDef.targetingType);

        // Joins the damage type names with commas, so two types give "A, B"; an empty list leaves
        // the label empty.
        string damageTypeString = string.Empty;

        // damage types
        foreach (DamageType damageType in skill.skillDef.damageTypes)
        {
            if(damageTypeString != string.Empty)
            {
                damageTypeString += ", ";
            }

            damageTypeString += DamageTypeUtil.DamageTypeToString(damageType);
        }

        damageTypeTxt.text = damageTypeString;


		// Three cases: an assigned skill shows the assigned marker instead of the button; no slot
		// makes the button open swap mode; otherwise it assigns straight into skillSlot.
		assignedObj.SetActive(false);

		if(hero.SkillAssigned(skill.skillCode))
		{
			assignBtn.gameObject.SetActive(false);
			assignedObj.SetActive(true);
		}
		else if(skillSlot == AssignedSlot.nullSlot)
		{
			assignBtn.gameObject.SetActive(true);
			assignBtnTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SwapSkill");
		}
		else
		{
			assignBtn.gameObject.SetActive(true);
			assignBtnTxt.text = Localization.Instance.GetText("SkillsInfoDlg.AssignSkill");
		}

		// Resume the animation state if this skill still has XP queued, so Update re-enables the
		// train button once it drains.
		addingXP = (int) skill.pendingXP > 0;
		skillTrainBtn.Init(skill);
		// Zero as newLevel means no level was just gained, so the assign button reveal at the end
		// of UpdateSkillLevel is skipped.
		UpdateSkillLevel(0);
	}

	/// <summary>
	/// Raised when the skill's level changes: refreshes the view with the new level, plays the
	/// level-up animation and saves the profile.
	/// </summary>
	void SkillLevelChangedEvent(int newLevel)
	{
		UpdateSkillLevel(newLevel);
		skillUpAnim.SetTrigger("SkillUp");

		PlayerProfile.Instance.Save();
	}

	/// <summary>
	/// Refreshes everything that depends on skill level; newLevel is only checked for 1, a skill
	/// that was just learned, to reveal the assign button with its animation.
	/// </summary>
	void UpdateSkillLevel(int newLevel)
	{
		skillTrainBtn.UpdateState();

		skillInfoPane.SetSkill(hero, skill, skillType);

		string desc 		= skill.skillDef.GetSkillDesc((int) hero.level, (int) skill.level);
		string nextDesc 	= skill.skillDef.GetSkillLevelUpDesc((int) hero.level, (int) skill.level);

		// An unlearned skill shows the not-learned text as current, its level-1 description as the
		// next step, and hides the assign button.
		if((int)skill.level == 0)
		{
			desc = Localization.Instance.GetText("SkillsInfoDlg.SkillNotLearned");
			nextDesc = skill.skillDef.GetSkillDesc((int) hero.level, 1);

			HideButtons();
		}
		else if(skill.IsMaxLevel())
		{
			nextDesc = Localization.Instance.GetText("SkillsInfoDlg.SkillMaxLevel");
		}

		// Current description, a blank line, then the next-level text coloured green through
		// TextMeshPro rich text.
		descTxt.text = Localization.Instance.GetFormatedText("SkillsInfoDlg.CurrentDescription", "Description", desc) + "\n\n";
		descTxt.text += "<color=#78DF5A>" +
						Localization.Instance.GetFormatedText("SkillsInfoDlg.NextDescription", "Description", nextDesc) +
						"</color>";

		skillLvlTxt.text = Localization.Instance.GetFormatedText("SkillsInfoDlg.SkillLevel", "Level", skill.level.ToString());

		UpdateSkillXPVis();
		cooldownTxt.text = skill.skillDef.GetCoolDownDesc( (int) hero.level, (int) skill.level );

		// Show assign btn if just learned
		if(newLevel == 1)
		{
			assignBtn.gameObject.SetActive(true);
			assignBtnAnim.SetTrigger("ShowBtn");
		}
	}

	void HideButtons()
	{
		assignBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// The bar adds the fraction Update has not yet applied, e.g. 50 XP plus 0.4 carried at 200 XP
	/// per level gives 50.4 / 200 = 0.252; at max level it is simply full.
	/// </summary>
	void UpdateSkillXPVis()
	{
		skillXPTxt.text = skill.xp + "/" + skill.GetXPForLevel();

		if( skill.IsMaxLevel() )
		{
			skillBarImg.fillAmount = 1f;
		}
		else
		{
			skillBarImg.fillAmount = ((int) skill.xp + xpToAddThisFrame) / skill.GetXPForLevel();
		}

		// In the skill point state the cost label shows the XP still needed, the most one click
		// can spend.
		if( skillTrainBtn.GetState() == SkillTrainState.UseSP )
		{
			skillTrainBtn.costTxt.text = skill.GetXPRemainingToLevel().ToString();
		}
	}


	public override void BackClicked()
	{
		Close();
	}

	public void ViewAllClicked()
	{
		Close();

		// this is for the close overlay. If we come from the pick skill dialog we don't want to show the skill info dialog
		if(!Menus.Instance.IsMenuOnTop("SkillPickDialog"))
		{
			Menus.Instance.skillPickDialog.Open(hero, skillType, skillSlot);
		}
	}

	/// <summary>
	/// With a slot, assigns the skill to it, saves and closes both dialogs; without one, closes
	/// this dialog and puts the pick dialog into swap mode for this skill.
	/// </summary>
	public void AssignClicked()
	{
		if(skillSlot != AssignedSlot.nullSlot)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_ASSIGN1);
			this.hero.AssignSkill(skillSlot, skill.skillCode);

			PlayerProfile.Instance.Save();

			Menus.Instance.skillPickDialog.Close();
			Close();
		}
		else
		{
			Close();
			Menus.Instance.skillPickDialog.SkillPickPaneSwapMode(skill, hero, skillType);
		}
	}

	/// <summary>
	/// Flushes queued XP before unsubscribing and hiding, then refreshes the pick dialog's panes so
	/// they reflect any training or assignment made here.
	/// </summary>
	public void Close()
	{
		AddRemainingXPInstantly();
		Release();
    	Hide();
		Menus.Instance.skillPickDialog.UpdateSkillPickPanes(hero, skillType);
    }

	/// <summary>
	/// Flushes XP onto the current skill, then steps back with wraparound: from index 0 it moves to
	/// the last skill.
	/// </summary>
	void LeftClicked()
	{
		AddRemainingXPInstantly();

		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);

		index--;

		if(index < 0)
		{
			index = orderList.Count-1;
		}

		SetHeroSkill(hero, orderList[index], skillType, skillSlot);
	}

	/// <summary>
	/// Same as LeftClicked but forward; past the last skill it returns to index 0.
	/// </summary>
	void RightClicked()
	{
		AddRemainingXPInstantly();

		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);

		index++;

		if(index >= orderList.Count)
		{
			index = 0;
		}

		SetHeroSkill(hero, orderList[index], skillType, skillSlot);
	}

	/// <summary>
	/// Applies all queued XP at once; addingXP stays set, so the next Update resets the carry and
	/// re-enables the train button.
	/// </summary>
	void AddRemainingXPInstantly()
	{
		if( (int) skill.pendingXP > 0 )
		{
			skill.AddXP( (int)skill.pendingXP );
			skill.pendingXP = 0;
			UpdateSkillXPVis();
		}
	}

	/// <summary>
	/// Tapping the panel during training finishes the fill immediately.
	/// </summary>
	void WholePanelClicked()
	{
		if( (int) skill.pendingXP > 0 )
		{
			AddRemainingXPInstantly();
		}
	}

	/// <summary>
	/// Dispatches on the train button's state; the branches that queue or grant XP disable the
	/// button until Update has drained pendingXP.
	/// </summary>
	void SkillTrainClicked()
	{
		switch(skillTrainBtn.GetState())
		{
			case SkillTrainState.MaxLevel:
				ConvertSkillScrollsToSkillPoints();
				skillTrainBtn.UpdateState();
				break;
			// Learning a scroll costs gold; with too little gold the player is sent to the shop
			// and nothing is spent.
			case SkillTrainState.HasAncient:
				
				// check gold is enough
				SkillScroll skillScroll = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Ancient );
				int cost = PlayerProfile.Instance.GetCostToLearnScroll();

				if( cost > PlayerProfile.Instance.gold)
				{
					GameController.RedirectToShop(CurrencyType.Gold);
					break;
				}

				SoundManager.PlaySFX(AudioEffectType.UI_LEARNSCROLL);

				PlayerProfile.Instance.SubtractGold(cost);

				// After teaching the scroll the button is disabled and addingXP set, leaving
				// Update to re-enable it when pendingXP is empty.
				PlayerProfile.Instance.TeachSkillScrollToHero( skillScroll, false, false );

				addingXP = true;
				skillTrainBtn.DisableBtn();
				break;
			// Same flow as the ancient branch, using a standard scroll.
			case SkillTrainState.HasNormal:

				// check gold is enough
				skillScroll = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Standard );
				cost = PlayerProfile.Instance.GetCostToLearnScroll();

				if( cost > PlayerProfile.Instance.gold)
				{
					GameController.RedirectToShop(CurrencyType.Gold);
					break;
				}

				SoundManager.PlaySFX(AudioEffectType.UI_LEARNSCROLL);

				PlayerProfile.Instance.SubtractGold(cost);

				PlayerProfile.Instance.TeachSkillScrollToHero( skillScroll, false, false );

				addingXP = true;
				skillTrainBtn.DisableBtn();
				break;
			case SkillTrainState.NotLearnt:
				break;
			// The first use only explains skill points: the flag is set and saved, the message
			// shown, and the click spends nothing; later clicks spend points.
			case SkillTrainState.UseSP:
                if(!PlayerProfile.Instance.UsedSkillPointsFirstTime())
                {
                    //Mark that we have shown the user about the Skill Point usage
                    PlayerProfile.Instance.SetSkillPointsUsedFirstTime();

                    //Display a message telling the user about the occurence and then save for sanity
                    string tutorialText = Localization.Instance.GetText("SkillsInfoDlg.ConfirmUseSkillPoints");
                    Menus.Instance.confirmImageDialog.ShowOk(tutorialText, DataAsset.Instance.def.globalAssets.lootRewardTheme.skillPointsSprite);
                    PlayerProfile.Instance.Save();

                    return;
                }

				SoundManager.PlaySFX(AudioEffectType.UI_LEARNSCROLL);

				// do we have enough skill points to add the amount required to level up?
				int pendingXp = Mathf.Min( skill.GetXPRemainingToLevel(), (int) PlayerProfile.Instance.skillPoints);

				// Spends only what is needed or available, e.g. 120 XP to go with 80 points spends
				// 80 and queues 80 XP, leaving 40 for another click.
				PlayerProfile.Instance.SubtractSkillPoints( pendingXp );

				skill.AddPendingXP( pendingXp );

				addingXP = true;
				skillTrainBtn.DisableBtn();

				break;
			// Without points the level can be bought outright; the price comes from the XP still
			// needed, and BuyLevelPurchaseSuccess runs if the purchase succeeds.
			case SkillTrainState.UseGems:

				SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

				Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent( BuyLevelPurchaseSuccess );
				Menus.Instance.buyConfirmDialog.ShowPurchase(
					Localization.Instance.GetText("SkillsInfoDlg.NoSkillPointsGemPurchase"),
					DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpSkill( skill.GetXPRemainingToLevel() ), CurrencyType.Metal);

				break;
		}
	}

	/// <summary>
	/// Queues the whole remaining XP for the level, starts the fill animation, reports the purchase
	/// to analytics with its price and the skill's level, and saves.
	/// </summary>
	void BuyLevelPurchaseSuccess()
	{
		int xpRemainingToLevel = skill.GetXPRemainingToLevel();
		skill.AddPendingXP( xpRemainingToLevel );

		addingXP = true;
		skillTrainBtn.DisableBtn();

        Singleton<AnalyticsManager>.singleton.InstaLevelSkill(
		    DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpSkill( xpRemainingToLevel ), 
            hero.unitAsset.unitCode.ToString(), 
            skill.skillDef.skillCode.ToString(), 
            (int)skill.level);
        
        PlayerProfile.Instance.Save();
    }
    
    /// <summary>
    /// Picks the basic scroll pack below lord level 15 and the advanced one otherwise, sets this
    /// hero's unit code on its loot set and metadata, and opens the purchase dialog for it.
    /// </summary>
    void BuySkillScrollPackClicked()
	{
        LootSet lootSet = new LootSet(false, AnalyticsManager.LootSources.Shop);

        if(PlayerProfile.Instance.lordLevel < 15)
        {
            shopitemDef = DataAsset.Instance.def.GetShopItem(ShopItemType.SkillScrollPackOneBasic); 
        }
        else
        {
            shopitemDef = DataAsset.Instance.def.GetShopItem(ShopItemType.SkillScrollPackTwoAdvanced); 
        }

        TheHonestMerchant.ApplyUnitCode(shopitemDef.lootSet, this.hero.unitCode);
        TheHonestMerchant.SetMetaData(shopitemDef, this.hero.unitCode);

        Menus.Instance.buyConfirmIAPDialog.ShowPurchase(shopitemDef, null, null, 1f, this.hero.unitCode);
	}

	/// <summary>
	/// Only at max level: every standard and ancient scroll for this skill is used up and credited
	/// as skill points at the per-scroll rates from the formulas.
	/// </summary>
	void ConvertSkillScrollsToSkillPoints()
	{
		// just in case
		if(!skill.IsMaxLevel())
			return;

		SkillScroll ancient = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Ancient );
		SkillScroll standard = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Standard );

		// Totalled before the loops, since the loops bring both quantities down to zero; e.g. 3
		// standard and 1 ancient give 3 × standard rate + 1 × ancient rate.
		int skillPointsToAdd = standard.quantity * DataAsset.Instance.def.formulas.standardScrollPoints + ancient.quantity * DataAsset.Instance.def.formulas.ancientScrollPoints;

		// Repeats until the quantity is zero, relying on each teach call to consume one scroll.
		while(standard.quantity > 0)
		{
			PlayerProfile.Instance.TeachSkillScrollToHero( standard, false, true );
		}

		while(ancient.quantity > 0)
		{
			PlayerProfile.Instance.TeachSkillScrollToHero( ancient, false, true );
		}

		PlayerProfile.Instance.AddSkillPoints( skillPointsToAdd );
	}

    /// <summary>
    /// Coming back from another menu, such as a purchase dialog, rebinds the current skill so the
    /// labels and buttons show its latest state.
    /// </summary>
    public override void ReturnShow(Menu menuReturnedFrom)
    {
    	SetHeroSkill(hero, orderList[index], skillType, skillSlot);
    }


	/// <summary>
	/// Drains pendingXP at percToTrainPerSecond levels' worth per second, carrying the fraction
	/// between frames: at 200 XP per level and 60 fps about 3.33 accrues per frame, 3 is applied
	/// and 0.33 kept. The amount is capped at what is pending, so it never overshoots.
	/// </summary>
	protected override void Update()
	{
		// If we are addind xp
		if((int) skill.pendingXP > 0)
		{
			// We make this so the bar fills slowly
			xpToAddThisFrame += Time.deltaTime * percToTrainPerSecond * skill.GetXPForLevel();

			// If we get over the cap for the remaining XP
			if(xpToAddThisFrame >= (int) skill.pendingXP)
			{
				xpToAddThisFrame = (int) skill.pendingXP;
			}

			// We convert to int here so the information shows how we want
			int xpToAdd = (int) xpToAddThisFrame;
		   
			if(xpToAdd >= 1)
			{
				// Keep only the fraction, so partial XP from short frames adds up instead of being
				// lost.
				xpToAddThisFrame -= xpToAdd;
				skill.pendingXP = (int) skill.pendingXP - xpToAdd;
				skill.AddXP(xpToAdd);

				UpdateSkillXPVis();
			}
		}
		else if(addingXP)
		{
			// Draining has finished: clear the carry and let the player train again.
			addingXP = false;
			xpToAddThisFrame = 0;
			skillTrainBtn.EnableBtn();
		}
	}
}
