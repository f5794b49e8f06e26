/*
 * Lists guilds under one of three sort modes or a name search, reusing pane objects between
 * refreshes. Open sets up the buttons for players with or without a guild and calls DisplayGuilds,
 * which queries GuildController.guildSystem and passes the asynchronous result to ListGuilds.
 * Per-mode timestamps allow at most one forced refresh per minute per mode. Clicking a pane closes
 * the menu if it is the player's own guild; otherwise it opens that guild in another menu.
 */
using Renromex.LiNK.DataModels;
using Secure;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildsMenu : Menu
{
	public UnityEngine.UI.Button backBtn;

	public UnityEngine.UI.Button closeBtn;

	public UnityEngine.UI.Button createGuildBtn;

	public UnityEngine.UI.Button sortBtn;

	public TMPro.TextMeshProUGUI sortBtnTxt;

	public UnityEngine.UI.InputField searchInput;

	public UnityEngine.UI.Button goBtn;

	public GameObject content;

	public GameObject guildPanePrefab;

	public GameObject guildListSpinner;

	public GameObject noGuildsObj;

	public TMPro.TextMeshProUGUI lblTitle;

	public TMPro.TextMeshProUGUI lblSearchGuilds;

	public TMPro.TextMeshProUGUI lblGoBtn;

	public TMPro.TextMeshProUGUI lblCreateGuildBtn;

	public TMPro.TextMeshProUGUI lblEnterSearchPlaceholder;

	public TMPro.TextMeshProUGUI noGuildsTxt;

	private GuildSortOption currSortOption;

	/// <summary>
	/// One entry per sort option, indexed by the enum value; default(DateTime) marks a mode as
	/// never synced, so the first display of each mode forces an update.
	/// </summary>
	private List<DateTime> lastSyncTimeForSortOption = new List<DateTime>();

	private static int minsUntilNextSync = 1;

	private void Awake()
	{
		Localization localization = Localization.Instance;
		lblTitle.text = localization.GetText("GuildsDlg.Title");
		lblSearchGuilds.text = localization.GetText("GuildsDlg.SearchGuilds");
		lblGoBtn.text = localization.GetText("GuildsDlg.GoBtn");
		lblCreateGuildBtn.text = localization.GetText("GuildsDlg.CreateGuildBtn");
		lblEnterSearchPlaceholder.text = localization.GetText("GuildsDlg.EnterSearch");
		noGuildsTxt.text = localization.GetText("GuildShop.Loading");
		backBtn.onClick.AddListener(BackClicked);
		closeBtn.onClick.AddListener(BackClicked);
		sortBtn.onClick.AddListener(SortClicked);
		goBtn.onClick.AddListener(SearchClicked);
		createGuildBtn.onClick.AddListener(CreateGuildClicked);
		for (int i = 0; i < 3; i++)
		{
			lastSyncTimeForSortOption.Add(default(DateTime));
		}
		// Children left in content are destroyed so that ListGuilds starts with only the panes it
		// created itself.
		foreach (Transform item in content.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	public override void BackClicked()
	{
		Close();
	}

	public void Close()
	{
		Hide();
	}

	public void Open()
	{
		Show();
		SetUserView();
		DisplayGuilds();
	}

	private void SetUserView()
	{
		if (PlayerProfile.Instance.guildData.guildID == null)
		{
			createGuildBtn.gameObject.SetActive(value: true);
			backBtn.gameObject.SetActive(value: false);
			closeBtn.gameObject.SetActive(value: true);
			// Only players without a guild are reset to OpenToJoin; players in a guild keep the
			// last sort mode they used.
			currSortOption = GuildSortOption.OpenToJoin;
		}
		else
		{
			createGuildBtn.gameObject.SetActive(value: false);
			backBtn.gameObject.SetActive(value: true);
			closeBtn.gameObject.SetActive(value: false);
		}
	}

	private void SortClicked()
	{
		// Cycles TopRanking, OpenToJoin, ApplyToJoin: from ApplyToJoin (2) the increment reaches
		// Max (3) and wraps to TopRanking (0).
		currSortOption++;
		if (currSortOption == GuildSortOption.Max)
		{
			currSortOption = GuildSortOption.TopRanking;
		}
		DisplayGuilds();
	}

	private void DisplayGuilds()
	{
		guildListSpinner.SetActive(value: true);
		sortBtnTxt.text = getSortDescription();
		bool forceUpdate = false;
		// For a mode last synced at time t, a call at t+30s passes forceUpdate false, while a call
		// at t+90s forces an update and records the new time.
		if (lastSyncTimeForSortOption[(int)currSortOption] + TimeSpan.FromMinutes(minsUntilNextSync) < TimeUtils.ServerTimeUTC)
		{
			forceUpdate = true;
			lastSyncTimeForSortOption[(int)currSortOption] = TimeUtils.ServerTimeUTC;
		}
		if (currSortOption == GuildSortOption.TopRanking)
		{
			// The top-ranking path ignores forceUpdate, and its result is reordered by descending
			// prestige before display.
			GuildController.guildSystem.GetTop100Guilds(delegate(List<Guild> guilds)
			{
				if (guildListSpinner != null)
				{
					guildListSpinner.SetActive(value: false);
				}
				if (guilds != null)
				{
					guilds = guilds.OrderByDescending((Guild o) => o.prestige).ToList();
				}
				ListGuilds(guilds);
			});
			return;
		}
		// ApplyToJoin requests guilds that need approval; OpenToJoin requests open guilds.
		GuildStatus guildStatus = ((currSortOption != GuildSortOption.ApplyToJoin) ? GuildStatus.Open : GuildStatus.OpenWithApproval);
		GuildController.guildSystem.ListGuilds(forceUpdate, new List<GuildStatus>
		{
			guildStatus
		}, orderDescending: false, delegate(List<Guild> guilds)
		{
			if (guildListSpinner != null)
			{
				guildListSpinner.SetActive(value: false);
			}
			ListGuilds(guilds);
		});
	}

	private string getSortDescription()
	{
		string sortBy = Localization.Instance.GetText("GuildsDlg.SortBy");
		return currSortOption switch
		{
			GuildSortOption.TopRanking => sortBy + "\n" + Localization.Instance.GetText("GuildsDlg.SortByTopRanking"), 
			GuildSortOption.OpenToJoin => sortBy + "\n" + Localization.Instance.GetText("GuildsDlg.SortByOpenToJoin"), 
			GuildSortOption.ApplyToJoin => sortBy + "\n" + Localization.Instance.GetText("GuildsDlg.SortByApplyToJoin"), 
			_ => sortBy + "\nundefined method", 
		};
	}

	public void ListGuilds(List<Guild> guilds)
	{
		// Hiding every pane also shows the placeholder, which stays visible with the no-guilds
		// message when the list is empty.
		ClearGuildList();
		if (guilds == null || guilds.Count == 0)
		{
			noGuildsTxt.text = Localization.Instance.GetText("GuildsDlg.NoGuildFound");
			return;
		}
		int index = 0;
		foreach (Guild guild in guilds)
		{
			// Under ApplyToJoin, guilds whose pending list is full are skipped; index still
			// advances, so that guild's pane slot stays hidden.
			if (currSortOption == GuildSortOption.ApplyToJoin && guild.numMembersPending >= Guild.maxPendingMembers)
			{
				index++;
				continue;
			}
			GuildPane guildPane;
			// Existing panes are reused by position, and only the extra ones needed are
			// instantiated, so panes and their click subscriptions are never duplicated.
			if (index < content.transform.childCount)
			{
				guildPane = content.transform.GetChild(index).gameObject.GetComponent<GuildPane>();
				guildPane.gameObject.SetActive(value: true);
			}
			else
			{
				guildPane = CreatePane();
			}
			// Only TopRanking shows a rank, the 1-based position in the prestige-sorted list (the
			// third guild gets 3); other modes pass 0.
			guildPane.Init(guild, (currSortOption == GuildSortOption.TopRanking) ? (index + 1) : 0);
			index++;
		}
		noGuildsObj.SetActive(value: false);
	}

	private GuildPane CreatePane()
	{
		GameObject paneObject = UnityEngine.Object.Instantiate(guildPanePrefab);
		paneObject.transform.SetParent(content.transform, worldPositionStays: false);
		GuildPane guildPane = paneObject.GetComponent<GuildPane>();
		// Each pane subscribes once, when it is created; reuse in ListGuilds keeps exactly one
		// handler per pane.
		guildPane.GuildPaneClickedEvent += GuildPaneClicked;
		return guildPane;
	}

	public void ClearGuildList()
	{
		foreach (Transform item in content.transform)
		{
			item.gameObject.SetActive(value: false);
		}
		noGuildsObj.SetActive(value: true);
		noGuildsTxt.text = Localization.Instance.GetText("GuildShop.Loading");
	}

	private void GuildPaneClicked(GuildPane pane, Guild guild)
	{
		// The cast to object makes this a reference comparison with the guild object that the
		// guild system returns for the player's guild ID.
		if ((object)GuildController.guildSystem.GetGuildForID(PlayerProfile.Instance.guildData.guildID) == guild)
		{
			Close();
		}
		else
		{
			Menus.Instance.otherGuildMenu.Open(guild);
		}
	}

	private void SearchClicked()
	{
		string searchText = searchInput.text.Trim();
		if (searchText.Length == 0)
		{
			return;
		}
		// Each whitespace-separated word becomes its own name term, so "red fox" gives "name:red~
		// name:fox~ ".
		string[] words = searchText.Split();
		string query = string.Empty;
		foreach (string word in words)
		{
			query = query + "name:" + word + "~ ";
		}
		if (guildListSpinner != null)
		{
			guildListSpinner.SetActive(value: true);
		}
		GuildController.guildSystem.SearchGuilds(query, delegate(List<Guild> guilds)
		{
			guildListSpinner.SetActive(value: false);
			ListGuilds(guilds);
		});
	}

	private void CreateGuildClicked()
	{
		Menus.Instance.createGuildDialog.Open();
	}

	private enum GuildSortOption
	{
		TopRanking = 0,
		OpenToJoin = 1,
		ApplyToJoin = 2,
		Max = 3
	}
}
