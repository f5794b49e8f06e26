/*
 * Plays PvP round text animations through Animator triggers. ShowStartBattle picks a multi-round
 * or single-round intro from the best-of count. Won and Lost count results and play the victory or
 * defeat animation. When those animations end, StartNextRoundAnimation plays the round 2 or round
 * 3 intro based on how many rounds have been played.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BPVPTextAnimationsUI : MonoBehaviour
{
	public BGameControllerView gameControllerView;
	public Animator animator;
	int victoryCount = 0;
	int defeatCount = 0;
	int firstTo = 2;
	
	public void OnVictoryAnimationComplete()
	{
		StartNextRoundAnimation();
	}
	
	public void OnDefeatAnimationComplete()
	{
		StartNextRoundAnimation();
	}
	
	public void OnNextRoundAnimationComplete()
	{
	}
	
	public void Won()
	{
		victoryCount++;
		// Only the first and second wins have their own trigger; later wins play none.
		if (victoryCount == 1)
		{
			animator.SetTrigger("PlayVictory1");
		}
		else if (victoryCount == 2)
		{
			animator.SetTrigger("PlayVictory2");
		}

		if (victoryCount == firstTo)
		{
		}
	}
	
	public void Lost()
	{
		defeatCount++;
		animator.SetTrigger("PlayDefeat");
	}
	
	private void StartNextRoundAnimation()
	{
		// For example, one win and one loss total 2, which plays the round 3 intro. Three or more
		// rounds play nothing.
		int totalRounds = victoryCount + defeatCount;
		if (totalRounds == 1)
		{
			animator.SetTrigger("PlayRound2Intro");
		}
		else if (totalRounds == 2)
		{
			animator.SetTrigger("PlayRound3Intro");
		}
	}
	
	public void OnShowWonIcon()
	{
		gameControllerView.uiController.hud.ShowPvPRoundWonIcon( );
	}
	
	public void ShowStartBattle()
	{
		gameObject.SetActive( true );
		SoundManager.PlaySFX(AudioEffectType.UI_STINGER1, 1);
		if (gameControllerView.GetmpBestOutOf() > 1)
		{
			animator.SetTrigger("PlayRoundIntro");
		}
		else
		{
			animator.SetTrigger("PlaySingleRoundIntro");
		}
	}
}
