using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Secure;

/// <summary>
/// Finds, lists and creates guilds on the account service. Guilds are kept on its pub/sub
/// channels: the "guilds" channel holds each guild's info records, and each guild's own
/// channel its members' records (see Guild). Each guild is one Guild object, so screens can
/// compare them.
/// </summary>
public class GuildSystem
{
	public const string GuildsChannel = "guilds";

	const long keepUntilReplaced = 0;
	const int noMessageLimit = 0;
	const int topGuildsCount = 100;

	Dictionary<string, Guild> guilds = new Dictionary<string, Guild>();
	bool guildsLoaded;

	public Guild GetGuildForID(string guildID)
	{
		Guild guild = null;
		if (guildID != null)
		{
			guilds.TryGetValue(guildID, out guild);
		}
		return guild;
	}

	/// <summary>
	/// The guild with this id, made if it isn't known yet (its info comes with LoadInfo).
	/// </summary>
	public Guild GetOrAddGuild(string guildID)
	{
		Guild guild = GetGuildForID(guildID);
		if (guild == null)
		{
			guild = new Guild(guildID);
			guilds[guildID] = guild;
		}
		return guild;
	}

	static LiNKAccount Account
	{
		get { return TKProfileService.getSingleton().Player.LiNKAccount; }
	}

	/// <summary>
	/// All records of a channel, oldest first. The callback gets (error, records).
	/// </summary>
	public void Read(string channel, System.Action<string, List<JObject>> callback)
	{
		if (Account == null)
		{
			callback("not signed in", null);
			return;
		}
		Account.PubSub_Global_Read.Call(channel, delegate(HttpError error, PubSubChannelModel response) {
			if (error != null)
			{
				callback(error.ToString(), null);
				return;
			}
			List<JObject> records = new List<JObject>();
			foreach (PubSubMessageModel message in response.messages.OrderBy(m => m.createdAt))
			{
				try
				{
					records.Add(JObject.Parse(message.messageData.payload));
				}
				catch (JsonException)
				{
					UnityEngine.Debug.LogWarning("Skipping unreadable guild record on " + channel);
				}
			}
			callback(null, records);
		}, 0L);
	}

	/// <summary>
	/// Adds a record to a channel. The callback gets the error, or null.
	/// </summary>
	public void Publish(string channel, JObject record, System.Action<string> callback)
	{
		if (Account == null)
		{
			callback("not signed in");
			return;
		}
		Account.PubSub_Global_Send.Call(new string[] { channel }, record.ToString(Formatting.None), delegate(HttpError error, bool response) {
			callback(error == null ? null : error.ToString());
		}, keepUntilReplaced, noMessageLimit);
	}

	void LoadGuilds(bool forceUpdate, System.Action<string> callback)
	{
		if (guildsLoaded && !forceUpdate)
		{
			callback(null);
			return;
		}
		Read(GuildsChannel, delegate(string error, List<JObject> records) {
			if (error != null)
			{
				callback(error);
				return;
			}
			foreach (JObject record in records)
			{
				GetOrAddGuild((string)record["guildID"]).ApplyInfo(record);
			}
			guildsLoaded = true;
			callback(null);
		});
	}

	/// <summary>
	/// Reads the guild's info and prestige again.
	/// </summary>
	public void LoadGuildInfo(Guild guild, System.Action<string> callback)
	{
		LoadGuilds(true, delegate(string error) {
			if (error != null)
			{
				callback(error);
				return;
			}
			LoadPrestige(new List<Guild> { guild }, delegate() {
				callback(null);
			});
		});
	}

	/// <summary>
	/// Members and prestige of each guild, then the callback.
	/// </summary>
	void LoadDetails(List<Guild> list, System.Action<List<Guild>> callback)
	{
		int remaining = list.Count;
		Action done = delegate() {
			remaining--;
			if (remaining == 0)
			{
				LoadPrestige(list, delegate() {
					callback(list);
				});
			}
		};
		if (list.Count == 0)
		{
			callback(list);
			return;
		}
		foreach (Guild guild in list)
		{
			guild.LoadMembers(delegate(string error) {
				done();
			}, true);
		}
	}

	/// <summary>
	/// Guild prestige is the guild's score on the active prestige event; none without one.
	/// </summary>
	void LoadPrestige(List<Guild> list, Action callback)
	{
		GameEvent prestigeEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Prestige);
		if (prestigeEvent == null || Account == null || list.Count == 0)
		{
			callback();
			return;
		}
		Account.Scores_GetRanks.Call(prestigeEvent.eventID, list.Select(g => g.guildID).ToArray(), delegate(HttpError error, RankModel[] response) {
			if (error != null)
			{
				UnityEngine.Debug.LogWarning("Could not load guild prestige: " + error);
			}
			else
			{
				foreach (RankModel rank in response)
				{
					Guild guild = GetGuildForID(rank.userID);
					if (guild != null)
					{
						guild.SetPrestige((int)Math.Max(0, rank.score));
					}
				}
			}
			callback();
		});
	}

	/// <summary>
	/// Guilds with one of the statuses, ordered by prestige. The callback gets null on an error.
	/// </summary>
	public void ListGuilds(bool forceUpdate, List<GuildStatus> statuses, bool orderDescending, System.Action<List<Guild>> callback)
	{
		LoadGuilds(forceUpdate, delegate(string error) {
			if (error != null)
			{
				callback(null);
				return;
			}
			List<Guild> list = guilds.Values.Where(g => statuses.Contains(g.status)).ToList();
			LoadDetails(list, delegate(List<Guild> loaded) {
				callback(orderDescending ? loaded.OrderByDescending(g => g.prestige).ToList() : loaded.OrderBy(g => g.prestige).ToList());
			});
		});
	}

	/// <summary>
	/// The 100 guilds with the most prestige on the active prestige event, or every guild when
	/// no such event runs. The callback gets null on an error.
	/// </summary>
	public void GetTop100Guilds(System.Action<List<Guild>> callback)
	{
		LoadGuilds(true, delegate(string error) {
			if (error != null)
			{
				callback(null);
				return;
			}
			GameEvent prestigeEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Prestige);
			if (prestigeEvent == null)
			{
				LoadDetails(guilds.Values.Take(topGuildsCount).ToList(), callback);
				return;
			}
			Account.Scores_GetTopX.Call(prestigeEvent.eventID, topGuildsCount, delegate(HttpError scoresError, ScoreModel[] response) {
				if (scoresError != null)
				{
					callback(null);
					return;
				}
				List<Guild> list = new List<Guild>();
				foreach (ScoreModel score in response)
				{
					Guild guild = GetGuildForID(score.userID);
					if (guild != null)
					{
						list.Add(guild);
					}
				}
				LoadDetails(list, callback);
			});
		});
	}

	/// <summary>
	/// Guilds whose name holds one of the query's words; the query is written as
	/// "name:word~ name:other~". The callback gets null on an error.
	/// </summary>
	public void SearchGuilds(string query, System.Action<List<Guild>> callback)
	{
		List<string> words = new List<string>();
		foreach (string term in query.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string word = term.Replace("name:", "").TrimEnd('~');
			if (word.Length > 0)
			{
				words.Add(word);
			}
		}
		LoadGuilds(true, delegate(string error) {
			if (error != null)
			{
				callback(null);
				return;
			}
			List<Guild> list = guilds.Values.Where(g => words.Exists(w => g.name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
			LoadDetails(list, callback);
		});
	}

	/// <summary>
	/// Makes a guild led by the player, who joins it. The callback gets (guild, error); the error
	/// is "name taken" when another guild has the name.
	/// </summary>
	public void CreateGuild(string name, string tagline, GuildStatus status, System.Action<Guild, string> callback)
	{
		LiNKAccount account = Account;
		if (account == null)
		{
			callback(null, "not signed in");
			return;
		}
		LoadGuilds(true, delegate(string error) {
			if (error != null)
			{
				callback(null, error);
				return;
			}
			if (guilds.Values.Any(g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)))
			{
				callback(null, "name taken");
				return;
			}
			Guild guild = new Guild(Guid.NewGuid().ToString("N"));
			guild.name = name;
			Publish(GuildsChannel, guild.InfoRecord(status, tagline), delegate(string infoError) {
				if (infoError != null)
				{
					callback(null, infoError);
					return;
				}
				guild.status = status;
				guild.tagline = tagline;
				guilds[guild.guildID] = guild;
				Publish(Guild.MembersChannel(guild.guildID), GuildMember.PlayerRecord(account, GuildMember.RankLeader), delegate(string memberError) {
					if (memberError != null)
					{
						callback(null, memberError);
						return;
					}
					PlayerProfile.Instance.guildData.SetGuildID(guild.guildID);
					guild.LoadMembers(delegate(string loadError) {
						callback(guild, null);
					}, true);
				});
			});
		});
	}
}
