/*
 * Shows the player's queued hero portals one at a time and grants each portal's hero when it is
 * claimed. Open shows the menu and calls CheckForRewards, which loads the first queued portal into
 * heroPrison or hides the dialog when none are left. Each click moves through a three-step state:
 * the first click starts the open animation, clicks during the animation are ignored, and the next
 * click after the animator's finish event claims the portal and loads the next one. While the
 * dialog is enabled, the game controller's character preview is switched on.
 */
using UnityEngine;

public class HeroPortalDialog : Menu {
	public HeroPrison heroPrison;
	public TMPro.TextMeshProUGUI portalNumTxt;

	public void Open () {
		Show ();
		CheckForRewards();
	}

	void OnEnable()
	{
		GameController.Instance.SetStateOfCharacterPreview(true);
	}

	void OnDisable()
	{
		// The Instance check lets this run when GameController.Instance is null.
		if(GameController.Instance != null)
		{
			GameController.Instance.SetStateOfCharacterPreview(false);
		}
	}

	/// <summary>
	/// Only changes in CheckForRewards, DialogClicked and HeroPrisonAnimFinished, and it decides
	/// what the next click does.
	/// </summary>
	private RewardDialogState	currState;

	private void CheckForRewards () {
		// The prison is hidden first, so it stays hidden if the queue turns out to be empty.
		HideRewardOpeners();
		if (Secure.PlayerProfile.Instance.rewardItems.HasHeroPortalsToOpen()) {
			UpdatePortalNumTxt();
			HeroPortal portal = Secure.PlayerProfile.Instance.rewardItems.heroPortals[0];
			heroPrison.gameObject.SetActive(true);
			heroPrison.Init(portal);
			currState = RewardDialogState.ReadyToOpen;
		} else {
			//close the dialog if all rewards have been opened
			Hide();
		}
	}

	public void DialogClicked () {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);

		switch(currState) {
			case RewardDialogState.ReadyToOpen:
				SoundManager.PlaySFX(AudioEffectType.UI_PORTALSTONE, 1f);
				currState = RewardDialogState.Animating;
				// The handler removes itself when it runs, so subscribing on every open adds only
				// one handler at a time.
				heroPrison.OnOpenAnimFinishedEvent += HeroPrisonAnimFinished;
				heroPrison.Open();
				break;
				
			case RewardDialogState.Animating:
				return;

			case RewardDialogState.ReadyToClaim:
				ClaimHeroPrison();
				// The claimed portal has already been removed, so this loads the next portal or
				// closes the dialog.
				CheckForRewards();
				break;
		}
	}

	private void HeroPrisonAnimFinished() {
		heroPrison.OnOpenAnimFinishedEvent -= HeroPrisonAnimFinished;
		currState = RewardDialogState.ReadyToClaim;
	}

	private void ClaimHeroPrison() {
		// The hero code is read from the prison before the first portal is removed from the queue.
		UnitCode unitCode = heroPrison.GetHeroPortal().heroCode;
		Secure.PlayerProfile.Instance.rewardItems.RemoveFirstHeroPortal();
		if(Secure.PlayerProfile.Instance.HasHero(unitCode)) {
			//player already owns hero so add a soul stone
			Hero hero = Secure.PlayerProfile.Instance.GetHero(unitCode);
			int totalSoulStones = hero.soulExperience + hero.soulStones;
			//give player gold if they already have max soul stones or will receive max soul stones
			if(hero.IsMaxSoulLevel() || totalSoulStones >= Secure.PlayerProfile.Instance.data.def.formulas.soulStone.GetSoulStonesForSoulLevel(7)) {
				int sellValue = SoulStoneDef.GetSoulStoneSellValue(hero.Rarity);
				Secure.PlayerProfile.Instance.AddGold(sellValue);
			} else {
				Secure.PlayerProfile.Instance.AddSoulStone(unitCode, 1);
			}
		} else {
			//give hero to player
			Secure.PlayerProfile.Instance.AddHero(unitCode, false);
		}
		// Saves once, after the portal has been removed and the reward granted.
		Secure.PlayerProfile.Instance.Save(false);
	}

	private void HideRewardOpeners() {
		heroPrison.HideGoldGotTxt();
		heroPrison.gameObject.SetActive(false);
	}

	private void UpdatePortalNumTxt()
	{
		portalNumTxt.text = string.Empty;
		if (!Secure.PlayerProfile.Instance.rewardItems.HasHeroPortalsToOpen()) return;

		// The count shown matches the type of the first portal, so a golden portal at the front
		// shows the number of golden portals.
		HeroRewardType heroPortalType = Secure.PlayerProfile.Instance.rewardItems.heroPortals[0].portalType;
		if(heroPortalType == HeroRewardType.HeroPrison) {
			portalNumTxt.text = Secure.PlayerProfile.Instance.rewardItems.NumStandardPortals().ToString();
		} else if(heroPortalType == HeroRewardType.GoldHeroPrison) {
			portalNumTxt.text = Secure.PlayerProfile.Instance.rewardItems.NumGoldenPortals().ToString();
		}
	}
}
