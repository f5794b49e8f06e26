using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// This is the dialog that appears after the tutorial ends, it shows the
/// progress the player has made in the tutorial and rewards them for doing so
/// </summary>
public class TutorialProgressDialog : MonoBehaviour
{
	public Animator animator;
	public ParticlePlayer particles;		//the particle effect
	public UnityEngine.UI.Image		xpBar;	//the progress bar
	public List<GameObject>		ticks;		//the ticks on the bar
	public TMPro.TextMeshProUGUI		titleTxt;	//title of the dialog
	public TMPro.TextMeshProUGUI		rewardsTxt;	//rewards of the dialog
	public UnityEngine.UI.Button			skipDialogBtn;

	private int	progressIndex;

	// AWAKE
	void Awake()
	{
		//hide at the start
		this.gameObject.SetActive( false );
	}

	// SHOW PROGRESS
	public void ShowProgress( int index )
	{
		this.gameObject.SetActive( true );

		//trigger show animation
		animator.SetTrigger ("Show");
		//remember what level of progress we have made
		progressIndex = index;
		AnimateTick ();

		//if the bar has full meter
		if ( index == 7 && !Secure.PlayerProfile.Instance.IsTutorialStateCompleted( TutorialState.BarbarianRecruited ))
		{
			//award the barbarian to the player
			Invoke("RewardBarbarian", 1f);
		}
		titleTxt.text = Localization.Instance.GetText("TutorialProgressDlg.Title");
		rewardsTxt.text = Localization.Instance.GetText("PlayModeDlg.Rewards");
	}

	// HIDE PROGRESS
	public void HideProgress()				{ animator.SetTrigger ("Hide"); }						//triggers the hide animation
	private void AnimateTick ()				
	{
		//the fraction of the bar that is filled
		float iTarget = progressIndex / 7f;
		//set the bar accordingly
		xpBar.fillAmount = iTarget;

		//go through the ticks
		for ( int i = 0; i < ticks.Count; i++ ) 
		{
			//deactivate current ticks
			ticks[ i ].SetActive( false );
			//activate ticks up to the current progress
			if ( i <= progressIndex ) ticks[ i ].SetActive( true );
		}
	}

	//This method is called from the animator
	public void PlayParticleEffects ()		{ if ( progressIndex == 7 ) particles.ParticleSystemPlay(0); }					//the bar particles plays

	private void RewardBarbarian ()
	{
		
		Debug.Log ( "Award barbarian" );

		Secure.PlayerProfile.Instance.CompleteTutorialState( TutorialState.BarbarianRecruited );

		LootSet lootSet = new LootSet( false, AnalyticsManager.LootSources.TutorialReward );
		lootSet.AddHero( UnitCode.Barbarian );		//set of rewards
		lootSet.AddFood( 100 );						//100 food
		lootSet.AddGold( 200, 0 );					//200 gold
		lootSet.AddPlatinum( 10 );					//10 platinum

		Menus.Instance.rewardItemsDialog.Open( lootSet, Localization.Instance.GetText("TutorialProgressDlg.CompletionReward") );
	}
}
