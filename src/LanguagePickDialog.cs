/*
 * Lists the supported languages as flag panes whose toggles sit in one group, and switches on the
 * player's current language. Awake loads the language list and the title once. Each Open
 * instantiates fresh panes, and closing destroys them.
 */
using System.Collections.Generic;
using System;
using Renromex.Adonis;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

public class LanguagePickDialog : Menu
{
	public Button closeBtn;
	public GameObject container;
	public ToggleGroup languageButtonGroup;

	public FlagPane flagPanePrefab;

	public TextMeshProUGUI titleTxt;
	
	private List<SmartCultureInfo> availableLanguages;
	private List<Toggle> languageButtons;
	
	void Awake()
	{
		closeBtn.onClick.AddListener(BackClicked);
		availableLanguages = LanguageManager.Instance.GetSupportedLanguages();
		titleTxt.text = Localization.Instance.GetText("LanguagePickDlg.Title");
	}

	public void Open()
	{
		Show();
		CreatePanes();
	}
	
	public override void BackClicked()
	{
		RemovePanes();
		Hide();
	}
	
	private void CreatePanes()
	{
		languageButtons = new List<Toggle>();

  		foreach ( SmartCultureInfo language in availableLanguages )
		{
			FlagPane button = Instantiate(flagPanePrefab);
			button.transform.SetParent( container.transform, false);
			button.Init(language, null );
			languageButtons.Add(button.selectLanguageBtn);
			//when creating, if its the same as current lang hilight it.
			if (language.languageCode == PlayerProfile.Instance.currentLanguage)
			{
				// Toggles are added in the same order as availableLanguages, so a language's index
				// there is also the index of the toggle just added for it.
				languageButtons[availableLanguages.IndexOf(language)].isOn = true;
			}

		}
	}

	
	private void RemovePanes()
	{
		// Destroy takes effect at the end of the frame, so the panes are still present when this
		// call returns.
		foreach(Transform t in container.transform)
   			Destroy(t.gameObject);
	}
}
