using Secure;

/// <summary>
/// The way into the guild screens. OpenMenu asks the player to sign in and to accept the guild
/// terms first, then loads the player's guild and opens what the caller asked for: the
/// player's guild (or the guild list while in none), the hero battles, the guild shop or the
/// boss portal. RefreshPlayersView opens the screens again after the player joined, left or
/// made a guild. guildSystem finds, lists and makes guilds.
/// </summary>
public class GuildController
{
	static GuildController _instance;

	public static GuildSystem guildSystem = new GuildSystem();

	GuildOpenForMenu openFor = GuildOpenForMenu.Guilds;

	public static GuildController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GuildController();
			}
			return _instance;
		}
	}

	public void OpenMenu(GuildOpenForMenu openFor)
	{
		this.openFor = openFor;
		if (TKProfileService.getSingleton().Player.LiNKAccount == null)
		{
			GameController.Instance.LoginRequired();
			return;
		}
		if (!PlayerProfile.Instance.guildData.acceptedGuildTermsAndConditions)
		{
			Menus.Instance.guildTnCsDialog.Open();
			return;
		}
		Menus.Instance.guildLoadingScreen.Open(openFor);
	}

	public void RefreshPlayersView()
	{
		if (Menus.Instance.IsMenuInStack("OtherGuildMenu"))
		{
			Menus.Instance.otherGuildMenu.Close();
		}
		if (Menus.Instance.IsMenuInStack("CreateGuildDialog"))
		{
			Menus.Instance.createGuildDialog.BackClicked();
		}
		if (Menus.Instance.IsMenuInStack("GuildsMenu"))
		{
			Menus.Instance.guildsMenu.Close();
		}
		if (Menus.Instance.IsMenuInStack("MyGuildMenu"))
		{
			Menus.Instance.myGuildMenu.BackClicked();
		}
		Menus.Instance.guildLoadingScreen.Open(openFor);
	}
}
