/*
 * Tutorial dialog step that logs an error pointing to ACShowDialogPagesBehaviour, then still shows
 * a dialog with a single icon. With a localization key, the icon comes from the profile's tutorial
 * definition and the button label from localization. leftIconAlign puts the icon on the left or
 * right. A NONE location falls back to bottom-left or bottom-right. The tutorial manager's
 * transparent block button is hidden afterwards.
 */
using UnityEngine;
using System;

public class ACShowDialogBehaviour : StateMachineBehaviour
{
	public BDialogIcon icon;
	public string text;
	public string buttonMsg;
	public string localizationKey;
	public bool showIcon = true;
	public bool showGemPurchase;
	public DialogLocation location = DialogLocation.NONE;
	
	public bool leftIconAlign = true;
	
	virtual protected string FormatText()
	{
		string t = string.Empty;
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
		Debug.LogError("Don't use this. Use ACShowDialogPagesBehaviour instead. " + localizationKey);

        base.OnStateEnter(animator, stateInfo, layerIndex);
		BNewTutorialManager tutorial = BNewTutorialManager.Instance;

		if (!string.IsNullOrEmpty(localizationKey))
		{
		    // Only the left icon of the looked-up pair is used, and it overwrites the icon field.
		    this.icon = Secure.PlayerProfile.Instance.data.def.tutorial.GetDialogIcons(localizationKey).leftIcon;
			buttonMsg = Localization.Instance.GetText(localizationKey + ".NextText", string.Empty);
		}
		
		// With showIcon true, exactly one side gets the icon: leftIconAlign false gives None on
		// the left and the icon on the right.
		BDialogIcon leftIcon = showIcon && leftIconAlign ? icon : BDialogIcon.None;
		BDialogIcon rightIcon = showIcon && !leftIconAlign ? icon : BDialogIcon.None;

		// NONE means the position follows the icon side: LeftBottom for left alignment,
		// RightBottom otherwise.
		if (location == DialogLocation.NONE)
		{
			tutorial.dialogPanel.Show(leftIcon, rightIcon, FormatText(), buttonMsg, (leftIconAlign ? DialogLocation.LeftBottom : DialogLocation.RightBottom) , showGemPurchase);
		}
		else
		{
			tutorial.dialogPanel.Show(leftIcon, rightIcon, FormatText(), buttonMsg, location, showGemPurchase);
		}

		tutorial.btnTransparentBlock.gameObject.SetActive(false);
	}
}
