/*
 * Holds the player's tower PvP state: win and loss counters, trophies, capped lists of recent
 * attack and defence results, and a one-day list of matches already attacked. Validate must run
 * first, because it attaches the owning profile and replaces null lists, and most other methods
 * dereference that profile. Most mutators end with profile.Save(false). GetExcludeMatchIDs merges
 * the hosted match ID with unexpired attack history into the IDs to skip, pruning expired entries
 * as it goes. The debug flags switch these behaviours on or off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Renromex.Game.Settings;
using System.Xml.Serialization;

namespace Secure
{
	[Serializable]
	public class TowerPVPData
	{
		public bool debugShowErrors2 = false; 

		public bool debugAlwaysAttackOwnTower = false;
		public bool debugWizardsChosenAlwaysForceRandomTeam = false;
		public bool debugExcludeOwnMatchID2 = true;
		public bool debugCheckAttackHistory2 = true;
		public bool debugUseBuckets2 = true;
		public bool debugUsePurge2 = true;

		public List<BattleHistory> attackResultHistory = null;
		public List<BattleHistory> defenceResultHistory = null;

		public int attackWins;
		public int attackLosses;

		public int defendWins;
		public int defendLosses;

		public int _trophies;

		public string pubSubChannelName;
		public long historyLastPubSubReadTicks;

		[NonSerialized, JsonIgnore, XmlIgnore]
		public Secure.PlayerProfile profile = null;

		[NonSerialized, JsonIgnore, XmlIgnore]
		public long pubSubExpiresInTicks = 604800000L;

		public List<TowerPVPAttackHistory> attackHistory =
			new List<TowerPVPAttackHistory>();


		// The session data that gets hosted
		public string hostedMatchID = string.Empty;
		public string bucketName = string.Empty;

		public TowerPVPData()
		{
		}

		/// <summary>
		/// Applies to both attackResultHistory and defenceResultHistory; once a list passes this
		/// size, its oldest entry is dropped.
		/// </summary>
		static int maxBattleHistoryStored = 6;

		public int maxAttacks
		{
			get
			{
				// The result is maxHostedAttacks plus one, so it is 1 when no tower settings are
				// loaded.
				if ( SKUSettings.Instance.towerSettings == null )
				{
					return 1;//Always need to have at least one
				}
				return (int)SKUSettings.Instance.towerSettings.maxHostedAttacks + 1;
			}
		}
		public int totalAttackGames
		{
			get
			{
				return attackWins + attackLosses;
			}
		}
		public int totalDefenceGames
		{
			get
			{
				return defendWins + defendLosses;
			}
		}

		[JsonIgnore, XmlIgnore]
		public int trophies
		{
			get
			{
				return _trophies;
			}
		}

		public void Validate( Secure.PlayerProfile profile )
		{
			this.profile = profile;

			// A zero, negative or long.MaxValue read time is reset to the current server time in
			// epoch units, so reading starts from now.
			if ( historyLastPubSubReadTicks <= 0 || historyLastPubSubReadTicks == long.MaxValue )
			{
				historyLastPubSubReadTicks = (long)TimeUtils.EpochTimeFromDateTime( TimeUtils.ServerTimeUTC );
			}

			if (attackHistory == null)
			{
				attackHistory = new List<TowerPVPAttackHistory>();
			}

			if ( attackResultHistory == null )
			{
				attackResultHistory = new List<BattleHistory>();
			}

			if ( defenceResultHistory == null )
			{
				defenceResultHistory = new List<BattleHistory>();
			}
		}

		public bool IsMatchIDSet()
		{
			return (string.IsNullOrEmpty(hostedMatchID) == false);
		}
		public bool CanAttackTower()
		{
			return ( IsMatchIDSet() && profile.tower.HasUnits() );
		}

		public void AddTrophies(int trophiesDelta)
		{
			if ( trophiesDelta == 0 )
			{
				return;
			}

			_trophies += trophiesDelta;
			// Trophies are clamped at zero, but the active event still receives the full delta.
			// For example, with 3 trophies and a delta of -10, trophies become 0 while the event
			// score changes by -10.
			if ( _trophies < 0 )
			{
				_trophies = 0;
			}

			GameEvent gameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
			if (gameEvent != null)
			{
				gameEvent.AddScore( trophiesDelta );
			}

			profile.Save(false);
		}
		public void DebugSetTrophies( int trophies )
		{
			_trophies = trophies;
			if ( _trophies < 0 )
			{
				_trophies = 0;
			}
			profile.Save(false);
		}

		public void AddAttackHistory(string matchID)
		{
			// Each entry expires one day after the current server time. This method does not save
			// the profile.
			TowerPVPAttackHistory attackHistory = new TowerPVPAttackHistory();

			attackHistory.matchID = matchID;
			attackHistory.expireDate = TimeUtils.ServerTimeUTC.AddDays(1);

			// Dont add duplicates
			foreach ( TowerPVPAttackHistory h in this.attackHistory )
			{
				// If a match is already listed, the call returns early, so the earlier entry keeps
				// its original expiry date.
				if ( h.matchID == matchID )
				{
					return;
				}
			}

			this.attackHistory.Add( attackHistory );
		}

		public string[] GetExcludeMatchIDs()
		{
			List<string> matchIDs = new List<string>();

			if ( debugExcludeOwnMatchID2 && hostedMatchID.Length > 0 )
			{
				matchIDs.Add( hostedMatchID );
				UnityEngine.Debug.Log( "Exlude own match " + hostedMatchID );
			}

			if ( debugCheckAttackHistory2 )
			{
				for ( int i = 0; i < attackHistory.Count; i++ )
				{
					DateTime expireDate = attackHistory[i].expireDate;
					// An entry whose remaining time is negative is removed in place. Decrementing
					// i makes the loop revisit the index that the next entry shifted into.
					if ( TimeUtils.GetTimeRemainning( expireDate ).Ticks < 0 )
					{
						attackHistory.RemoveAt(i);
						i--;
						continue;
					}

					// This check keeps the hosted ID and repeated history IDs from appearing twice
					// in the result.
					if ( matchIDs.Contains( attackHistory[i].matchID ) == false )
					{
						matchIDs.Add( attackHistory[i].matchID );
					}
				}
			}

			return matchIDs.ToArray();
		}
		public void ClearAttackHistory()
		{
			profile.tower.pvpData.attackHistory.Clear();
			profile.Save(false);
		}

		public void AddAttackResultHistory( bool enableReplay, bool won, string otherPlayerLinkID, string otherPlayerName, int otherPlayerKeeperLevel, int currencyGained, int currency2Gained, string replay )
		{
			if ( won )
			{
				attackWins++;
			}
			else
			{
				attackLosses++;
			}

			// Init runs before the fields are set, so every value assigned below overrides what
			// Init left.
			BattleHistory history = new BattleHistory();
			history.Init();

			if ( enableReplay == false )
			{
				history.buildName = string.Empty; 
			}

			history.type = BattleHistoryType.AttackTower;
			history.won = won;
			history.otherPlayerLinkID = otherPlayerLinkID;
			history.otherPlayerName = otherPlayerName;
			history.otherPlayerKeeperLevel = otherPlayerKeeperLevel;
			history.currencyGained = currencyGained;
			history.currency2Gained = currency2Gained;
			history.replay = replay;

			attackResultHistory.Add( history );

			// Only allow a certain amount to be stored
			if ( attackResultHistory.Count > maxBattleHistoryStored )
			{
				attackResultHistory.RemoveAt(0);
			}

			profile.Save( false );
		}

		/// <summary>
		/// Only builds the record and leaves counters and lists untouched. AddDefenceResultHistory
		/// does the counting and storing.
		/// </summary>
		public static BattleHistory CreateDefenceResultHistory( bool enableReplay, bool won, string otherPlayerLinkID, string otherPlayerName, int otherPlayerKeeperLevel, int currencyGained, int currency2Gained, string replay )
		{
			BattleHistory history = new BattleHistory();
			history.Init();

			if ( enableReplay == false )
			{
				history.buildName = string.Empty; 
			}

			history.type = BattleHistoryType.DefendTower;
			history.won = won;
			history.otherPlayerLinkID = otherPlayerLinkID;
			history.otherPlayerName = otherPlayerName;
			history.otherPlayerKeeperLevel = otherPlayerKeeperLevel;
			history.currencyGained = currencyGained;
			history.currency2Gained = currency2Gained;
			history.replay = replay;

			return history;
		}

		public void AddDefenceResultHistory( BattleHistory history )
		{
			if ( history.won )
			{
				defendWins++;
			}
			else
			{
				defendLosses++;
			}
			defenceResultHistory.Add( history );

			// Only allow a certain amount to be stored
			if ( defenceResultHistory.Count > maxBattleHistoryStored )
			{
				defenceResultHistory.RemoveAt(0);
			}

			profile.Save( false );
		}
	}
}
