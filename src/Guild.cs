using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Renromex.LiNK;
using Secure;

/// <summary>
/// A guild as the account service keeps it. Its info (name, tagline, status) is the latest
/// record for its id on the "guilds" channel; its members are the records on its own channel
/// (see GuildMember); its prestige is its score on the active prestige event's leaderboard.
/// Every change is a new record, so the latest one wins.
/// </summary>
public class Guild
{
	public const int maxPendingMembers = 10;

	public string guildID;
	public string name = string.Empty;
	public string tagline = string.Empty;
	public GuildStatus status;
	public int prestige;
	public int numMembers;
	public int numMembersPending;
	public int maxMembers;
	public List<GuildMember> members = new List<GuildMember>();

	bool membersLoaded;

	public delegate void GuildScoreChangedEventHandler();
	public event GuildScoreChangedEventHandler GuildScoreChangedEvent;

	public Guild(string guildID)
	{
		this.guildID = guildID;
		maxMembers = DataAsset.Instance.def.formulas.gameConstants.maxGuildSize;
	}

	public static string MembersChannel(string guildID)
	{
		return "guild." + guildID + ".members";
	}

	public JObject InfoRecord(GuildStatus status, string tagline)
	{
		JObject record = new JObject();
		record["guildID"] = guildID;
		record["name"] = name;
		record["tagline"] = tagline;
		record["status"] = (int)status;
		return record;
	}

	public void ApplyInfo(JObject record)
	{
		name = (string)record["name"];
		tagline = (string)record["tagline"];
		status = (GuildStatus)(int)record["status"];
	}

	public void SetPrestige(int value)
	{
		if (prestige != value)
		{
			prestige = value;
			if (GuildScoreChangedEvent != null)
			{
				GuildScoreChangedEvent();
			}
		}
	}

	public bool IsFull()
	{
		return numMembers >= maxMembers;
	}

	public string GetStatusStr()
	{
		switch (status)
		{
			case GuildStatus.Open:
				return Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Open");
			case GuildStatus.OpenWithApproval:
				return Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.JoinByRequest");
			default:
				return Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Closed");
		}
	}

	public GuildMember GetGuildLeader()
	{
		return members.Find(m => m.IsLeader());
	}

	public GuildMember GetGuildMemberForID(string linkID)
	{
		return members.Find(m => m.linkID == linkID && m.IsInGuild());
	}

	/// <summary>
	/// Reads the guild's info, its members and its prestige again.
	/// </summary>
	public void LoadInfo(System.Action<bool> callback)
	{
		GuildController.guildSystem.LoadGuildInfo(this, delegate(string error) {
			if (error != null)
			{
				callback(true);
				return;
			}
			LoadMembers(delegate(string membersError) {
				callback(membersError != null);
			}, true);
		});
	}

	/// <summary>
	/// Reads the members from the guild's channel, unless they were read before and forceUpdate
	/// is false.
	/// </summary>
	public void LoadMembers(System.Action<string> callback, bool forceUpdate)
	{
		if (membersLoaded && !forceUpdate)
		{
			callback(null);
			return;
		}
		GuildController.guildSystem.Read(MembersChannel(guildID), delegate(string error, List<JObject> records) {
			if (error != null)
			{
				callback(error);
				return;
			}
			foreach (JObject record in records)
			{
				string linkID = (string)record["linkID"];
				GuildMember member = members.Find(m => m.linkID == linkID);
				if (member == null)
				{
					member = new GuildMember();
					member.linkID = linkID;
					members.Add(member);
				}
				member.Apply(record);
			}
			members.RemoveAll(m => m.rank == null || m.rank == GuildMember.RankLeft);
			numMembers = members.FindAll(m => m.IsInGuild()).Count;
			numMembersPending = members.FindAll(m => m.IsJoinPending()).Count;
			membersLoaded = true;
			callback(null);
		});
	}

	/// <summary>
	/// Joins an open guild, or applies to one that approves its members. The callback gets
	/// (error, guildFull).
	/// </summary>
	public void JoinGuild(System.Action<bool, bool> callback)
	{
		LiNKAccount account = TKProfileService.getSingleton().Player.LiNKAccount;
		if (account == null || status == GuildStatus.CLOSED)
		{
			callback(true, false);
			return;
		}
		LoadMembers(delegate(string error) {
			if (error != null)
			{
				callback(true, false);
				return;
			}
			if (IsFull())
			{
				callback(true, true);
				return;
			}
			bool pending = status == GuildStatus.OpenWithApproval;
			GuildController.guildSystem.Publish(MembersChannel(guildID), GuildMember.PlayerRecord(account, pending ? GuildMember.RankPending : GuildMember.RankMember), delegate(string publishError) {
				if (publishError != null)
				{
					callback(true, false);
					return;
				}
				if (pending)
				{
					Singleton<AnalyticsManager>.singleton.ApplyToJoinGuild(guildID, PlayerProfile.Instance.lordLevel);
				}
				else
				{
					Singleton<AnalyticsManager>.singleton.JoinGuild(guildID, PlayerProfile.Instance.lordLevel);
				}
				PlayerProfile.Instance.guildData.SetGuildID(guildID, pending);
				LoadMembers(delegate(string reloadError) {
					callback(false, false);
				}, true);
			});
		}, true);
	}

	/// <summary>
	/// Leaves the guild, or withdraws the application. The callback gets true on an error.
	/// </summary>
	public void LeaveGuild(System.Action<bool> callback)
	{
		LiNKAccount account = TKProfileService.getSingleton().Player.LiNKAccount;
		if (account == null)
		{
			callback(true);
			return;
		}
		GuildController.guildSystem.Publish(MembersChannel(guildID), GuildMember.PlayerRecord(account, GuildMember.RankLeft), delegate(string error) {
			if (error != null)
			{
				callback(true);
				return;
			}
			Singleton<AnalyticsManager>.singleton.LeaveGuild(guildID);
			LoadMembers(delegate(string reloadError) {
				callback(false);
			}, true);
		});
	}

	/// <summary>
	/// Changes who may join and the guild's message. The callback gets the error, or null.
	/// </summary>
	public void ChangeInfo(GuildStatus status, string tagline, System.Action<string> callback)
	{
		GuildController.guildSystem.Publish(GuildSystem.GuildsChannel, InfoRecord(status, tagline), delegate(string error) {
			if (error == null)
			{
				this.status = status;
				this.tagline = tagline;
			}
			callback(error);
		});
	}
}
