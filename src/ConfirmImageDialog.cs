/*
 * Single-button message dialog with an image. OK and back both hide it and fire OkClickedEvent,
 * which stays subscribed across shows because nothing here clears it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmImageDialog : Menu
{
	public delegate void OkClickedEventHandler();

	public Text descTxt;

	public Button okBtn;

	public TextMeshProUGUI okTxt;

	public Image img;

	private void Awake()
	{
		okBtn.onClick.AddListener(OkClicked);
	}

	public void ShowOk(string message, Sprite img, string okText = null)
	{
		descTxt.text = message;
		this.img.sprite = img;

		// The label falls back to the localized default each time, so an earlier custom label does
		// not persist.
		okTxt.text = Localization.Instance.GetText("ConfirmDlg.OkBtn");

		if (okText != null)  okTxt.text = okText;

		okBtn.gameObject.SetActive(true);

		Show();
	}

	public event OkClickedEventHandler OkClickedEvent;

	public void OkClicked()
	{
		Hide();
		
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if (OkClickedEvent != null)
		{
			OkClickedEvent();
		}
	}

	public override void BackClicked()
	{
		Hide();
		if (OkClickedEvent != null)
		{
			OkClickedEvent();
		}
	}
}
