/*
 * Tutorial animator step that shows or hides the first button whose object name equals buttonName,
 * then advances.
 */
using UnityEngine;
using UnityEngine.UI;

public class ACSetGameObjectVisibleBehaviour : StateMachineBehaviour
{
	public string buttonName;
	public bool visible;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// FindObjectsOfType returns only active objects, so only a button that is active now can
		// be matched here.
		Button[] buttonGameObjects = GameObject.FindObjectsOfType(typeof(Button)) as Button[];
		
		foreach (Button buttonGameObject in buttonGameObjects)
		{
			if (buttonGameObject.name == buttonName)
			{
				buttonGameObject.gameObject.SetActive(visible);
				break;
			}
		}

		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
