/*
 * Holds the combat UI references, assigned in the inspector, and runs a few flows that use them.
 * The hud property picks the boss HUD for a main boss battle, and otherwise the PvP or
 * single-player HUD by multiplayer mode. InitCombat activates only that HUD and fills the boss
 * intro and defeat images. ShowFinalBattleAnimation plays the generic or boss intro, and
 * BackButtonClicked acts on the back button according to the current game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BUIControllerView : MonoBehaviour 
{
	public Canvas canvas;

	public BHitTextFloatManagerView hitTextFloatManager;
	public BHitTextManagerView soulSkillTextManager;

	public BUIHUD singlePlayerHud;
	public BUIHUD pvpHud;
	public BUIHUD bossHud;

	public BHPBarManagerView hpBarManager;
	public BGameOverPanelView	gameOverPanelView;
	public BCompletePanelView	completePanelView;

	public Button btnDisableInput;

	public BUIDebugPanel debugPanel;

	public BHitTextManagerView playerSkillTextManager;
	public BHitTextManagerView enemySkillTextManager;
	public BHitTextManagerView playerSoulSkillTextManager;
	public BHitTextManagerView enemySoulSkillTextManager;


	public BUIPauseDialog pauseDialog;

	public Transform finalBattleContainer;
	
	public Transform pnlBossBattle;
	public Image pnlBossBattleBossImage;
	public Image pnlBossBattleBossText;
	
	public Transform pnlBossDefeated;
	public Image pnlBossDefeatedImage;
	public Image pnlBossDefeatedText;

	public Transform pnlBattleIntroTxt;

	public BConfirmDialog confirmDialog;

	public BHitTextFloatManagerView hitTextManager
	{
		get
		{
			return hitTextFloatManager;
		}
	}

	/// <summary>
	/// Resolved from the game controller on each access, so gameControllerView must be assigned
	/// before use.
	/// </summary>
	public BUIHUD	hud
	{
		get
		{
			if (gameControllerView.IsMainBossBattle())
			{
				return bossHud;
			}
			else
			{
				return gameControllerView.isMultiplayer ? pvpHud : singlePlayerHud;
			}
		}
	}

	public BSkillStackUI skillStack;
	
	public BPvPDoubleDamageWarningDialog pvpDoubleDamageWarningDialog;
	public BGameControllerView gameControllerView;
	public BDebugUnitStatsGUI	debugUnitStatsGUI;

	public BPVPTextAnimationsUI stageAnimationsUI;

	public BCampaignUnlockedDialog campaignUnlockedDialog;

	public Transform syncingDialog;
	public TMPro.TextMeshProUGUI lblSyncing;
	public BCatacombsDialog catacombsDialog;

	public void HideGameUI()
	{
		var currentHUD = hud;
		// Hides only parts of the HUD and disables the component; the HUD object itself stays
		// active.
		if (currentHUD == null) return;
		currentHUD.sldSoulBar.gameObject.SetActive(false);
		currentHUD.pnlSoulBar.gameObject.SetActive(false);
		currentHUD.pnlSoulSkillButtons.gameObject.SetActive(false);
		currentHUD.pnlMenu.gameObject.SetActive(false);
		currentHUD.pnlDebug.gameObject.SetActive(false);
		if(skillStack != null)
			skillStack.gameObject.SetActive(false);
		currentHUD.enabled = false;
	}

	public void ShowFinalBattleAnimation()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_STINGER1, 1.0f);

		UnitCode bossUnitCode = gameControllerView.combatModel.GetBossUnitCode();
		// Without a boss, the plain final-battle container is shown. With a boss, boss music plays
		// and the boss panel's animator gets PlayStandard when a boss definition exists and
		// PlayBasic when it does not.
		if (bossUnitCode == UnitCode.None)
		{
			finalBattleContainer.gameObject.SetActive(true);
		}
		else
		{
			PlayBossMusic();
			pnlBossBattle.gameObject.SetActive(true);
			CombatBossDef def = DataAsset.Instance.def.globalAssets.combat.GetBossDef(bossUnitCode);
			if (def == null)
			{
				pnlBossBattle.GetComponent<Animator>().SetTrigger("PlayBasic");
			}
			else
			{
				pnlBossBattle.GetComponent<Animator>().SetTrigger("PlayStandard");
			}
		}
	}
	
	private void PlayBossMusic()
	{

		AudioEffectType audEffectType = AudioEffectType.BGM_BOSS1;
		// Campaigns 1 to 5 map to their own boss track, 6 reuses track 5, and any other ID falls
		// back to track 1.
		switch(SessionData.Instance.campaignID)
		{
			case 1:
				audEffectType = AudioEffectType.BGM_BOSS1;
				break;
			case 2:
				audEffectType = AudioEffectType.BGM_BOSS2;
				break;
			case 3:
				audEffectType = AudioEffectType.BGM_BOSS3;
				break;
			case 4:
				audEffectType = AudioEffectType.BGM_BOSS4;
				break;
			case 5:
				audEffectType = AudioEffectType.BGM_BOSS5;
				break;
			case 6:
				audEffectType = AudioEffectType.BGM_BOSS5;
				break;
			default:
				audEffectType = AudioEffectType.BGM_BOSS1;
				break;
		}

		SoundManager.PlayMusic(audEffectType, 0.5f, 0.0f, true);
	}


	public void ShowBattleIntroTxt()
	{
		if (pnlBattleIntroTxt == null) return;
		SoundManager.PlaySFX(AudioEffectType.UI_STINGER1, 1.0f);
		pnlBattleIntroTxt.gameObject.SetActive(true);
	}

	public void Awake()
	{
	}

	public void InitCombat()
	{
		pvpDoubleDamageWarningDialog.Close();
		BUIHUD currentHud = hud;
		// Exactly one of the three HUD objects stays active: the one hud returns.
		singlePlayerHud.gameObject.SetActive( currentHud == singlePlayerHud );
		pvpHud.gameObject.SetActive( currentHud == pvpHud );
		bossHud.gameObject.SetActive( currentHud == bossHud );

		UnitCode bossUnitCode = gameControllerView.combatModel.GetBossUnitCode();
		if (bossUnitCode != UnitCode.None)
		{
			CombatBossDef bossDef = DataAsset.Instance.def.globalAssets.combat.GetBossDef(bossUnitCode);
			// With no definition, the boss images are cleared and made fully transparent so no
			// stale sprite shows.
			if (bossDef == null)
			{
				pnlBossBattleBossImage.sprite = null;
				pnlBossBattleBossText.sprite = null;

				pnlBossDefeatedImage.sprite = null;

				pnlBossBattleBossImage.color = new Color(0, 0, 0, 0);
				pnlBossBattleBossText.color = new Color(0, 0, 0, 0);

				pnlBossDefeatedImage.color = new Color(0, 0, 0, 0);
			}
			else
			{
				pnlBossBattleBossImage.sprite = bossDef.icon;
				pnlBossBattleBossText.sprite = bossDef.textImg;

				pnlBossDefeatedImage.sprite = bossDef.icon;
			}
		}
	}

	public void Update()
	{
		if (gameControllerView == null) return;
	}

	public void BackButtonClicked()
	{
		// During play the back button pauses through the current HUD. After the battle it closes
		// the warning dialog and claims rewards. In any other state it does nothing.
		if (gameControllerView.state == BGameState.Playing)
		{
			hud.Pause();
		}
		else if (gameControllerView.state ==  BGameState.BattleComplete)
		{
			pvpDoubleDamageWarningDialog.Close();

			completePanelView.ClaimRewards();
		}
	}

}
