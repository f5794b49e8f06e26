using System;
using Newtonsoft.Json.Linq;
using Renromex.LiNK;
using Secure;

/// <summary>
/// One player of a guild as the guild's channel on the account service tells it: the member's
/// rank (set when a guild is created, joined, applied to or left) and the info each member
/// publishes about themselves (SavePlayerInfo: name, keeper level, prestige, last time online).
/// </summary>
public class GuildMember
{
	public const string RankLeader = "leader";
	public const string RankMember = "member";
	public const string RankPending = "pending";
	public const string RankLeft = "left";

	public string linkID;
	public string displayName = string.Empty;
	public string rank;
	public int lordLevel;
	public int prestige;
	public DateTime lastOnline;

	public delegate void GuildMemberInfoChangedEventHandler();
	public event GuildMemberInfoChangedEventHandler GuildMemberInfoChangedEvent;

	public bool IsLeader()
	{
		return rank == RankLeader;
	}

	public bool IsJoinPending()
	{
		return rank == RankPending;
	}

	public bool IsInGuild()
	{
		return rank == RankLeader || rank == RankMember;
	}

	/// <summary>
	/// Applies one message of the guild's channel: a rank when it has one, and the info it carries.
	/// </summary>
	public void Apply(JObject record)
	{
		if (record["rank"] != null)
		{
			rank = (string)record["rank"];
		}
		if (record["displayName"] != null)
		{
			displayName = (string)record["displayName"];
			lordLevel = (int)record["lordLevel"];
			prestige = (int)record["prestige"];
			lastOnline = TimeUtils.DateTimeFromEpochTime((double)record["lastOnline"]);
			if (GuildMemberInfoChangedEvent != null)
			{
				GuildMemberInfoChangedEvent();
			}
		}
	}

	/// <summary>
	/// The signed-in player's info as a message of a guild channel, with a rank when one is given.
	/// </summary>
	public static JObject PlayerRecord(LiNKAccount account, string rank)
	{
		JObject record = new JObject();
		record["linkID"] = account.ID;
		if (rank != null)
		{
			record["rank"] = rank;
		}
		record["displayName"] = account.DisplayName;
		record["lordLevel"] = (int)PlayerProfile.Instance.lordLevel;
		record["prestige"] = PlayerProfile.Instance.heroBattleData.GetPrestige();
		record["lastOnline"] = TimeUtils.EpochTimeFromDateTime(TimeUtils.ServerTimeUTC);
		return record;
	}

	/// <summary>
	/// Publishes the player's info to their guild; nothing while they are in no guild or not
	/// signed in.
	/// </summary>
	public static void SavePlayerInfo()
	{
		if (PlayerProfile.Instance == null || PlayerProfile.Instance.guildData == null || PlayerProfile.Instance.guildData.guildID == null)
		{
			return;
		}
		LiNKAccount account = TKProfileService.getSingleton().Player.LiNKAccount;
		if (account == null)
		{
			return;
		}
		GuildController.guildSystem.Publish(Guild.MembersChannel(PlayerProfile.Instance.guildData.guildID), PlayerRecord(account, null), delegate(string error) {
			if (error != null)
			{
				UnityEngine.Debug.LogWarning("Could not save guild member info: " + error);
			}
		});
	}
}
