using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Secure;

/// <summary>
/// The main menu under every screen. It shows the town (heroes, artisans, quests, feast hall,
/// heroic missions, guilds, options and the battle button) or, after the battle button, the
/// battle modes (campaign, tower, pvp, catacombs, wizards tower, boss portal); showingTown says
/// which. Each button opens its screen through Menus. A button whose feature is still locked
/// tells how to unlock it instead. Menus calls ReturnShow when the last screen closes, and
/// BackClicked for the back key while the battle modes show.
/// </summary>
public class MainMenuMob : MonoBehaviour
{
	public GameObject townPanel;
	public GameObject battlePanel;

	// town
	public MainMenuBtnMob heroesBtn;
	public MainMenuBtnMob battleBtn;
	public MainMenuBtnMob artisansBtn;
	public MainMenuBtnMob questsBtn;
	public MainMenuBtnMob feastHallBtn;
	public MainMenuBtnMob heroicMissionsBtn;
	public MainMenuBtnMob guildsBtn;
	public Button optionsBtn;

	// battle modes
	public MainMenuBtnMob campaignBtn;
	public MainMenuBtnMob towerBtn;
	public MainMenuBtnMob pvpBtn;
	public MainMenuBtnMob catacombsBtn;
	public MainMenuBtnMob wizardTowerBtn;
	public MainMenuBtnMob bossPortalBtn;
	public Button battleBackBtn;

	[HideInInspector]
	public bool showingTown = true;

	void Awake()
	{
		heroesBtn.btn.onClick.AddListener(HeroesClicked);
		battleBtn.btn.onClick.AddListener(BattleClicked);
		artisansBtn.btn.onClick.AddListener(ArtisansClicked);
		questsBtn.btn.onClick.AddListener(QuestsClicked);
		feastHallBtn.btn.onClick.AddListener(FeastHallClicked);
		heroicMissionsBtn.btn.onClick.AddListener(HeroicMissionsClicked);
		guildsBtn.btn.onClick.AddListener(GuildsClicked);
		optionsBtn.onClick.AddListener(OptionsClicked);

		campaignBtn.btn.onClick.AddListener(CampaignClicked);
		towerBtn.btn.onClick.AddListener(TowerClicked);
		pvpBtn.btn.onClick.AddListener(PvpClicked);
		catacombsBtn.btn.onClick.AddListener(CatacombsClicked);
		wizardTowerBtn.btn.onClick.AddListener(WizardTowerClicked);
		bossPortalBtn.btn.onClick.AddListener(BossPortalClicked);
		battleBackBtn.onClick.AddListener(BackClicked);
	}

	public void Open()
	{
		showingTown = true;
		ShowPanel();
		if (!BNewTutorialManager.Instance.OnStartup())
		{
			BNewTutorialManager.Instance.EnterMainMenu();
		}
	}

	public void ReturnShow()
	{
		ShowPanel();
		BNewTutorialManager.Instance.EnterMainMenu();
	}

	public void BackClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		showingTown = true;
		ShowPanel();
	}

	public List<MainMenuBtnMob> GetMainMenuBtns()
	{
		return new List<MainMenuBtnMob>(GetComponentsInChildren<MainMenuBtnMob>(true));
	}

	void ShowPanel()
	{
		townPanel.SetActive(showingTown);
		battlePanel.SetActive(!showingTown);
	}

	bool CheckUnlocked(MainMenuBtnMob btn)
	{
		if (btn.featureUnlockType == FeatureUnlockType.None || PlayerProfile.Instance.GetFeatureUnlock(btn.featureUnlockType).unlocked)
		{
			return true;
		}
		Menus.Instance.confirmDialog.ShowOk(PlayerProfile.Instance.GetFeatureUnlockDescription(btn.featureUnlockType));
		return false;
	}

	// town

	void HeroesClicked()
	{
		if (CheckUnlocked(heroesBtn))
			Menus.Instance.barracksMenu.Open();
	}

	void BattleClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		showingTown = false;
		ShowPanel();
	}

	void ArtisansClicked()
	{
		if (CheckUnlocked(artisansBtn))
			Menus.Instance.craftingMenu.Open();
	}

	void QuestsClicked()
	{
		if (CheckUnlocked(questsBtn))
			Menus.Instance.questsMenu.Open();
	}

	void FeastHallClicked()
	{
		if (CheckUnlocked(feastHallBtn))
			Menus.Instance.feastHallMenu.Open();
	}

	void HeroicMissionsClicked()
	{
		if (CheckUnlocked(heroicMissionsBtn))
			Menus.Instance.heroicMissionsMenu.Open();
	}

	void GuildsClicked()
	{
		if (CheckUnlocked(guildsBtn))
			GuildController.Instance.OpenMenu(GuildOpenForMenu.Guilds);
	}

	void OptionsClicked()
	{
		Menus.Instance.optionsDialog.Open();
	}

	// battle modes

	void CampaignClicked()
	{
		if (CheckUnlocked(campaignBtn))
			OpenCampaignScreen(-1);
	}

	public void OpenCampaignScreen(int campaignID)
	{
		showingTown = false;
		ShowPanel();
		Menus.Instance.campaignMenu.Open(campaignID);
	}

	public void TowerClicked()
	{
		showingTown = false;
		ShowPanel();
		if (CheckUnlocked(towerBtn))
			Menus.Instance.towerMenu.Open();
	}

	public void PvpClicked()
	{
		showingTown = false;
		ShowPanel();
		if (CheckUnlocked(pvpBtn))
			Menus.Instance.pvpMenu.Open();
	}

	public void CatacombsClicked()
	{
		showingTown = false;
		ShowPanel();
		if (CheckUnlocked(catacombsBtn))
			Menus.Instance.catacombsMenu.Open();
	}

	public void WizardTowerClicked()
	{
		showingTown = false;
		ShowPanel();
		if (CheckUnlocked(wizardTowerBtn))
			Menus.Instance.wizardsTowerMenu.Open();
	}

	public void BossPortalClicked()
	{
		showingTown = false;
		ShowPanel();
		if (CheckUnlocked(bossPortalBtn))
			Menus.Instance.bossPortalMenu.Open();
	}
}
