using UnityEngine;
using TMPro;
using Secure;

/// <summary>
/// Shown while the player's guild loads from the account service; then it closes and opens
/// the screen it was opened for: the player's guild (the guild list while in none), the hero
/// battles, the guild shop or the boss portal. Those last three need a guild; without one the
/// guild list opens. The back button leaves while loading.
/// </summary>
public class GuildLoadingScreen : Menu
{
	public UnityEngine.UI.Button backBtn;
	public GameObject spinner;
	public TextMeshProUGUI lblLoading;

	GuildOpenForMenu openFor;
	int loadCount;

	void Awake()
	{
		lblLoading.text = Localization.Instance.GetText("GuildShop.Loading");
		backBtn.onClick.AddListener(BackClicked);
	}

	public override void BackClicked()
	{
		loadCount++;
		Hide();
	}

	public void Open(GuildOpenForMenu openFor)
	{
		this.openFor = openFor;
		Show();
		spinner.SetActive(true);

		string guildID = PlayerProfile.Instance.guildData.guildID;
		if (guildID == null)
		{
			Loaded(null);
			return;
		}

		int thisLoad = ++loadCount;
		Guild guild = GuildController.guildSystem.GetOrAddGuild(guildID);
		guild.LoadInfo(delegate(bool error) {
			if (thisLoad != loadCount)
			{
				return;
			}
			if (error)
			{
				Hide();
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildMenuControllerDlg.Error"));
				return;
			}
			Loaded(guild);
		});
	}

	void Loaded(Guild guild)
	{
		spinner.SetActive(false);
		Hide();

		bool inGuild = guild != null && PlayerProfile.Instance.guildData.IsInGuild();
		switch (openFor)
		{
			case GuildOpenForMenu.HeroBattles:
				if (inGuild)
				{
					Menus.Instance.heroBattleMenu.Open();
					return;
				}
				break;
			case GuildOpenForMenu.GuildShop:
				if (inGuild)
				{
					Menus.Instance.guildShopMenu.Open(false);
					return;
				}
				break;
			case GuildOpenForMenu.BossPortal:
				if (inGuild)
				{
					Menus.Instance.bossPortalMenu.Open();
					return;
				}
				break;
			default:
				if (guild != null)
				{
					Menus.Instance.myGuildMenu.Open();
					return;
				}
				break;
		}
		Menus.Instance.guildsMenu.Open();
	}
}
