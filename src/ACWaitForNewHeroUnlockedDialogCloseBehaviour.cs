/*
 * Handles the new-hero-unlocked dialog. Entry saves and clears processingTutorial, hides the
 * blocker button, enables btnTransparentBlock and creates an inactive marker on the dialog.
 * Updates reveal the marker and drop the transparent block once the dialog reports IsTappyOn. Once
 * the dialog is no longer on top, they re-enable the block and fire the next-state trigger a
 * single time. Exit destroys the marker and restores processingTutorial.
 */
using UnityEngine;

public class ACWaitForNewHeroUnlockedDialogCloseBehaviour : StateMachineBehaviour 
{
	public Transform clickHerePrefab;
	private Transform instance = null;
	private bool prevState;
	/// <summary>
	/// Keeps the trigger to one firing per entry, even if the dialog stays off the top for many
	/// updates.
	/// </summary>
	bool triggered;
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		prevState = BNewTutorialManager.Instance.processingTutorial;
		triggered = false;

		BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();
		BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive( true );

		if( clickHerePrefab != null )
		{
			instance = GameObject.Instantiate (clickHerePrefab);
			instance.transform.SetParent (Menus.Instance.newHeroUnlockedDialog.transform, false);
			instance.transform.localPosition = new Vector3(675,-305,0);
			// Created hidden; the update shows it only after the dialog reports IsTappyOn.
			instance.gameObject.SetActive(false);
		}
		BNewTutorialManager.Instance.processingTutorial = false;

	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if (instance != null) 
		{
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
		BNewTutorialManager.Instance.processingTutorial = prevState;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The marker is inactive until this branch runs, so the branch passes once per marker.
		if( instance != null && !instance.gameObject.activeInHierarchy && Menus.Instance.newHeroUnlockedDialog.IsTappyOn() )
		{
			BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive( false );
			instance.gameObject.SetActive(true);
		}

		if( !triggered && !Menus.Instance.IsMenuOnTop("NewHeroUnlockedDialog") )
		{
			triggered = true;
			BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive(true);
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			animator = null;
		}


	}


}
