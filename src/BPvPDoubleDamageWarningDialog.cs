/*
 * Shows a localized double-damage warning, activating the object only when it is not already
 * active in the hierarchy; Close hides it.
 */
using TMPro;
using UnityEngine;

public class BPvPDoubleDamageWarningDialog : MonoBehaviour
{
	public TextMeshProUGUI messageTxt;

	public void Show()
	{
		Open();

		this.messageTxt.text = Localization.Instance.GetText("Combat.PvPDoubleDamage.Warning", null);
	}

	void Open()
	{
		if(!this.gameObject.activeInHierarchy)
		{
			this.gameObject.SetActive(true);
		}
	}

	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
