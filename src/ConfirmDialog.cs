/*
 * Shared yes/no and OK dialog with two kinds of listener. Actions set through AddYesAction and
 * AddNoAction are cleared after any close. The public click events stay subscribed until their
 * subscribers remove them. Each button hides the dialog, plays a click, fires its event, then runs
 * its action.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : Menu
{
	public delegate void ConfirmDialogEventHandler();

	public TextMeshProUGUI descTxt;

	public Button yesBtn;
	public Button noBtn;

	public Button okBtn;

	public TextMeshProUGUI yesTxt;
	public TextMeshProUGUI noTxt;

	public TextMeshProUGUI okTxt;

	private Action YesAction;
	private Action NoAction;

	private void Awake()
	{
		yesBtn.onClick.AddListener(YesClicked);
		noBtn.onClick.AddListener(NoClicked);
		okBtn.onClick.AddListener(OkClicked);
	}

	public void ShowYesNo(string message, string yesText = null, string noText = null)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		descTxt.text = message;

		// Defaults are reset on every call, so a custom label from an earlier call does not carry
		// over.
		yesTxt.text = Localization.Instance.GetText("ConfirmDlg.YesBtn");

		if (yesText != null) yesTxt.text = yesText;

		noTxt.text = Localization.Instance.GetText("ConfirmDlg.NoBtn");

		if (noText != null) noTxt.text = noText;

		yesBtn.gameObject.SetActive(true);
		noBtn.gameObject.SetActive(true);
		okBtn.gameObject.SetActive(false);

		Show();
	}

	public void ShowOk(string message, string okText = null)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		descTxt.text = message;

        okTxt.text = Localization.Instance.GetText("ConfirmDlg.OkBtn");

        if (okText != null) okTxt.text = okText;

		// The yes and no buttons are hidden but keep their old labels.
		yesBtn.gameObject.SetActive(false);
		noBtn.gameObject.SetActive(false);
		okBtn.gameObject.SetActive(true);

		Show();
	}

	/// <summary>
	/// Assigns, replacing any earlier action.
	/// </summary>
	public void AddYesAction(Action listener)
	{
		YesAction = listener;
	}

	public void AddNoAction(Action listener)
	{
		NoAction = listener;
	}

	private void RemoveEvents()
	{
		YesAction = null;
		NoAction = null;
	}

	public event ConfirmDialogEventHandler YesClickedEvent;

	private void YesClicked()
	{
		Hide();
		
		
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if (YesClickedEvent != null)
		{
			YesClickedEvent();
		}

		Action action = YesAction;
		RemoveEvents();

		if (action != null) action();
	}

	public event ConfirmDialogEventHandler NoClickedEvent;

	private void NoClicked()
	{
		Hide();
		
		
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if (NoClickedEvent != null)
		{
			NoClickedEvent();
		}
		
		Action action = NoAction;
		RemoveEvents();

		if (action != null) action();
	}

public event ConfirmDialogEventHandler OkClickedEvent;

	private void OkClicked()
	{
		Hide();
		
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if (OkClickedEvent != null)
		{
			OkClickedEvent();
		}

		// The OK button runs the no action, because there is no separate OK action.
		Action action = NoAction;
		RemoveEvents();

		if (action != null) action();
	}

	/// <summary>
	/// Back fires both the no and OK events and the no action, whichever buttons are shown.
	/// </summary>
	public override void BackClicked()
	{
		Hide();
		if (NoClickedEvent != null)
		{
			NoClickedEvent();
		}
		
		if (OkClickedEvent != null)
		{
			OkClickedEvent();
		}
		
		Action action = NoAction;
		RemoveEvents();

		if (action != null) action();
	}
}
