/*
 * Runs tower PvP over remote account services: it hosts the player's tower as a matchmaking match
 * with its layout saved to storage, finds and joins another player's tower to attack, and
 * exchanges battle results over per-player pub/sub channels. The attacker posts each result to the
 * host's channel in AttackComplete, and the host collects them later in CheckForDefenseHistory.
 * The remote calls are asynchronous, and each public method reports back only through the
 * delegates it is given. The chained callbacks read and write the shared data object, which holds
 * the match ID, the bucket, the histories and the read cursor.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using UnityEngine;
using Renromex.LiNK.Actions;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Storage;
using Renromex.LiNK.Matchmaking;
using Renromex.Players;
using Renromex.Players.Caching;
using Renromex.Players.Utils;
using Renromex.Players.Downloading;
using Renromex.Framework.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine.Networking;
using Secure;

[System.Serializable]
public class TowerPVP
{
	public delegate void AttackTowerDelegate(TowerSessionData sessionData);
	public delegate void CompleteDelegate();
	public delegate void DefenseHistoryDelegate(List<BattleHistory> history, LootSet rewards);
	public delegate void ErrorDelegate(string msg);

	/// <summary>
	/// Persistent PvP state that every method shares and that the async callbacks change; when the
	/// constructor receives null, this is the pvpData of the PlayerProfile singleton's tower.
	/// </summary>
	public TowerPVPData data = null;
	public bool canAttackOwnTower = false;
	TKProfile profile = null;
	const float CACHE_TIME_MINUTES = 10.0f; //Ninja cloud, sometimes goes 20-40mins without deleteing cached items
	/// <summary>
	/// Storage key under which the host saves its layout and under which attackers download another
	/// player's layout, so both sides depend on the same name.
	/// </summary>
	static string TowerStorageName = "TowerData";
	/// <summary>
	/// Static, so all instances share one download cache; MatchJoinned fetches tower layouts
	/// through it, passing CACHE_TIME_MINUTES as the lifetime argument.
	/// </summary>
	static Cache cache = new PromiseCache();


	/// <summary>
	/// Stores the collaborators and, when an account is present, points data.pubSubChannelName at
	/// this player's own channel, which CheckForDefenseHistory reads.
	/// </summary>
	public TowerPVP(TKProfile profile, TowerPVPData data = null, bool canAttackOwnTower = false)
	{
		if (data == null)
			data = PlayerProfile.Instance.tower.pvpData;
		this.data = data;
		this.profile = profile;
		this.canAttackOwnTower = canAttackOwnTower;

		//hack due to parameters only being availble at runtime
		if (profile.LiNKAccount != null)
			this.data.pubSubChannelName = GetPubSubChannelName(profile.LiNKAccount.ID);
	}

	/// <summary>
	/// Builds a channel name from the app ID, a colon and the given account ID, so app "42" and ID
	/// "abc" give "42:abc". The same format is used for the player's own channel and for a host's
	/// channel.
	/// </summary>
	public string GetPubSubChannelName(string linkID)
	{
		PlayerServiceComponent tkProfileService = (PlayerServiceComponent)NKDontDestroySingleton<TKProfileService>.getSingleton();
		string channel = tkProfileService.ApiParameters.AppID + ":" + linkID;
		return channel;
	}
							
	/// <summary>
	/// Scores a finished attack. The attacker's delta depends on the defender levels beaten and on
	/// the win; the host's delta depends on its total defending levels and on the host having won,
	/// which is the inverse of attackerWon. It records the attack locally, posts the host's result
	/// and returns only the attacker's delta.
	/// </summary>
	public int AttackComplete(bool attackerWon, int hostTrophies, int userTrophies, string hostLinkID, string hostName, int hostKeeperLevel, BReplay replayData)
	{
		string serializedReplay = replayData.Serialize();

		TowerDef towerDef = PlayerProfile.Instance.data.def.tower;
		int clientTrophyDelta = towerDef.CalcAttackTowerTrophies(replayData.totalDefeatedDefenderLevels, attackerWon);
		int defendingLevelCount =  replayData.p2Data.CalcTotalLevelForAllStages();
		int hostTrophyDelta = towerDef.CalcDefendTowerTrophies(defendingLevelCount, !attackerWon);

		Debug.Log ("AttackComplete(): attackerWon:" + attackerWon + ", totalDefeatedDefenderLevels:" + replayData.totalDefeatedDefenderLevels + ", clientTrophyDelta:" + clientTrophyDelta + "totalDefeatedAttackerLevels:" + replayData.totalDefeatedAttackerLevels + ", hostTrophyDelta:" + hostTrophyDelta);

		data.AddAttackResultHistory(replayData.enableReplay, attackerWon, hostLinkID, hostName, hostKeeperLevel, clientTrophyDelta, clientTrophyDelta, serializedReplay); //TK-2440, let defender earn lesser trophies for defending.
		PostAttackComplete(hostLinkID, attackerWon, hostTrophyDelta, serializedReplay, replayData.enableReplay);

		return clientTrophyDelta; //Return the vanguard's trophies earned in this AttackComplete session. The host will earn the equivalent trophies, too (TK-2640)
	}

	/// <summary>
	/// Sends a defence-result record to the host's channel with won inverted and with this player's
	/// ID, name and lord level as the opponent; the host picks it up in CheckForDefenseHistory. The
	/// send's outcome is not read here.
	/// </summary>
	void PostAttackComplete(string hostLinkID, bool attackerWon, int hostTrophyDelta, string replay, bool enableReplay)
	{

		string hostChannel = GetPubSubChannelName(hostLinkID);
		BattleHistory result = TowerPVPData.CreateDefenceResultHistory(enableReplay, !attackerWon, profile.LiNKAccount.ID, profile.LiNKAccount.DisplayName, (int)PlayerProfile.Instance.lordLevel, hostTrophyDelta, hostTrophyDelta, replay); //TK-2440, let defender earn lesser trophies for defending.
		string json = result.Serialize();
		
		profile.LiNKAccount.PubSub_Global_Send.Call(new string[]{hostChannel},  json, (pubSubError, response)=>
		{
		}, data.pubSubExpiresInTicks, 1000);
	}

	/// <summary>
	/// Reads the messages posted to this player's channel since data.historyLastPubSubReadTicks,
	/// turns each into a defence history entry plus rewards, then saves the profile. The delegate
	/// receives (null, null) when there is no account, no match ID is set, or the read fails.
	/// </summary>
	public void CheckForDefenseHistory(DefenseHistoryDelegate defenseHistoryDelegate)
	{
		if (profile.LiNKAccount == null || !data.IsMatchIDSet() )
		{
			defenseHistoryDelegate(null, null);
			return;
		}

		profile.LiNKAccount.PubSub_Global_Read.Call(data.pubSubChannelName,  (error, response) =>
		{
			if(error != null)
			{
				defenseHistoryDelegate(null, null);
				return;
			}

			List<BattleHistory> newDefenseHistory = new List<BattleHistory>();

			LootSet updatedRewards = new LootSet(false, AnalyticsManager.LootSources.Tower);
			List<Hero> heroesInTower = PlayerProfile.Instance.tower.GetHeroesInTower();
			// Trophies and prestige from every message are added whether the defence was won or
			// lost; only won defences roll the hero rewards below.
			foreach(PubSubMessageModel message in response.messages)
			{
				BattleHistory defenseResult = BattleHistory.Deserialize(message.messageData.payload);

				updatedRewards.AddTowerTrophies(defenseResult.currencyGained);
				updatedRewards.AddPrestige(defenseResult.currency2Gained);
				// Heroes are tried in tower order, and the first one whose roll succeeds gets one
				// soul stone, which ends the rolls. Rarer heroes have lower odds, from 0.1 for
				// Epic to 0.5 for Common, and any other rarity keeps p at 0.
				if (defenseResult.won && heroesInTower.Count > 0)
				{
					UnitCode unitCode = UnitCode.None;
					foreach (var h in heroesInTower)
					{
						float p = 0;
						switch (h.Rarity)
						{
							case Rarity.Epic:
								p = .1f;
								break;
							case Rarity.SuperRare:
								p = .2f;
								break;
							case Rarity.Rare:
								p = .3f;
								break;
							case Rarity.Uncommon:
								p = .4f;
								break;
							case Rarity.Common:
								p = .5f;
								break;
						}
						// Example: a Rare hero has p = 0.3, so a roll of 0.25 awards its soul
						// stone, while a roll of 0.6 moves on to the next hero.
						if (UnityEngine.Random.Range(0f, 1f) <= p)
						{
							unitCode = h.unitCode;
							updatedRewards.AddSoulStone(unitCode, 1);
							break;
						}
					}
					// With two or more heroes, every hero whose unit code differs from the stone
					// winner's gets a skill scroll. If no stone dropped, unitCode is still None,
					// so each hero not coded None gets one. A lone hero never gets a scroll.
					if (heroesInTower.Count > 1)
					{
						for (int i = 0; i < heroesInTower.Count; i++)
						{
							if (heroesInTower[i].unitCode != unitCode)
							{
								updatedRewards.AddRandomHeroSkillScroll(heroesInTower[i].unitCode, SkillScrollType.Standard, 1);
							}
						}
					}
				}

				newDefenseHistory.Add(defenseResult);
				data.AddDefenceResultHistory(defenseResult);
			}
		
			// Moves the read cursor to the newest message time before saving, so the next read
			// starts after the messages handled here.
			data.historyLastPubSubReadTicks = response.latestMessageCreatedAt;
			profile.Save();

			defenseHistoryDelegate(newDefenseHistory, updatedRewards);
		}, data.historyLastPubSubReadTicks );
	}

	/// <summary>
	/// Brings the hosted match up to date. Without a match ID it creates one. With a match ID,
	/// data.debugUsePurge2 decides the path: either the match is removed and a new one is created,
	/// or it is purged, moved to the right bucket if needed, and the layout is re-uploaded.
	/// </summary>
	public void RefreshHost(bool basicPurge, CompleteDelegate completeDelegate, ErrorDelegate errorDelegate)
	{
		Debug.Log("RefreshHost(basicPurge:" + basicPurge + ",existingMatchID:" + data.hostedMatchID +",bucket:"+ data.bucketName +")");

		// When the tower has no units or HasHacked is set, any hosted match is removed and its ID
		// cleared, and the method returns without calling either delegate.
		if (!PlayerProfile.Instance.tower.HasUnits() || PlayerProfile.Instance.HasHacked)
		{
			Debug.Log ("RefreshHost(). No units");
			if (!string.IsNullOrEmpty(data.hostedMatchID))
			{
				Debug.Log ("RefreshHost(). end match " + data.hostedMatchID);
				profile.LiNKAccount.Matchmaking_Remove.Call (data.hostedMatchID, (removeErr, removeResponse) => {
				});
				data.hostedMatchID = string.Empty;
			}
			return;
		}


		if (data.hostedMatchID != string.Empty)
		{
			if (!data.debugUsePurge2)
			{
				Debug.Log ("Debug: Create new Match");
				profile.LiNKAccount.Matchmaking_Remove.Call(data.hostedMatchID, (error, response) =>
				{
					if (error != null)
					{
						errorDelegate(error.ToString());
						return;
					}

					CreateMatch(completeDelegate, errorDelegate);
				});

				return;
			}

			Debug.Log("Matchmaking_Purge(matchID:"+data.hostedMatchID+",bucket:"+data.bucketName+")");
			// Purge keeps the match ID. A NotFound error means the match no longer exists, so a
			// new one is created instead of reporting an error.
			profile.LiNKAccount.Matchmaking_Purge.Call(data.hostedMatchID, (error,response)=>
			{
				if(error != null)
				{
					Debug.Log ("Matchmaking_Purge error(matchID:"+data.hostedMatchID+", error:"+error);
					if ( error.Level == Renromex.LiNK.Errors.HttpError.ErrorLevel.NotFound )
					{
						CreateMatch(completeDelegate, errorDelegate);
					}
					else
					{
						errorDelegate (error.ToString ());
					}
					return;
				}

				// The bucket depends on data.CanAttackTower(). If it has changed since hosting,
				// the match is migrated first, the new bucket is stored only after migration
				// succeeds, and then the layout is uploaded.
				string newBucketName = TowerBuckets.GetTowerBucketName(data.CanAttackTower());
				if (data.bucketName != newBucketName)
				{
					Debug.Log("Matchmaking_Migrate(matchID:"+data.hostedMatchID+", bucket:"+data.bucketName +"=>"+newBucketName);
					//key: matchID, oldBucket, newBucket
					profile.LiNKAccount.Matchmaking_Migrate.Call(data.hostedMatchID, data.bucketName, newBucketName, delegate(Renromex.LiNK.Errors.HttpError migrateError, bool migrateResponse) 
					{
						//response: migrated boolean
						if (migrateError != null)
						{
							errorDelegate("Failed to migrate. " + migrateError);
							return;
						}

						data.bucketName = newBucketName;
						UploadNewTowerLayout(completeDelegate, errorDelegate);
					});
					return;
				}
					
				Debug.Log("Refresh host: purge complete " + data.hostedMatchID);
				UploadNewTowerLayout(completeDelegate, errorDelegate);
			});
			return;
		}
		
		CreateMatch(completeDelegate, errorDelegate);
	}

	/// <summary>
	/// Host lifetime in milliseconds, computed as hostTowerDays times TowerDef.MillisPerDay. Both
	/// are cast to long first so the product is computed in 64 bits; for 3 days the result is 3 ×
	/// MillisPerDay.
	/// </summary>
	long CalcTowerActiveDuration()
	{
		return (long) SKUSettings.Instance.towerSettings.hostTowerDays * (long)TowerDef.MillisPerDay;
	}

	/// <summary>
	/// Re-saves the current layout under TowerStorageName for an already hosted match; it stops
	/// without calling completeDelegate once CreateTowerStorageData has reported an empty layout.
	/// </summary>
	void UploadNewTowerLayout(CompleteDelegate completeDelegate, ErrorDelegate errorDelegate)
	{
		Debug.Log("UploadNewTowerLayout " + data.hostedMatchID);
		TowerStorageData towerStorageData = CreateTowerStorageData(errorDelegate);
		if (towerStorageData == null)
			return;

		string towerStoragePlainJson = JsonConvert.SerializeObject(towerStorageData);

		long towerActiveDuration = CalcTowerActiveDuration();

		profile.LiNKAccount.Storage_Save.Call(TowerStorageName, towerStoragePlainJson, 
			(storageError, storageResponse) =>
			{
				if (storageError != null)
				{
					errorDelegate("Unable to save tower data " + storageError.ToString());
				}
				else
				{
					completeDelegate();
				}
			}, true, true, false, false, false,  3600000, "plain","text/plain");
	}

	/// <summary>
	/// Snapshots the tower for upload: trophies, display name, lord level and the Normal-difficulty
	/// stages built from the tower's test adventure. When there are no stages it calls
	/// errorDelegate and returns null, so callers must check for null and stop.
	/// </summary>
	TowerStorageData CreateTowerStorageData(ErrorDelegate errorDelegate)
	{
		AdventureDef towerAdvDef = PlayerProfile.Instance.tower.CreateTestTowerAdventure (DataAsset.Instance);
		TowerStorageData towerData = new TowerStorageData();
		towerData.towerTrophies = data.trophies;
		towerData.hostName = profile.LiNKAccount.DisplayName;
		towerData.stages = towerAdvDef.CreateStages(Difficulty.Normal);
		if (towerData.stages.Count == 0)
		{
			errorDelegate("Unable to upload tower (no stages found)");
			return null;
		}
		towerData.lordLevel = (int) PlayerProfile.Instance.lordLevel;

		towerData.towerTrophies = data.trophies;

		return towerData;
	}

	/// <summary>
	/// Hosts a fresh match. It saves the layout first, and only when that succeeds does it create
	/// the match in the bucket from GetTowerBucketName(true), with the host ID as metadata;
	/// attackers later read that back as data.hostID.
	/// </summary>
	void CreateMatch(CompleteDelegate completeDelegate, ErrorDelegate errorDelegate)
	{
		Debug.Log ("CreateMatch. Old host id: " + data.hostedMatchID);

		string bucketName = TowerBuckets.GetTowerBucketName(true);
		object metaData = new { hostID = profile.LiNKAccount.ID };

		AdventureDef towerAdvDef = PlayerProfile.Instance.tower.CreateTestTowerAdventure (DataAsset.Instance);

		TowerStorageData towerData = CreateTowerStorageData(errorDelegate);
		if (towerData == null)
			return;


		string towerStoragePlainJson = Newtonsoft.Json.JsonConvert.SerializeObject(towerData);

		//TK-2638: cache plain json if possible.
		long towerActiveDuration = CalcTowerActiveDuration();
		profile.LiNKAccount.Storage_Save.Call (TowerStorageName, towerStoragePlainJson, 
			(storageError, response) =>
			{
				if (storageError != null)
				{
					errorDelegate ("Unable to save tower data " + storageError.ToString());
					return;
				} 

				Debug.Log("Matchmaking_Create(bucketName:"+bucketName+", maxAttacks:"+data.maxAttacks+", expiresIn:" + towerActiveDuration+")");
				profile.LiNKAccount.Matchmaking_Create.Call (bucketName, data.maxAttacks, metaData, (error, game)
					=>
					{

						if (error != null)
						{
							errorDelegate ("Failed to create match: " + error);
						}
						else
						{
							// The match ID and bucket are recorded only after creation succeeds,
							// and the profile is force-saved right away so the new ID is kept.
							data.hostedMatchID = game.matchID;
							data.bucketName = bucketName;
							Debug.Log("Match Created: " +data.hostedMatchID +". expiresIn:" +towerActiveDuration );
							PlayerProfile.Instance.Save(true);//TK-2845: Force save to prevent NOT_SAVED when user quit pressed
							completeDelegate();
						}

					}, towerActiveDuration, false/*join match (doesn't count player to host count)*/  );
			},true, true, false, false, false, 3600000, "plain","text/plain");
	}

	/// <summary>
	/// Joins the given match by ID without searching; when data.debugAlwaysAttackOwnTower is set,
	/// it skips the call and reports completion immediately.
	/// </summary>
	public void BasicJoin(string matchID, CompleteDelegate complete, ErrorDelegate errorDelegate)
	{
		
		long leaveMatchIn;
		// leaveMatchIn is 1 when data.debugUsePurge2 is set and otherwise equals the tower active
		// duration.
		if (data.debugUsePurge2)
			leaveMatchIn = 1;// short match expiration (1ms);
		else
			leaveMatchIn = CalcTowerActiveDuration();

		long towerActiveDuration = CalcTowerActiveDuration();

		if (data.debugAlwaysAttackOwnTower)
		{
			Debug.Log("Skip (attack own tower): BasicJoin(matchID:" + matchID 
			          + ", maxAttacks:" + data.maxAttacks
			          + ", expiresIn:" + towerActiveDuration
			          + ", leaveMatchIn:" + leaveMatchIn
			          +")");
			complete ();
			return;
		}

		Debug.Log("BasicJoin(matchID:" + matchID 
		          + ", maxAttacks:" + data.maxAttacks
		          + ", expiresIn:" + towerActiveDuration
		          + ", leaveMatchIn:" + leaveMatchIn //join match instantly timeout
		          +")");
		profile.LiNKAccount.Matchmaking_Join.Call(matchID, data.maxAttacks, (error, game)=>
		                                          {
			if (error == null)
			{
				Debug.Log("BasicJoin Complete:" + game.matchID  + ", maxPlayers:" + game.maxPlayers + ", playerCount:" +game.playerCount + ", playerLocalID:" + game.playerLocalID);
				complete();
			}
			else
			{
				errorDelegate (error.ToString ());
			}
		}, towerActiveDuration, leaveMatchIn);

	}

	/// <summary>
	/// Searches the buckets for any open match, skipping the IDs from data.GetExcludeMatchIDs(),
	/// and joins the first result through JoinMatch. In debug own-tower mode it goes straight to
	/// the hosted match.
	/// </summary>
	public void AttackTower(AttackTowerDelegate attackTowerDelegate, ErrorDelegate errorDelegate)
	{
		//retrun first match found, don't check for biggest newest etc
		 string[] buckets = TowerBuckets.GetBucketNames (data.debugUseBuckets2);
		int maxPlayers = data.maxAttacks;
		object criteria = new {  };

		int maxRetries = 3;
		int retryDelay = 25;
		string[] excludeMatchIDs = data.GetExcludeMatchIDs ();

		if (data.debugAlwaysAttackOwnTower)
		{
			Debug.Log("Attack own tower: " + data.hostedMatchID);
			JoinMatch(data.hostedMatchID, new string[]{}, attackTowerDelegate, errorDelegate);
			return;
		}

		//attack specific tower in the lowest, if not found, look for an more recent tower
		Debug.Log("Matchmaking_Find(Buckets: "+string.Join(",", buckets)+", maxPlayers:"+maxPlayers+", maxRetries:"+maxRetries+", retryDelay:"+retryDelay+", excludeMatchIDs:"+string.Join(",", excludeMatchIDs));
		profile.LiNKAccount.Matchmaking_Find.Call(buckets, maxPlayers, criteria, (findError, response)=>
		                                          {
			if ( findError != null )
			{
				// Network failures are passed on as the fixed text "NetworkError" rather than as
				// the error's own text.
				if (findError is Renromex.LiNK.Errors.NetworkError) //TK-2746
				{
					errorDelegate ("NetworkError");
					return;
				}


				Debug.Log("Matchmaking_Find ERROR:" + findError );
				errorDelegate(findError.ToString());
			}
			else if(response.FoundMatch == false)
			{
				Debug.Log ("Matchmaking_Find: Match not found");

				// When nothing is found and attack history exists, the history is cleared and the
				// search runs again. With no history, "Match not found" is reported.
				if (data.attackHistory.Count > 0)
				{
					data.ClearAttackHistory();
					Debug.Log ("Matchmaking_Find: Try again");
					AttackTower(attackTowerDelegate, errorDelegate);
					return;
				}

				errorDelegate("Match not found");
			}
			else
			{
				JoinMatch(response.MatchID, excludeMatchIDs, attackTowerDelegate, errorDelegate);
			}
		}, maxRetries, retryDelay, excludeMatchIDs);
	}

	/// <summary>
	/// Joins the match, leaves it at once, and then hands the match metadata to MatchJoinned. A
	/// join or leave error goes to errorDelegate and stops the chain.
	/// </summary>
	void JoinMatch(string matchID, string[] excludeMatchIDs, AttackTowerDelegate attackTowerDelegate, ErrorDelegate errorDelegate)
	{
		Debug.Log("Matchmaking_Find: Match found. join");

		long leaveMatchIn;
		if (data.debugUsePurge2)
			leaveMatchIn = 1;// short match expiration (1ms);
		else
			leaveMatchIn = CalcTowerActiveDuration();
		long towerActiveDuration = CalcTowerActiveDuration();
		if (data.debugAlwaysAttackOwnTower)
		{
			Debug.Log ("skip: JoinMatch ("+matchID+")");
			// The debug path builds metadata in the same data.hostID shape that CreateMatch
			// stores, using this player's own ID.
			string metaJson = "{ data:{hostID:\""+profile.LiNKAccount.ID+"\"}}";
			MatchJoinned(matchID, metaJson, attackTowerDelegate, errorDelegate);
			return;
		}

		Debug.Log("Matchmaking_Join(matchID:" + matchID 
		          + ", maxAttacks:" + data.maxAttacks
		          + ",  expiresIn:" + towerActiveDuration
		          + ", leaveMatchIn: " + leaveMatchIn
		          +")");
		profile.LiNKAccount.Matchmaking_Join.Call(matchID, data.maxAttacks, (joinError, game)=>
		{
			if ( joinError != null)
			{
				Debug.Log ("Join Error:" + joinError.ToString() );
				errorDelegate (joinError.ToString ());
			}
			else
			{

				Debug.Log ("Join Complete:" + matchID  + ", maxPlayers:" + game.maxPlayers + ", playerCount:" + game.playerCount + ", Exclude:" +string.Join(",", excludeMatchIDs));

				profile.LiNKAccount.Matchmaking_Leave.Call(matchID, (leaveError, leaveResponse) =>
				{
					if (leaveError == null)
					{
						Debug.Log("Matchmaking_Leave(" + matchID + ") complete (" + leaveResponse + ")");
						MatchJoinned(matchID, game.metadata.ToString(), attackTowerDelegate, errorDelegate);
					}
					else
					{
						Debug.Log("Matchmaking_Leave ERROR: " + leaveError.ToString());
						errorDelegate(leaveError.ToString());
					}
				});
			}

		}, towerActiveDuration, leaveMatchIn);
	}


	/// <summary>
	/// Resolves the host from the match metadata, then downloads and decodes the host's stored
	/// layout and builds TowerSessionData from it. It records the attack, stores the match on the
	/// player's tower and passes the session to attackTowerDelegate.
	/// </summary>
	void MatchJoinned(string matchID, string jsonMeta, AttackTowerDelegate attackTowerDelegate, ErrorDelegate errorDelegate)
	{
		//get the host.
		SimpleJSON.JSONClass parsedJson =  (SimpleJSON.JSON.Parse (jsonMeta)) as JSONClass;
		// This local named data shadows the field, which is why the field is written as this.data
		// below.
		SimpleJSON.JSONClass data =  parsedJson["data"] as JSONClass;
		string hostLinkID= data["hostID"].Value;


		TKProfile model = NKDontDestroySingleton<TKProfileService>.getSingleton ().Player;

		// The remaining steps run inside the callback of this balance call for the host; its error
		// and response are not read.
		model.LiNKAccount.Bank_GetBalances.Call(hostLinkID, new string[]{"NK_ACCDATA"}, (error,response) =>
		{
			//prevent attacking yourself and loosing
			if (hostLinkID == profile.LiNKAccount.ID && !this.canAttackOwnTower)
			{
				// A match hosted by this player is rejected unless canAttackOwnTower is set. The
				// match is removed, and the error is reported once removal returns, whatever its
				// result.
				profile.LiNKAccount.Matchmaking_Remove.Call(matchID, (removeErr, removeResponse) =>
				{
					errorDelegate("Invalid match found");
				});
				return;
			}

			NKDontDestroySingleton<TKMain> main = NKDontDestroySingleton<TKMain>.getSingleton();
			string ninjaCloudEnvironment = main.getNinjaCloudEnvironment();
			string cacheKeyHostLinkID = hostLinkID;
			string cacheKeyNickname = ninjaCloudEnvironment + ".TowerSessionData.HostNickname." + cacheKeyHostLinkID;
			bool cacheNicknameFromLink = true;

			// The download call returns a URL for the host's TowerStorageName entry, and the bytes
			// are then fetched through the shared cache.
			profile.LiNKAccount.Storage_PlayerRef_Download.Call(TowerStorageName, hostLinkID, (storageError, response) => //key
			                                                    {
				if (storageError != null)
				{
					errorDelegate("Unable to download tower data. " + storageError);
				}
				else
				{
					cache.Get<object>(response.url, (object bytes)=>
					                   {
						string jsonString = Encoding.UTF8.GetString((byte[])bytes);

						// compatible with encrypted/plain text (previously all encrypted - TK-2638)
						if (jsonString[0] != '{')
						{
							// Layouts can be stored as plain JSON or encoded. Text that does not
							// start with '{' is treated as Base64, decoded, and passed through
							// Codec.Deserialise to recover the JSON.
							byte[] steganographic = Convert.FromBase64String(jsonString);
							jsonString = Codec.Deserialise<string>(steganographic);
						}

						Renromex.LiNK.JsonUtils.JsonConverter jsonConverter = Codec.Json;
						TowerStorageData towerStorageData = jsonConverter.DeserializeObject<TowerStorageData>(jsonString);
	
						TowerSessionData sessionData = new TowerSessionData();
						sessionData.hostID = hostLinkID;

						sessionData.towerTrophies = towerStorageData.towerTrophies;
						
						sessionData.hostName = towerStorageData.hostName;
						sessionData.stages = towerStorageData.stages;
						
						sessionData.matchID = matchID;
						sessionData.lordLevel = towerStorageData.lordLevel;

						// Adds the match to the attack history, which AttackTower clears when a
						// search finds nothing. This runs before the stage check, so a tower with
						// no stages is recorded too.
						if (!this.data.debugAlwaysAttackOwnTower)
						{
							this.data.AddAttackHistory (matchID);
						}

						if (sessionData.stages.Count == 0)
						{
							errorDelegate("Invalid tower found (no stages) for player " + hostLinkID);
						} 
                        else
                        {
							// This player's own match reaches this point only when
							// canAttackOwnTower passed the first check. It is still removed and
							// rejected unless debugAlwaysAttackOwnTower is set and the ID equals
							// the currently hosted match.
							if (hostLinkID == profile.LiNKAccount.ID)
							{
								//unless we're attacking our own tower, there shouldn' be a match!
								if (!this.data.debugAlwaysAttackOwnTower || matchID != this.data.hostedMatchID)
                                {
                                    profile.LiNKAccount.Matchmaking_Remove.Call(matchID, (removeErr, removeResponse) =>
                                    {
                                        errorDelegate("Attacking own tower " + matchID + "(old data) != " + this.data.hostedMatchID + "(hosted match). Old match closed. " + (removeErr != null ? removeErr.ToString() : string.Empty) );
                                    });
									return;
                                }
								else
									Debug.Log ("Test: attack own tower");
							}

							// The session is stored on the player's tower before the delegate is
							// called.
							PlayerProfile.Instance.tower.SetTowerMatch(sessionData);

							attackTowerDelegate(sessionData);
						}
					}, errorCB: (System.Exception reason) =>
					                                             {
						errorDelegate("Unable to download tower data. " + reason);
					}, CACHE_TIME_MINUTES);

				}
			});

		});
	}
}
