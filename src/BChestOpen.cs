/*
 * Shows a treasure chest by picking the closed and open sprites for its kind from the inspector
 * list, setting the closed one and activating the object. Animator triggers then start the
 * opening, with a chest sound. The animation-event methods swap in the open sprite, play sounds
 * and raise the finished event. The sprite set chosen by ShowTreasureChest is shared state, so
 * ShowOpenChestSprite only works after it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BChestOpen : MonoBehaviour{
	public Image imgTreasureChest;
	public Animator chestGroupAnimator;
	public Animator battleChest1Animator;
	public Animator battleChest2Animator;
	public Animator battleChest3Animator;
	
	public List<TreasureChestTypeSpirtes> chestSprites;
	
	private TreasureChestTypeSpirtes activeChestSprites;
	
	public delegate void AnimationFinishedEventHandler();
	public event AnimationFinishedEventHandler OpenAnimationFinishedEvent;
	
	public void Awake(){
		// This replaces any inspector value with the Animator on this same object, so both
		// triggers below always go to that animator.
		chestGroupAnimator = GetComponent<Animator>();
	}

	public void ShowTreasureChest(TreasureChestType chestType){
		// Reset first so an unmatched kind leaves null rather than the previous chest's sprites;
		// if kinds repeat, the first entry wins.
		activeChestSprites = null;
		foreach(TreasureChestTypeSpirtes spriteSet in chestSprites){
			if(chestType == spriteSet.chestType){
				activeChestSprites = spriteSet;
				break;
			}
		}
		
		if(activeChestSprites == null){
			Debug.LogError("Sprites not found for chest type " + chestType);
		}
		
		imgTreasureChest.sprite = GetChestSprite(false);
		
		gameObject.SetActive(true);
	}
	
	public void ShowOpenChestSprite(){
		imgTreasureChest.sprite = GetChestSprite(true);
	}
	
	public void TriggerOpenChest(){
		SoundManager.PlaySFX(AudioEffectType.UI_CHEST);
		chestGroupAnimator.SetTrigger("OpenChest");
	}
	
	public void TriggerOpenAutoDestroyChest(){
		SoundManager.PlaySFX(AudioEffectType.UI_CHEST);
		chestGroupAnimator.SetTrigger("OpenAutoDestroyChest");
	}
	
	/// <summary>
	/// Reads the set chosen by the last ShowTreasureChest call.
	/// </summary>
	private Sprite GetChestSprite(bool opened){
		return opened ? activeChestSprites.open : activeChestSprites.closed;
	}
	
	
	/*
	 * 	Animation events
	 */
	
	public void OpenAnimationFinished(){
		if(OpenAnimationFinishedEvent != null){
			OpenAnimationFinishedEvent();
		}
	}
	
	public void PlaySound(AudioEffectType type){
		SoundManager.PlaySFX(type);
	}
}
