/*
 * Runs a hero's soul-level panel: it moves soul stones into soul experience, shows progress and
 * stars, and lets the player buy the next soul level with gold. SetHero subscribes to the hero's
 * SoulLevelChangedEvent; when that fires, the panel plays the promotion effects and refreshes. The
 * promotion animation locks the character menu and the top bar. Animator callbacks later play
 * particles, refresh the soul skill, unlock skill slots at soul levels 2 and 4, and finally
 * restore interaction.
 */
using Renromex.Adonis;
using Secure;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SoulTrainingPanel : MonoBehaviour
{
	public StarDisplay starDisplay;
	public Image xpBar;
	public TextMeshProUGUI experienceTxt;
	public Button levelBtn;
	public GameObject promoteBtn;
	public MessagePopupDisplayer msgPopup;
	public TextMeshProUGUI promoteBtnCostTxt;
	public Animator promotionAnimator;
	public TextMeshProUGUI floatingTxt1;
	public TextMeshProUGUI floatingTxt2;
	public TextMeshProUGUI floatingTxt3;
	public Animator activeTxtAnimator;
	public Animator passiveTxtAnimator;
	
	private Hero hero;

	private void Awake()
	{
		levelBtn.onClick.AddListener(LevelBtnClicked);
		// Replaces any inspector-assigned msgPopup with the component on this object.
		msgPopup = GetComponent<MessagePopupDisplayer>();
	}
	
	public void SetHero(Hero hero)
	{
		// Unsubscribes from the previous hero first, so its level changes no longer drive this
		// panel.
		Release();
		
		this.hero = hero;
		
		hero.SoulLevelChangedEvent += HeroSoulLevelChanged;
		
		ClearAnimations();
		
		UpdateVis();
	}
	
	private void OnDestroy()
	{
		// Drops the subscription so the hero keeps no delegate to a destroyed panel.
		Release();
	}

	private void ClearAnimations()
	{
		activeTxtAnimator.SetTrigger("TextClear");
		passiveTxtAnimator.SetTrigger("TextClear");
	}
	
	public void Release()
	{
		if (hero != null)
		{
			hero.SoulLevelChangedEvent -= HeroSoulLevelChanged;
			hero = null;
		}
	}

	private void LevelBtnClicked()
	{
		if (hero == null || hero.isOwned == false)
		{
			return;
		}
		
		Menus.Instance.messagePopup.HideMessage();
		
		// UpdateVis makes the button interactable only once experience fills the bar. The hero is
		// still checked again here, and without enough gold the player is sent to the gold shop
		// instead.
		int cost = hero.GetCostForNextSoulLevel();
		
		if (PlayerProfile.Instance.gold >= cost)
		{
			PlayerProfile.Instance.SubtractGold(cost);

			hero.SoulLevelUp();
			
			// Gold is deducted and the level raised before saving, and the analytics call reads
			// soulLevel after the level-up.
			PlayerProfile.Instance.Save();

			Singleton<AnalyticsManager>.singleton.PromoteHero(hero.unitAsset.unitCode.ToString(), (int) hero.soulLevel, cost );
		}
		else
		{
			GameController.RedirectToShop(CurrencyType.Gold);
		}
	}

	private void HeroSoulLevelChanged(int soulLevel)
	{
		DisplaySoulSkillLevelUp();
		UpdateVis();
	}

	private void DisplaySoulSkillLevelUp()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP ,0.5f);
		SoundManager.PlaySFX(AudioEffectType.UI_PROMOTE);
		PlayPromoteAnimation();
	}

	private void PlayPromoteAnimation()
	{
		// Interaction stays off until OnPromoteAnimationFinish turns it back on.
		Menus.Instance.characterMenu.SetInteractable(false);
		Menus.Instance.topBar.SetInteractable(false);
		
		float attackBonus = DataAsset.Instance.def.formulas.soulStone.GetSoulBonusAttack(hero.soulLevel);
		float defenceBonus = DataAsset.Instance.def.formulas.soulStone.GetSoulBonusDefence(hero.soulLevel);
		float hpBonus = DataAsset.Instance.def.formulas.soulStone.GetSoulBonusHP(hero.soulLevel);
		
		floatingTxt1.text = Localization.Instance.GetFormatedText("SoulTrainingDlg.IncreaseAttackPopup", "Value", attackBonus.ToString());
		floatingTxt2.text = Localization.Instance.GetFormatedText("SoulTrainingDlg.IncreaseDefensePopup", "Value", defenceBonus.ToString());
		floatingTxt3.text = Localization.Instance.GetFormatedText("SoulTrainingDlg.IncreaseHealthPopup", "Value", hpBonus.ToString());
		
		promotionAnimator.SetTrigger("Promote");
		
		ParticlePlayer pp = GetComponent<ParticlePlayer>(); 
		// Particle systems 0 and 1 play at the start; 2 plays in OnSoulSkillPromoted, and 3 or 4
		// in OnRemoveLocks.
		pp.ParticleSystemPlay(0);
		pp.ParticleSystemPlay(1);

		Menus.Instance.characterMenu.FloatText();
		Menus.Instance.characterMenu.ShowVictoryPose();
	}

	//Animator Calls this.
	public void OnSoulSkillPromoted()
	{
		ParticlePlayer pp = GetComponent<ParticlePlayer>(); 
		pp.ParticleSystemPlay(2);
		Menus.Instance.characterMenu.skillSlotManager.UpdateSoulSkillVis(hero);
	}

	//Animator Calls this.
	public void OnRemoveLocks()
	{
		ParticlePlayer pp = GetComponent<ParticlePlayer>();
		// Soul level 2 unlocks the third active skill slot and soul level 4 the second passive
		// slot; other levels do nothing here.
		if ((int) hero.soulLevel == 2)
		{	
			SoundManager.PlaySFX(AudioEffectType.UI_ASSIGN1 ,1f);
			pp.ParticleSystemPlay(3);
			Menus.Instance.characterMenu.skillSlotManager.UnlockActiveSkillSlot3();
			activeTxtAnimator.SetTrigger("TextUp");
		}
		if ((int) hero.soulLevel == 4)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_ASSIGN1 ,1f);
			pp.ParticleSystemPlay(4);
			Menus.Instance.characterMenu.skillSlotManager.UnlockPassiveSkillSlot2();
			passiveTxtAnimator.SetTrigger("TextUp");
		}
	}

	//Animator calls this when promote animation is finished.
	public void OnPromoteAnimationFinish()
	{
		Menus.Instance.characterMenu.SetInteractable(true);
		Menus.Instance.topBar.SetInteractable(true);

		Menus.Instance.characterMenu.skillSlotManager.SortNewBannerNotifications();
	}
	
	public void UpdateVis()
	{
		if (hero == null || hero.isOwned == false)
		{
			return;
		}

		// At max soul level no stones are consumed, and the bar is drawn full.
		if (hero.IsMaxSoulLevel() == true)
		{
			experienceTxt.text = Localization.Instance.GetText("SoulTrainingDlg.MaxExperience");
			xpBar.fillAmount = 1.0f;
			levelBtn.interactable = false;
			promoteBtn.SetActive(false);
			starDisplay.SetStars((int)hero.soulLevel);
			msgPopup.messageStr = Localization.Instance.GetFormatedText("SoulTrainingDlg.MaxStarLevelPopup", "HeroName", hero.Name); 
			return;
		}
		
		// UpdateVis changes hero state as well as the display: stones move into experience, capped
		// at what the next level still needs. With 30 needed and 50 stones, 30 move and 20 remain;
		// with 10 stones, all 10 move.
		int soulEXPNeeded = hero.GetSoulExperienceRemainingToLevel();
		int soulExpToAddToHero = Mathf.Min(soulEXPNeeded, hero.soulStones);
		hero.soulStones -= soulExpToAddToHero;
		hero.AddSoulExperience(soulExpToAddToHero);
		
		starDisplay.SetStars((int)hero.soulLevel);
		int soulExpForNextLevel = hero.GetSoulExperienceForNextLevel();
		experienceTxt.text = hero.soulExperience.ToString() + "/" + soulExpForNextLevel.ToString();
		// Integer experience divided by a float requirement gives a fraction, so 40 of 100 fills
		// 0.4 of the bar.
		xpBar.fillAmount = (int)hero.soulExperience / (float)soulExpForNextLevel;

		// Promotion is offered only once experience reaches the requirement, and the cost text
		// shows the gold LevelBtnClicked will charge.
		if ((int)hero.soulExperience >= soulExpForNextLevel)
		{
			levelBtn.interactable = true;
			promoteBtn.SetActive(true);
			promoteBtnCostTxt.text = hero.GetCostForNextSoulLevel().ToString();
			msgPopup.messageStr = Localization.Instance.GetFormatedText("SoulTrainingDlg.ReadyForPromotion", "HeroName", hero.Name);
		}
		else
		{
			levelBtn.interactable = false;
			promoteBtn.SetActive(false);
			msgPopup.messageStr = Localization.Instance.GetText("SoulTrainingDlg.CollectSoulStones");
		}

		Menus.Instance.characterMenu.statsDisplayPanel.UpdateHeroStats(hero);
	}
}
