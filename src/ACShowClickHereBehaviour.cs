/*
 * Tutorial animator step that leaves one named button usable and waits for the player to click it
 * before advancing. SearchForButton asks a BDisabledButtonGroup to disable everything except the
 * btnIndex-th match and hooks OnClick if it finds one. Otherwise it keeps retrying each frame,
 * skips ahead or logs an error, depending on the flags. OnClick unhooks itself, fires the trigger
 * and clears the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ACShowClickHereBehaviour : StateMachineBehaviour
{
	public string buttonName;
	public Vector2 size = new Vector2(100f, 100f);
	public bool skipOnNotFound;
	public bool waitUntilFound;
	public int btnIndex;
	public bool reverseButtonOrder;

	private BDisabledButtonGroup disabledButtonGroup;
	private Button selectedButton = null;
	private Animator thisAnimator;

    /// <summary>
    /// Builds a dot-separated hierarchy path by recursing up to the root: a button OK under Panel
    /// under the root Canvas gives Canvas.Panel.OK.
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
        // The group from the previous attempt is re-enabled first, so each retry starts from
        // buttons that are enabled again rather than still disabled.
        if (disabledButtonGroup != null)
        {
            disabledButtonGroup.EnableAll();
        }

		disabledButtonGroup = new BDisabledButtonGroup();
		selectedButton = disabledButtonGroup.DisableAllExceptForButton(buttonName, btnIndex, reverseButtonOrder);

	    if (selectedButton == null)
	    {
	        // waitUntilFound takes priority over skipOnNotFound: the buttons stay disabled and
	        // OnStateUpdate tries again on the next frame.
	        if (waitUntilFound)
	        {
	            return;
	        }

            if (skipOnNotFound)
            {
                // When skipping, the disabled buttons are restored before advancing so the UI is
                // not left locked.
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
	    // Searches again only while no button is held and waiting is enabled.
	    if (selectedButton == null && waitUntilFound)
	    {
	        SearchForButton();
        }
    }

    void OnClick()
    {
        selectedButton.onClick.RemoveListener(OnClick);
        thisAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        selectedButton = null;

    }
}
