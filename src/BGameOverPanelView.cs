/*
 * Runs the defeat screen. Awake caches the game controller and localizes the button labels. Show
 * displays the combat loot, sets the heading for a time-up loss, and chooses which actions and tip
 * to offer. In Adventure mode it suggests leveling heroes first, then skills, otherwise it shows a
 * default tip. QuitToLevelUpScreen saves the profile, ends combat as a loss or replay, saves the
 * replay and loads the menus scene, recording where it came from.
 */
using Secure;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BGameOverPanelView : MonoBehaviour
{
	public TextMeshProUGUI lblHeading;
	public Button btnRetry;
	public Button btnLevelUpSkills;
	public GameObject btnLevelUpSkillsGlow;
	public Button btnLevelUpHeroes;
	public GameObject btnLevelUpHeroesGlow;
	public TextMeshProUGUI lblRetryFoodCost;
	public TextMeshProUGUI lblSubHeading;
	
	private BGameControllerView gameControllerView;
	public BRewardItemsPanel rewardsPanel;

	public TextMeshProUGUI lblStats;
	public TextMeshProUGUI lblRetry;
	public TextMeshProUGUI lblLevelUpHeroes;
	public TextMeshProUGUI lblLevelUpSkills;
	public TextMeshProUGUI lblOk;

	public void Awake()
	{
		gameControllerView = FindObjectOfType<BGameControllerView>();

		lblStats.text = Localization.Instance.GetText("Combat.DefeatDlg.StatsBtn");
		lblRetry.text = Localization.Instance.GetText("Combat.DefeatDlg.RetryBtn");
		lblLevelUpHeroes.text = Localization.Instance.GetText("Combat.DefeatDlg.LevelUpHeroesBtn");
		lblLevelUpSkills.text = Localization.Instance.GetText("Combat.DefeatDlg.LevelUpSkillsBtn");
		lblOk.text = Localization.Instance.GetText("Combat.DefeatDlg.OkBtn");
	}
	
	
	/// <summary>
	/// Returns true as soon as any team unit maps to an owned hero with skill scrolls. Units with
	/// no profile hero are skipped, and an empty team returns false.
	/// </summary>
	private bool CanLevelUpSkill( BGameControllerView gc )
	{
		foreach (var playerTeamUnit in gc.playerTeam.units)
		{
			Hero hero = PlayerProfile.Instance.GetHero(playerTeamUnit.unitAsset.unitCode);
			if (hero == null)
			{
				continue;
			}
			
			if (hero.HasSkillScrolls())
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Returns true if any owned hero on the team is below the maximum lord level from the
	/// formulas.
	/// </summary>
	private bool CanLevelUpHero( BGameControllerView gc )
	{
		foreach (var playerTeamUnit in gc.playerTeam.units)
		{
			Hero hero = PlayerProfile.Instance.GetHero(playerTeamUnit.unitAsset.unitCode);
			if (hero == null)
			{
				continue;
			}

			if (hero.level < DataAsset.Instance.def.formulas.MaxLordLevel())
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void Show( bool timeUp )
	{
		BGameControllerView gc = FindObjectOfType<BGameControllerView>();
		rewardsPanel.DisplayRewards(gc.combatLoot.combatLS);
		// Every branch below overwrites this text.
		lblSubHeading.text = "Should always be overriden";
		btnLevelUpHeroesGlow.SetActive( false );
		btnLevelUpSkillsGlow.SetActive( false );

		SoundManager.PlayMusic(AudioEffectType.BGM_DEFEAT, 1.0f);
		
		// Retry is offered only in single-player Adventure mode while no replay is being recorded.
		btnRetry.gameObject.SetActive(SessionData.Instance.gameMode == GameMode.Adventure && !gc.isMultiplayer && !gc.battleModel.replay.recording);
		btnLevelUpSkills.gameObject.SetActive(false);
		btnLevelUpHeroes.gameObject.SetActive(false);
		
		if (SessionData.Instance.gameMode == GameMode.Adventure)
		{
			// Hero leveling takes precedence over skills, so at most one level-up button and glow
			// is shown.
			if( CanLevelUpHero( gc ) )
			{
				btnLevelUpHeroes.gameObject.SetActive(true);
				btnLevelUpHeroesGlow.SetActive( true );
				lblSubHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.LevelUpHeroesTip");
			}
			else if( CanLevelUpSkill( gc ) )
			{
				btnLevelUpSkills.gameObject.SetActive(true);
				btnLevelUpSkillsGlow.SetActive( true );
				lblSubHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.LevelUpSkillsTip");
			}
			else
			{
				lblSubHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.DefaultTip");
			}
		}
		else if (SessionData.Instance.gameMode == GameMode.WizardsTower)
		{
			lblSubHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.WizardsTowerTip");
		}
		else
		{
			lblSubHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.DefaultTip");
		}

		if (timeUp)
		{
			lblHeading.text = Localization.Instance.GetText("Combat.DefeatDlg.OutOfTime");
		}
		else
		{
			lblHeading.text = string.Empty;
		}

		lblRetryFoodCost.text = SessionData.Instance.foodUsed.ToString();
		// Retry is clickable only when kitchen food covers the food used. For example, 5 food with
		// 6 used leaves it disabled.
		btnRetry.interactable = PlayerProfile.Instance.kitchen.food >= SessionData.Instance.foodUsed;

		gameObject.SetActive(true);
	}
	
	public void QuitToLevelUpScreen()
	{
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK2, 1);
		// The profile is saved before combat ends and the scene changes.
		PlayerProfile.Instance.Save(false);
		if (gameControllerView.IsReplay())
		{
			SessionData.Instance.EndCombat(AnalyticsManager.CombatStatus.Replay);
		}
		else
		{
			SessionData.Instance.EndCombat(AnalyticsManager.CombatStatus.Loss);
		}

		var gc = FindObjectOfType<BGameControllerView>();
		gc.SaveReplay();
		
		// sceneCameFrom is set before LoadScene so the menus scene can read it.
		SessionData.Instance.sceneCameFrom = SceneID.BattleGameOverLevelUpScene;
		gc.LoadScene("MenusScene");
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
