/*
 * Shows lord level-up rewards one level at a time and claims each one as it is shown.
 * DisplayUnclaimedLordRewards fills the texts for the level after rewardClaimedForLordLevel, then
 * claims that reward and saves. A click plays the exit animation. OnAnimFinished then opens an
 * unseen feature-unlock dialog, shows the next unclaimed level, or hides. ReturnShow resumes the
 * same loop, or hides when nothing is left.
 */
using System;
using Renromex.Adonis;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LordLevelUpDialog : Menu
{
	public TextMeshProUGUI lordLevelTxt;
	
	public TextMeshProUGUI rewardFoodTxt;
	public TextMeshProUGUI rewardTPTxt;
	public TextMeshProUGUI rewardSPTxt;
	public TextMeshProUGUI rewardFoodStorageTxt;
	public TextMeshProUGUI rewardOldFoodStorageTxt;
	public TextMeshProUGUI maxHeroLevelTxt; 
	public TextMeshProUGUI maxOldHeroLevelTxt;
	public TextMeshProUGUI lblMaxHeroLevel;
	public TextMeshProUGUI lblFoodStorage;
	public TextMeshProUGUI lblRewards;
	public Button wholeMenuBtn;
	private Boolean tappyOn = false;
	
	public Animator levelUpDialogAnimator;
	private Boolean exitAnimPlaying = false;
	
	public void Open()
	{
		lblMaxHeroLevel.text = Localization.Instance.GetText("KeeperLevelUpDlg.MaxHeroLevel");
		lblFoodStorage.text = Localization.Instance.GetText("KeeperLevelUpDlg.FoodStorage");
		lblRewards.text = Localization.Instance.GetText("KeeperLevelUpDlg.Rewards");
		Show();
		DisplayUnclaimedLordRewards();
	}

	/// <summary>
	/// Receives the menu being returned from; if no lord rewards remain the dialog hides, otherwise
	/// the next level is shown.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		if (PlayerProfile.Instance.HasLordRewards() == false)
		{
			Hide();
			return;
		}
		
		DisplayUnclaimedLordRewards();
	}
	
	private void DisplayUnclaimedLordRewards()
	{
		levelUpDialogAnimator.SetTrigger("Enter");
		SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
		
		// Texts compare the level being claimed with the one before it: with
		// rewardClaimedForLordLevel at 4, the dialog shows level 5, max hero level 4 to 5, and
		// food storage for levels 4 and 5.
		lordLevelTxt.text = (PlayerProfile.Instance.rewardClaimedForLordLevel + 1).ToString();

		maxHeroLevelTxt.text = (PlayerProfile.Instance.rewardClaimedForLordLevel + 1).ToString();
		maxOldHeroLevelTxt.text = (PlayerProfile.Instance.rewardClaimedForLordLevel).ToString();
		
		LordLevelDef reward = PlayerProfile.Instance.GetNextLordReward();

		rewardFoodTxt.text = reward.rewardFood.ToString();
		rewardTPTxt.text = reward.rewardTP.ToString();
		rewardSPTxt.text = reward.rewardSP.ToString();
		int currentLordLevelInt = (int)PlayerProfile.Instance.rewardClaimedForLordLevel;
		rewardFoodStorageTxt.text = PlayerProfile.Instance.kitchen.GetFoodStorageSize(currentLordLevelInt+1).ToString();
		rewardOldFoodStorageTxt.text = PlayerProfile.Instance.kitchen.GetFoodStorageSize(currentLordLevelInt).ToString();

		
		// The reward above is read before it is claimed, so the texts describe the reward granted
		// here.
		if (PlayerProfile.Instance.HasLordRewards())
		{
			PlayerProfile.Instance.ClaimNextLordReward();
			PlayerProfile.Instance.Save();
		}
	}

	public void DialogClicked()
	{
		// Further clicks are ignored until OnAnimFinished clears the flag, so Exit is triggered
		// once per shown level.
		if (exitAnimPlaying)
			return;
		levelUpDialogAnimator.SetTrigger("Exit");
		exitAnimPlaying = true;
	}
	
	public void OnAnimFinished()
	{
		exitAnimPlaying = false;
		FeatureUnlock featureUnlock = PlayerProfile.Instance.GetUnseenFeatureUnlock();
		if( featureUnlock != null)
		{
			Menus.Instance.featureUnlockedDialog.Open();
		}
		else if (PlayerProfile.Instance.HasLordRewards())
		{
			DisplayUnclaimedLordRewards();
			return;
		}
		else
			Hide();
	}
	
	public void PlayAudio(AudioEffectType track)
	{
		SoundManager.PlaySFX(track, 1f);
	}
	
	public void SetTappyOn()
	{
		tappyOn = true;
	}
	
	public Boolean IsTappyOn()
	{
		return tappyOn;
	}

}
