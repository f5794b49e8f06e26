/*
 * Tutorial animator step for a main-menu button. On entry it collects the active buttons in
 * reverse order and disables every button through a new BDisabledButtonGroup, which it keeps in a
 * field.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class ACShowClickMainMenuButtonBehaviour : StateMachineBehaviour 
{
	public string buttonName;

	public string iconName;


	public Vector2 size = new Vector2(100f,100f);

	private BDisabledButtonGroup disabledButtons;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Button[] buttonGameObjects = GameObject.FindObjectsOfType(typeof(Button)) as Button[];
		System.Array.Reverse(buttonGameObjects);
		disabledButtons = new BDisabledButtonGroup();
		disabledButtons.DisabledAll();
	}	
}
