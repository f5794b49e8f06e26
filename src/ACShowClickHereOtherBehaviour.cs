/*
 * Click-here tutorial step that, while waiting for a named button, also advances early if a button
 * named skipIfButtonFoundName is present. SearchForButton re-enables the previous group, disables
 * everything but the target and hooks OnClick on a match. On a miss with waitUntilFound it looks
 * for the skip button; if found, it restores the buttons, sets the group to null and advances.
 * OnStateUpdate retries only while the group is non-null, so setting it to null ends the retries.
 */
using UnityEngine;
using UnityEngine.UI;

public class ACShowClickHereOtherBehaviour : StateMachineBehaviour {
	
	public Vector2 size = new Vector2(100f,100f);
	public string buttonName;
	public bool skipOnNotFound;
	public bool waitUntilFound;
	public int btnIndex;
	public bool reverseButtonOrder;

	public string skipIfButtonFoundName;

	private BDisabledButtonGroup disabledButtonGroup;
	private Button selectedButton = null;
	private Animator thisAnimator;

	/// <summary>
	/// Recursively prefixes the names of the parents, giving a root-to-leaf path such as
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
        // The previous attempt's disabled buttons are restored before a new group disables them
        // again, so retries do not stack up.
        if (disabledButtonGroup != null)
        {
            disabledButtonGroup.EnableAll();
        }

		disabledButtonGroup = new BDisabledButtonGroup();
		selectedButton = disabledButtonGroup.DisableAllExceptForButton(buttonName, btnIndex, reverseButtonOrder);
		
		if (selectedButton == null)
		{
			if (waitUntilFound)
			{
				Button[] buttonGameObjects = GameObject.FindObjectsOfType(typeof(Button)) as Button[];

				foreach (Button buttonGameObject in buttonGameObjects)
				{
					// Any active button with the skip name ends the step: the buttons are restored
					// and the group cleared so OnStateUpdate stops searching.
					if (buttonGameObject.name == skipIfButtonFoundName)
					{			
						disabledButtonGroup.EnableAll();
						disabledButtonGroup = null;
				        thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
						return;
					}
				}

				// Neither button is present yet, so the buttons stay disabled and the next update
				// searches again.
				return;
			}

			// Reached only when waitUntilFound is off.
			if (skipOnNotFound)
			{
				disabledButtonGroup.EnableAll();
				thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			}
			else
			{
				Debug.LogError("Couldn't find " + buttonName);
			}	
		}
		else
		{
			selectedButton.onClick.AddListener(OnClick);
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The null-group check stops retries after the skip branch has already advanced the
		// animator.
		if (selectedButton == null && waitUntilFound && disabledButtonGroup != null)
		{
			SearchForButton();
		}
	}
	
	void OnClick() {
		selectedButton.onClick.RemoveListener(OnClick);
		thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		selectedButton = null;
	}	
}
