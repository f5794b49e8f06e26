/*
 * Tutorial dialog step that hands a list of localization keys and the animator to the manager's
 * basic dialog panel, then hides the transparent block button.
 */
using System.Collections.Generic;
using UnityEngine;


public class ACShowDialogPagesBehaviour : StateMachineBehaviour
{
	public List<string> localizationKeys = null;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		BNewTutorialManager tutorial = BNewTutorialManager.Instance;
		tutorial.basicDialogPanel.Show(this.localizationKeys, animator);
		
		tutorial.btnTransparentBlock.gameObject.SetActive(false);
	}
}
