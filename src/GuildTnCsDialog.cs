/*
 * Gates entry to guilds behind an age choice and a chat-storage consent, then records the answers
 * on the player profile. Awake localizes the labels and wires the buttons, and Open clears all
 * three toggles each time it shows the dialog. EnterGuildsClicked validates the toggles and saves
 * the answers. It then hands off to ContinueToGuilds, either directly or after the player
 * dismisses an under-13 notice.
 */
using Secure;
using UnityEngine;

public class GuildTnCsDialog : Menu
{
public UnityEngine.UI.Button backBtn;
public UnityEngine.UI.Toggle is13Tog;
public UnityEngine.UI.Toggle is12Tog;
public UnityEngine.UI.Toggle storageTog;
public UnityEngine.UI.Button enterGuildsBtn;
public UnityEngine.UI.Button termsBtn;
public UnityEngine.UI.Button privacyBtn;
public TMPro.TextMeshProUGUI lblTitle;
public TMPro.TextMeshProUGUI lblAge;
public TMPro.TextMeshProUGUI lblChatStorage;
public TMPro.TextMeshProUGUI lblTermsOfService;
public TMPro.TextMeshProUGUI lblAge13OrOlder;
public TMPro.TextMeshProUGUI lblAge12OrYounger;
public TMPro.TextMeshProUGUI lblConsentInfo;
public TMPro.TextMeshProUGUI lblPrivacyPolicy;
public TMPro.TextMeshProUGUI lblEnterGuildsBtn;

	private void Awake()
	{
		Localization instance = Localization.Instance;
		lblTitle.text = instance.GetText("GuildTermsDlg.Title");
		lblAge.text = instance.GetText("GuildTermsDlg.Age");
		lblChatStorage.text = instance.GetText("GuildTermsDlg.ChatStorage");
		lblTermsOfService.text = instance.GetText("GuildTermsDlg.TermsOfService");
		lblAge13OrOlder.text = instance.GetText("GuildTermsDlg.Age13OrOlder");
		lblAge12OrYounger.text = instance.GetText("GuildTermsDlg.Age12OrYounger");
		lblConsentInfo.text = instance.GetText("GuildTermsDlg.ConsentInfo");
		lblPrivacyPolicy.text = instance.GetText("GuildTermsDlg.PrivacyPolicy");
		lblEnterGuildsBtn.text = instance.GetText("GuildTermsDlg.EnterGuildsBtn");
		backBtn.onClick.AddListener(BackClicked);
		enterGuildsBtn.onClick.AddListener(EnterGuildsClicked);
		termsBtn.onClick.AddListener(TermsClicked);
		privacyBtn.onClick.AddListener(PrivacyClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open()
	{
		Show();
		// Toggles are cleared on every open, so answers from an earlier visit never carry over.
		is13Tog.isOn = false;
		is12Tog.isOn = false;
		storageTog.isOn = false;
	}

	private void EnterGuildsClicked()
	{
		// At least one age toggle must be on; if both are on, the player is saved as 13 or older
		// because only is13Tog's state is stored.
		if (!is13Tog.isOn && !is12Tog.isOn)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildTermsDlg.AgeRequiredPopup"));
		}
		else if (!storageTog.isOn)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildTermsDlg.AcceptTermsRequiredPopup"));
		}
		else
		{
			PlayerProfile.Instance.guildData.acceptedGuildTermsAndConditions = true;
			PlayerProfile.Instance.guildData.is13OrOlder = is13Tog.isOn;
			PlayerProfile.Instance.Save(false);
			if (!PlayerProfile.Instance.guildData.is13OrOlder)
			{
				// ContinueToGuilds runs only after OK is pressed on the under-13 notice, and it
				// removes this subscription itself so later OK clicks on the shared confirm dialog
				// do not reopen guilds.
				Menus.Instance.confirmDialog.OkClickedEvent += ContinueToGuilds;
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildTermsDlg.AgeLessThan13Restrictions"));
			}
			else
			{
				ContinueToGuilds();
			}
		}
	}

	private void ContinueToGuilds()
	{
		// Removing a handler that was never added is a no-op for C# events, so the 13-or-older
		// path can reach this line too.
		Menus.Instance.confirmDialog.OkClickedEvent -= ContinueToGuilds;
		Hide();
		GuildController.Instance.OpenMenu(GuildOpenForMenu.Guilds);
	}

	private void TermsClicked()
	{
		Application.OpenURL("https://publisher.example/terms?mobile=0");
	}

	private void PrivacyClicked()
	{
		Application.OpenURL("https://publisher.example/privacy_policy?mobile=0");
	}
}
