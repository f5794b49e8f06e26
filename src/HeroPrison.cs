using UnityEngine;

public class HeroPrison : MonoBehaviour {
	public Sprite normalPortalStoneSpr;
	public Sprite goldPortalStoneSpr;
	public UnityEngine.UI.Image		portalStoneImg;
	public TMPro.TextMeshProUGUI			labelTxt;
	public UnityEngine.UI.Image	rarityGemImg;
	public TMPro.TextMeshProUGUI		rarityTxt;
	public TMPro.TextMeshProUGUI		flavourTxt;
	public TMPro.TextMeshProUGUI		roleTxt;
	public TMPro.TextMeshProUGUI		descTxt;
	public GameObject	heroImg;
	public GameObject	soulStoneObj;
	public UnityEngine.UI.Image		soulBarFill;
	public TMPro.TextMeshProUGUI		soulTxt;

	private Animator	animator; 

	public Animator goldGotAnimator;
	
	private HeroPortal heroPortal;
	private bool isSoulStone;

	private float barTweenDelta = 0.5f;

	void Awake () {
		animator = GetComponent<Animator>();
	}

	public void Open() {
		HideGoldGotTxt();
		if(isSoulStone) {
			animator.SetTrigger("Open");
			SoundManager.PlaySFX(AudioEffectType.COMBAT_GENERICCAST1, 1f);
		} else {
			animator.SetTrigger("OpenNewHero");
		}
	}

	// HERO PRISON INIT
	public void Init(HeroPortal heroPortal) {

		//hide the soulstone object until the portal is opened
		soulStoneObj.SetActive(false);
		//transfer the hero portal to the hero portal that was selected from the hero portal dialog
		this.heroPortal = heroPortal;
		//set the label text
		labelTxt.text = Localization.Instance.GetText( "PortalDlg.ThrowStone");

		//determine if the player already owns the hero
		Hero hero = Secure.PlayerProfile.Instance.GetHero (heroPortal.heroCode);
		if (hero == null) {
			//hero is not owned yet, so a default preview with the normal skin is displayed
			GameController.Instance.uiUnitPreview.Init (heroPortal.heroCode);

		} else {
			//the hero is owned, show it with its equipped weapon and skin
			WeaponCode weaponCode = (hero.equipedWeapon != null) ? hero.equipedWeapon.weaponCode : WeaponCode.None;
			GameController.Instance.uiUnitPreview.Init (heroPortal.heroCode, weaponCode, hero.equippedSkin);
		}
		//if has hero
		isSoulStone = Secure.PlayerProfile.Instance.HasHero( heroPortal.heroCode );

		//reset animation state
		animator.SetTrigger("Reset");

		//set the fill value to be set
		SetInitFillValue();

		//set sprite on image
		switch(heroPortal.portalType) {
			case HeroRewardType.HeroPrison:
				portalStoneImg.sprite = normalPortalStoneSpr;
				break;
			case HeroRewardType.GoldHeroPrison:
				portalStoneImg.sprite = goldPortalStoneSpr;
				break;
		}
	}

	// GET HERO PORTAL
	public HeroPortal GetHeroPortal() {
		return heroPortal;
	}

	// ON OPEN ANIMATION BEGINS
	public void OnOpenAnimBegin() {
		//deactivate the soulstone 
		soulStoneObj.SetActive(false);

		//the unit asset from the hero portal unit code
		UnitAsset unitAsset = DataAsset.Instance.def.GetUnit (heroPortal.heroCode);
		
		//set sprite and text for rarity of the unit
		rarityGemImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unitAsset.rarity];

		rarityTxt.text = RarityParser.ToString (unitAsset.rarity);
		rarityTxt.color = DataAsset.Instance.def.globalAssets.rarityColors [(int)unitAsset.rarity];

		//activate hero image sprite
		heroImg.SetActive(true);

		//determine if hero has a soul in their possesion or not
		if(isSoulStone) {
			//hero is already possessed, show a soulstone
			soulStoneObj.SetActive(true);
			labelTxt.text = Localization.Instance.GetFormatedText("PortalDlg.UnitSoulStone", "UnitName", unitAsset.UnitName );

			UpdateSoulText();
			
		} else {
			//hero has not been possessed yet, show the hero and descriptions

			//the hero's name as label text
			labelTxt.text = unitAsset.UnitName;
			//hero role type 
			roleTxt.text = UnitRoleTypeParser.ToString(unitAsset.roleType) ;
			//hero description 
			descTxt.text = unitAsset.Description;
			//hero's flavour text 
			flavourTxt.text = unitAsset.FlavorText;
			
		}
	}

	//the event handler
	public delegate void OnAnimStateExitEventHandler();
	//the event
	public event OnAnimStateExitEventHandler OnOpenAnimFinishedEvent;

	// ON OPEN ANIMATION FINISHED
	public void OnOpenAnimFinished() {
		if(OnOpenAnimFinishedEvent != null) OnOpenAnimFinishedEvent();
	}

	//set the starting value of the tween for the soulstone fill bar
	private void SetInitFillValue () {
		//unit is already possessed in save data
		if (isSoulStone) {
			//the unit that is already possessed by the player
			Hero hero = Secure.PlayerProfile.Instance.GetHero( heroPortal.heroCode );
			//if the hero is max level don't update and leave it as full bar
			if (!hero.IsMaxSoulLevel()) {
				//get the level the hero is up to
				int soulLvl = hero.GetSoulExperienceForNextLevel();
				//set the fill amount of the soulstone bar to be the amount of points the player has in relation to the total amount needed
				soulTxt.text = (hero.soulExperience+hero.soulStones+1).ToString()+"/"+soulLvl;
				float soulStoneMod = (float)(hero.soulExperience+hero.soulStones+1)/(float)soulLvl;
				
				soulBarFill.fillAmount = soulStoneMod;
			}
		}
	}

	//if update is called
	void Update () {
		//if needs update
		if(NeedsUpdate()) {
			//if the fill amount of the bar is less than full
			if(soulBarFill.fillAmount < 1f) {
				//get the number of levels until max
				Hero hero = Secure.PlayerProfile.Instance.GetHero( heroPortal.heroCode );
				int soulLvl = hero.GetSoulExperienceForNextLevel();

				//set the needed bar fill for tweening
				float newTargetFillVal = (float)(hero.soulExperience+hero.soulStones+1)/(float)soulLvl;
				//move the fill amount to full smoothly
				soulBarFill.fillAmount = Mathf.MoveTowards(soulBarFill.fillAmount, newTargetFillVal, barTweenDelta * Time.deltaTime);
			}
		}
	}

	//check if update is needed
	private bool NeedsUpdate() {
		//hero in save data
		Hero hero = Secure.PlayerProfile.Instance.GetHero( heroPortal.heroCode );
		if( !isSoulStone || hero == null || hero.soulStones == 0 || hero.IsMaxSoulLevel() || !soulStoneObj.activeInHierarchy ) {
			return false;
		}
		return true;
	}
	
	private void UpdateSoulText () {
		//get the current hero object and their soul state to be displayed
		Hero hero = Secure.PlayerProfile.Instance.GetHero( heroPortal.heroCode );
		int totalSoulStones = hero.soulExperience + hero.soulStones;
		//if the hero is not at full soul level yet
		if(!hero.IsMaxSoulLevel()) {
			//get the amount of soulstones needed for the next level
			int newSoulLvl = hero.GetSoulExperienceForNextLevel();
			
			//update the textview with the hero's soul level
			soulTxt.text = (totalSoulStones+1).ToString()+"/"+newSoulLvl;

			//tell the player they will get gold if this last stone makes them reach max soul level
			if(totalSoulStones >= DataAsset.Instance.def.formulas.soulStone.GetSoulStonesForSoulLevel(7)) {
				goldGotAnimator.SetTrigger("FadeText");
				int goldVal=SoulStoneDef.GetSoulStoneSellValue( hero.Rarity );
				goldGotAnimator.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Localization.Instance.GetFormatedText("PortalDlg.MaxSoulStonesToGold", "Gold", goldVal.ToString());
			}
			
			//if the hero was at max soul level when this soul event ocurred
		} else if(hero.IsMaxSoulLevel()) {
			//Text at max soul level
			soulTxt.text = Localization.Instance.GetText("PortalDlg.MaxStarLevel");
			soulBarFill.fillAmount = 1f;

			//tell the player they got gold
			goldGotAnimator.SetTrigger("FadeText");
			int goldVal = SoulStoneDef.GetSoulStoneSellValue( hero.Rarity );
			goldGotAnimator.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Localization.Instance.GetFormatedText("PortalDlg.MaxStarLevelToGold", "Gold", goldVal.ToString());
		}
	}

	//this method is called from the animator
	public void PlayAudio(AudioEffectType track)	{ SoundManager.PlaySFX (track, 1f); }

	public void HideGoldGotTxt () {
		goldGotAnimator.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color(1, 1, 1, 0);
	}
}
