/*
 * Tutorial animator step for the barracks hero pane. On entry it stores the animator, clears any
 * stored button and disables all buttons through a new BDisabledButtonGroup. OnClick unhooks
 * itself from the stored button, fires the next-state trigger and clears the button.
 */
using UnityEngine;

using UnityEngine.UI;

public class ACShowClickHereBarracksHeroBehaviour : StateMachineBehaviour {

	public UnitCode unitCode;
	public Vector2 size = new Vector2(100f,100f);
	
	private Button selectedButton = null;
	private Animator thisAnimator;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
		thisAnimator = animator;
		Button[] buttonGameObjects = GameObject.FindObjectsOfType(typeof(Button)) as Button[];
		
		selectedButton = null;
		
		string name = "BarracksPane2(Clone)";

		//Disable GUI objects
		BDisabledButtonGroup disabledButtons = new BDisabledButtonGroup();
		disabledButtons.DisabledAll();
	}
	
	void OnClick() {
		selectedButton.onClick.RemoveListener(OnClick);
		thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		selectedButton = null;
		
	}
}
