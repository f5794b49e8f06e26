/*
 * Click-here tutorial step for a Toggle. It disables every control except the btnIndex-th toggle
 * named buttonName and advances the animator on the first change of that toggle's value.
 * SearchForButton re-enables any previous group before building a new one, then hooks OnClick to
 * onValueChanged. OnClick unhooks itself, fires the trigger and clears the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ACShowClickHereToggleBehaviour : StateMachineBehaviour 
{
	public string buttonName;
	public Vector2 size = new Vector2(100f,100f);
	public bool skipOnNotFound;
	public bool waitUntilFound;
	public int btnIndex;
	public bool reverseButtonOrder;
	
	private BDisabledButtonGroup disabledButtonGroup;
	private Toggle selectedButton = null;
	private Animator thisAnimator;
	
	/// <summary>
	/// Joins the names of the ancestors and this transform with dots, root first, as in
	/// Canvas.Panel.OK.
	/// </summary>
	private string GetTransformPath(Transform path)
	{
		if (path.parent == null)
		{
			return path.name;
		}
		
		return GetTransformPath(path.parent) + "." + path.name;
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		thisAnimator = animator;
		
		SearchForButton();
	}
	
	private void SearchForButton()
	{
		// Restores buttons disabled by an earlier search before a new group disables them again.
		if (disabledButtonGroup != null)
		{
			disabledButtonGroup.EnableAll();
		}
		
		disabledButtonGroup = new BDisabledButtonGroup();
		selectedButton = disabledButtonGroup.DisableAllExceptForToggle(buttonName, btnIndex, null);

		selectedButton.onValueChanged.AddListener(OnClick);
	}
	
	/// <summary>
	/// Runs on any value change, whether the toggle turns on or off; the bool argument is not read.
	/// </summary>
	void OnClick(bool changed) {
		selectedButton.onValueChanged.RemoveListener(OnClick);
		thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		selectedButton = null;
	}
}
