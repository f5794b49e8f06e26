using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// The player's guild: its name, prestige and status, the guild message (which the leader
/// edits), the members and the guild chat. Buttons: back, options (leave the guild, withdraw
/// the application, or for the leader change who may join), other guilds (the guild list),
/// the guild shop, and send (a chat line, for players allowed to chat).
/// </summary>
public class MyGuildMenu : Menu
{
	public Button backBtn;
	public Button optionsBtn;
	public Button guildsBtn;
	public Button guildShopBtn;
	public Button sendBtn;
	public InputField chatInput;
	public TextMeshProUGUI chatTxt;

	public TextMeshProUGUI guildNameTxt;
	public TextMeshProUGUI guildPrestigeTxt;
	public TextMeshProUGUI guildStatusTxt;
	public GuildMessagePanel messagePanel;
	public GuildMemberPanel membersPanel;

	public TextMeshProUGUI lblGuildPrestige, lblGuildStatus, lblGuildMessage, lblGuildMembers, lblOptionsBtn, lblGuildsBtn, lblGuildShopBtn, lblSendBtn;

	Guild guild;
	GuildMember me;

	void Awake()
	{
		Localization L = Localization.Instance;
		lblGuildPrestige.text = L.GetText("OtherGuildDlg.GuildPrestige");
		lblGuildStatus.text = L.GetText("OtherGuildDlg.GuildStatus");
		lblGuildMessage.text = L.GetText("OtherGuildDlg.GuildMessage");
		lblGuildMembers.text = L.GetText("OtherGuildDlg.GuildMembers");
		lblOptionsBtn.text = L.GetText("GuildOptionsDlg.Title");
		lblGuildsBtn.text = L.GetText("GuildsDlg.Title");
		lblGuildShopBtn.text = L.GetText("GuildShop.Title");
		lblSendBtn.text = L.GetText("MyGuildDlg.SendBtn");

		backBtn.onClick.AddListener(BackClicked);
		optionsBtn.onClick.AddListener(OptionsClicked);
		guildsBtn.onClick.AddListener(GuildsClicked);
		guildShopBtn.onClick.AddListener(GuildShopClicked);
		sendBtn.onClick.AddListener(SendClicked);
	}

	public override void BackClicked()
	{
		if (guild != null)
		{
			guild.GuildScoreChangedEvent -= GuildScoreChanged;
		}
		if (GuildChatController.Instance != null)
		{
			GuildChatController.Instance.MessagesChangedEvent -= ShowChat;
		}
		Hide();
	}

	public void Open()
	{
		guild = GuildController.guildSystem.GetGuildForID(PlayerProfile.Instance.guildData.guildID);
		Show();

		guild.GuildScoreChangedEvent += GuildScoreChanged;
		if (GuildChatController.Instance != null)
		{
			GuildChatController.Instance.MessagesChangedEvent += ShowChat;
		}
		ShowGuild();
		ShowChat();
	}

	public override void ReturnShow(Menu menuReturnedFrom)
	{
		if (menuReturnedFrom is GuildOptionsPanel)
		{
			ShowGuild();
		}
	}

	void ShowGuild()
	{
		string myID = TKProfileService.getSingleton().Player.LiNKAccount.ID;
		me = guild.members.Find(m => m.linkID == myID);

		guildNameTxt.text = guild.name;
		guildPrestigeTxt.text = guild.prestige.ToString("N0");
		guildStatusTxt.text = guild.GetStatusStr();
		messagePanel.Init(guild, me);
		membersPanel.UpdateVis(guild);

		bool member = me != null && me.IsInGuild();
		guildShopBtn.gameObject.SetActive(member);
		bool canChat = member && PlayerProfile.Instance.guildData.IsPlayerAllowedToChat();
		chatInput.interactable = canChat;
		sendBtn.interactable = canChat;
	}

	void ShowChat()
	{
		if (GuildChatController.Instance == null)
		{
			chatTxt.text = string.Empty;
			return;
		}
		System.Text.StringBuilder lines = new System.Text.StringBuilder();
		foreach (Konversi.Message<string> msg in GuildChatController.Instance.messages)
		{
			lines.AppendLine(GuildChatController.GetDisplayText(msg));
		}
		chatTxt.text = lines.ToString();
		GuildChatController.Instance.MarkMessagesRead();
	}

	void GuildScoreChanged()
	{
		guildPrestigeTxt.text = guild.prestige.ToString("N0");
	}

	void OptionsClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		if (me == null)
		{
			return;
		}
		Menus.Instance.guildOptionsDialog.Open(guild, me);
	}

	void GuildsClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.guildsMenu.Open();
	}

	void GuildShopClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.guildShopMenu.Open(true);
	}

	void SendClicked()
	{
		string text = chatInput.text.Trim();
		if (text.Length == 0 || GuildChatController.Instance == null)
		{
			return;
		}
		GuildChatController.Instance.SendChatMessage(text);
		chatInput.text = string.Empty;
	}
}
