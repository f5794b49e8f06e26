using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// Makes a guild led by the player: a name, a guild message and who may join (the status button
/// cycles open / join by request / closed). It costs the game constants' guild price in gold
/// (create with gold button) or gems (create with gems button), paid once the guild is made;
/// without enough the shop is offered. The back button closes the dialog.
/// </summary>
public class CreateGuildDialog : Menu
{
	public Button backBtn;
	public InputField nameInput;
	public InputField messageInput;
	public Button statusBtn;
	public TextMeshProUGUI statusTxt;
	public Button createGoldBtn;
	public Button createGemsBtn;
	public TextMeshProUGUI goldCostTxt;
	public TextMeshProUGUI gemsCostTxt;
	public GameObject fullMenuSpinner;

	public TextMeshProUGUI lblTitle, lblName, lblMessage, lblStatus;

	const int maxNameLength = 20;
	const int maxMessageLength = 128;

	GuildStatus status;

	void Awake()
	{
		Localization L = Localization.Instance;
		lblTitle.text = L.GetText("GuildsDlg.CreateGuildBtn");
		lblName.text = L.GetText("CreateGuildDlg.Name");
		lblMessage.text = L.GetText("OtherGuildDlg.GuildMessage");
		lblStatus.text = L.GetText("OtherGuildDlg.GuildStatus");

		backBtn.onClick.AddListener(BackClicked);
		statusBtn.onClick.AddListener(StatusClicked);
		createGoldBtn.onClick.AddListener(CreateWithGoldClicked);
		createGemsBtn.onClick.AddListener(CreateWithGemsClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open()
	{
		Show();
		nameInput.text = string.Empty;
		messageInput.text = string.Empty;
		status = GuildStatus.Open;
		ShowStatus();
		goldCostTxt.text = DataAsset.Instance.def.formulas.gameConstants.guildCreateCostGold.ToString("N0");
		gemsCostTxt.text = DataAsset.Instance.def.formulas.gameConstants.guildCreateCostPlat.ToString("N0");
		fullMenuSpinner.SetActive(false);
	}

	void ShowStatus()
	{
		switch (status)
		{
			case GuildStatus.Open:
				statusTxt.text = Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Open");
				break;
			case GuildStatus.OpenWithApproval:
				statusTxt.text = Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.JoinByRequest");
				break;
			default:
				statusTxt.text = Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Closed");
				break;
		}
	}

	void StatusClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		status = status == GuildStatus.CLOSED ? GuildStatus.Open : status + 1;
		ShowStatus();
	}

	void CreateWithGoldClicked()
	{
		Create(CurrencyType.Gold, DataAsset.Instance.def.formulas.gameConstants.guildCreateCostGold);
	}

	void CreateWithGemsClicked()
	{
		Create(CurrencyType.Metal, DataAsset.Instance.def.formulas.gameConstants.guildCreateCostPlat);
	}

	void Create(CurrencyType currency, int cost)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		string name = nameInput.text.Trim();
		string message = messageInput.text.Trim();
		if (name.Length == 0 || name.Length > maxNameLength || message.Length > maxMessageLength)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CreateGuildDlg.InvalidName"));
			return;
		}
		if (ProfanityFilter.Instance.Contains(name) || ProfanityFilter.Instance.Contains(message))
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CreateGuildDlg.InappropriateText"));
			return;
		}
		if (!PlayerProfile.Instance.CanAfford(cost, currency))
		{
			GameController.RedirectToShop(currency);
			return;
		}

		SetInteractable(false);
		fullMenuSpinner.SetActive(true);
		GuildController.guildSystem.CreateGuild(name, message, status, delegate(Guild guild, string error) {
			SetInteractable(true);
			fullMenuSpinner.SetActive(false);
			if (error == "name taken")
			{
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CreateGuildDlg.NameTaken"));
				return;
			}
			if (error != null)
			{
				Debug.LogWarning("Could not create guild: " + error);
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildMenuControllerDlg.Error"));
				return;
			}
			PlayerProfile.Instance.SubtractCurrency(cost, currency);
			Singleton<AnalyticsManager>.singleton.CreateGuild(guild.guildID, guild.name, status.ToString(),
				currency == CurrencyType.Gold ? cost : 0, currency == CurrencyType.Metal ? cost : 0);
			PlayerProfile.Instance.Save(true);
			Hide();
			GuildController.Instance.RefreshPlayersView();
		});
	}
}
