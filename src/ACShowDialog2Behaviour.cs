/*
 * Tutorial dialog step that shows text with an optional left and right icon on the tutorial
 * manager's dialog panel, at the left position. When localizationKey is set, the text and button
 * label come from localization. Otherwise they come from the text and buttonMsg fields.
 */
using UnityEngine;
using System;

public class ACShowDialog2Behaviour : StateMachineBehaviour
{
	public string text;
	public string buttonMsg;
	public string localizationKey;
	public BDialogIcon leftIcon = BDialogIcon.None;
	public BDialogIcon rightIcon = BDialogIcon.None;

	public bool showIcon
	{
		get
		{
			return (leftIcon != BDialogIcon.None || rightIcon != BDialogIcon.None);
		}
	}

	protected virtual string FormatText()
	{
		string t = string.Empty;
		// A localization key overrides the raw text field.
		if (string.IsNullOrEmpty(localizationKey))
		{
			t = text;
		}
		else
		{
			t = Localization.Instance.GetText(localizationKey, null);
		}

		t = t.Replace("[1HSlashingIcon]", string.Empty); //Just remove this for now
		return t;
	}
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		BNewTutorialManager tutorial = BNewTutorialManager.Instance;

		if (!string.IsNullOrEmpty(localizationKey))
		{
			// The label key is the dialog key with .NextText appended, so Intro.Step1 reads
			// Intro.Step1.NextText; the result overwrites the buttonMsg field.
			buttonMsg = Localization.Instance.GetText(localizationKey + ".NextText", string.Empty);
		}
		// FormatText runs here, after buttonMsg has been resolved, and the gem-purchase flag is
		// passed as false.
		tutorial.dialogPanel.Show(leftIcon, rightIcon, FormatText(), buttonMsg, DialogLocation.Left, false);
	}
}
