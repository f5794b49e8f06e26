// Stand-in for the maker's account and save service (the LiNK server): one in-process service that keeps its
// data as JSON files in a folder under Application.persistentDataPath. It signs in users (an identity per
// provider account), keeps each user's save with a version (a write based on an older version is refused as a
// conflict), play sessions, wallets, stored files, leaderboards, hosted and live matches, pub/sub channels,
// achievements and the store of the maker's site (which sells nothing here: a purchase is refused as unpaid).
// The client in stubs/Renromex/LiNK.cs calls it; nothing goes over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using UnityEngine;

namespace Servers
{
    /// <summary>A refused request; the client hands Error to the caller's callback.</summary>
    public class ServiceError : Exception
    {
        public readonly HttpError Error;
        public ServiceError(HttpError error) : base(error.ToString()) { Error = error; }
    }

    public static class AccountService
    {
        /// <summary>Where live matches are told to meet: the match relay on this machine.</summary>
        public static string relayHost = "127.0.0.1";
        public static int relayPort = 7777;

        static readonly object gate = new object();

        public static string Folder { get { return Path.Combine(Application.persistentDataPath, "AccountService"); } }

        class User
        {
            public string linkID, displayName, email, country, continent;
            public List<string> providers = new List<string>();
            public string playSession;
        }

        public class Save
        {
            public string data;
            public int version;
            public string playSession;
            public long savedAt;
        }

        class Match
        {
            public string matchID, bucket, host;
            public int maxPlayers;
            public JToken metadata;
            public long expiresAt;
            public Dictionary<string, long> players = new Dictionary<string, long>();
        }

        class Ticket
        {
            public string linkID, bucket;
            public System.Action<MatchModel, HttpError> done;
        }

        static readonly List<Ticket> waiting = new List<Ticket>();

        // ---- files ----

        static T Read<T>(string name) where T : new()
        {
            string file = Path.Combine(Folder, name);
            if (!File.Exists(file)) return new T();
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) ?? new T();
        }

        static void Write(string name, object value)
        {
            string file = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        static string NewID() { return Guid.NewGuid().ToString("N"); }
        static ServiceError Fail(HttpError.ErrorLevel level, string message) { return new ServiceError(new HttpError(level, message)); }
        static ServiceError Refuse(string type, string message) { return new ServiceError(new InvalidRequestError(type, message)); }

        static User UserOf(string sessionID)
        {
            string linkID;
            var sessions = Read<Dictionary<string, string>>("sessions.json");
            User user;
            if (sessionID == null || !sessions.TryGetValue(sessionID, out linkID) || !Read<Dictionary<string, User>>("users.json").TryGetValue(linkID, out user))
                throw Fail(HttpError.ErrorLevel.Unauthorized, "ERR_SESSION_NOT_VALID");
            return user;
        }

        static LoginResponseModel Login(User user, string sessionID)
        {
            return new LoginResponseModel
            {
                user = new UserModel
                {
                    nkapiID = user.linkID, displayName = user.displayName, email = user.email, country = user.country,
                    continent = user.continent, online = true, onlineApp = "",
                    providersAvailable = user.providers.Select(p => p.Substring(0, p.IndexOf(':'))).ToArray()
                },
                session = new SessionModel { sessionID = sessionID }
            };
        }

        // ---- identity and sign-in ----

        /// <summary>Signs in the provider's user: the LiNK user the provider account belongs to, made on its first sign-in, with a new session.</summary>
        public static LoginResponseModel SignIn(string provider, string providerUserID, string displayName)
        {
            if (string.IsNullOrEmpty(providerUserID)) throw Refuse("ERR_TOKEN_NOT_VALID", "no " + provider + " user in the token");
            lock (gate)
            {
                var users = Read<Dictionary<string, User>>("users.json");
                string key = provider + ":" + providerUserID;
                var user = users.Values.FirstOrDefault(u => u.providers.Contains(key));
                if (user == null)
                {
                    user = new User { linkID = NewID(), displayName = string.IsNullOrEmpty(displayName) ? providerUserID : displayName };
                    user.providers.Add(key);
                    users[user.linkID] = user;
                    Write("users.json", users);
                }
                var sessions = Read<Dictionary<string, string>>("sessions.json");
                string sessionID = NewID();
                sessions[sessionID] = user.linkID;
                Write("sessions.json", sessions);
                return Login(user, sessionID);
            }
        }

        public static LoginResponseModel GetSession(string sessionID)
        {
            lock (gate) return Login(UserOf(sessionID), sessionID);
        }

        /// <summary>Adds a provider account to the signed-in user, unless it already belongs to another user.</summary>
        public static LoginResponseModel LinkProvider(string sessionID, string provider, string providerUserID)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var users = Read<Dictionary<string, User>>("users.json");
                string key = provider + ":" + providerUserID;
                if (users.Values.Any(u => u.linkID != user.linkID && u.providers.Contains(key)))
                    throw Refuse("ERR_PROVIDER_ALREADY_LINKED", key + " belongs to another account");
                user = users[user.linkID];
                if (!user.providers.Contains(key)) user.providers.Add(key);
                Write("users.json", users);
                return Login(user, sessionID);
            }
        }

        // ---- saves and play sessions ----

        public static Save LoadSave(string sessionID)
        {
            lock (gate) return Read<Dictionary<string, Save>>("saves.json").GetValueOrDefault(UserOf(sessionID).linkID);
        }

        /// <summary>Stores the save as the version after baseVersion; refused with Conflict when another write came first (unless forced).</summary>
        public static int WriteSave(string sessionID, string playSession, string data, int baseVersion, bool force)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var saves = Read<Dictionary<string, Save>>("saves.json");
                Save current = saves.GetValueOrDefault(user.linkID);
                int version = current == null ? 0 : current.version;
                if (version != baseVersion && !force)
                    throw Fail(HttpError.ErrorLevel.Conflict, "ERR_DATA_CONFLICT: version " + version + " was written by another session");
                saves[user.linkID] = new Save { data = data, version = version + 1, playSession = playSession, savedAt = Now() };
                Write("saves.json", saves);
                return version + 1;
            }
        }

        /// <summary>Makes playSession the user's one active play session; another one running finds out when it checks.</summary>
        public static void ClaimPlaySession(string sessionID, string playSession)
        {
            lock (gate)
            {
                var users = Read<Dictionary<string, User>>("users.json");
                users[UserOf(sessionID).linkID].playSession = playSession;
                Write("users.json", users);
            }
        }

        public static bool IsPlaySessionActive(string sessionID, string playSession)
        {
            lock (gate) return UserOf(sessionID).playSession == playSession;
        }

        // ---- wallets ----

        public static Dictionary<string, WalletModel> GetBalances(string sessionID, string accountID, string[] wallets)
        {
            lock (gate)
            {
                UserOf(sessionID);
                var all = Read<Dictionary<string, Dictionary<string, Dictionary<string, long>>>>("wallets.json");
                var result = new Dictionary<string, WalletModel>();
                Dictionary<string, Dictionary<string, long>> account;
                if (!all.TryGetValue(accountID ?? "", out account)) return result;
                foreach (string name in wallets ?? account.Keys.ToArray())
                    if (account.ContainsKey(name)) result[name] = new WalletModel { name = name, currencies = new Dictionary<string, long>(account[name]) };
                return result;
            }
        }

        /// <summary>Balances are given as an object whose members are wallets, each holding currency amounts; they are added or set.</summary>
        public static bool ChangeBalances(string sessionID, string accountID, object balances, bool add)
        {
            lock (gate)
            {
                UserOf(sessionID);
                if (string.IsNullOrEmpty(accountID)) throw Refuse("ERR_ACCOUNT_NOT_VALID", "no account given");
                var all = Read<Dictionary<string, Dictionary<string, Dictionary<string, long>>>>("wallets.json");
                if (!all.ContainsKey(accountID)) all[accountID] = new Dictionary<string, Dictionary<string, long>>();
                foreach (var wallet in JObject.FromObject(balances).Properties())
                {
                    if (!all[accountID].ContainsKey(wallet.Name)) all[accountID][wallet.Name] = new Dictionary<string, long>();
                    var currencies = all[accountID][wallet.Name];
                    foreach (var currency in ((JObject)wallet.Value).Properties())
                        currencies[currency.Name] = (add ? currencies.GetValueOrDefault(currency.Name) : 0L) + currency.Value.Value<long>();
                }
                Write("wallets.json", all);
                return true;
            }
        }

        // ---- storage ----

        static string StoredFile(string linkID, string key) { return Path.Combine(Folder, "storage", linkID, Uri.EscapeDataString(key)); }

        public static StorageModel StorageSave(string sessionID, string key, string data, bool isPublic, string contentType)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                string file = StoredFile(user.linkID, key);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, data ?? "");
                var index = Read<Dictionary<string, StorageModel>>("storage.json");
                var model = new StorageModel { key = key, owner = user.linkID, isPublic = isPublic, contentType = contentType, url = new Uri(file).AbsoluteUri };
                index[user.linkID + "/" + key] = model;
                Write("storage.json", index);
                return model;
            }
        }

        /// <summary>Finds another player's stored file (it must be public, or one's own).</summary>
        public static StorageModel StorageFind(string sessionID, string key, string ownerID)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                StorageModel model;
                if (!Read<Dictionary<string, StorageModel>>("storage.json").TryGetValue(ownerID + "/" + key, out model) || (!model.isPublic && ownerID != user.linkID))
                    throw Fail(HttpError.ErrorLevel.NotFound, "no stored " + key + " of " + ownerID);
                return model;
            }
        }

        // ---- leaderboards ----

        class Score
        {
            public string userID, metadata;
            public long score, createdAt, expiresAt;
            public ScoreModel Model() { return new ScoreModel { userID = userID, score = (int)score, metadata = metadata, createdAt = createdAt }; }
        }

        /// <summary>The board's scores that have not expired, best first (an earlier score first among equal ones).</summary>
        static List<Score> Board(Dictionary<string, Dictionary<string, Score>> boards, string metric)
        {
            Dictionary<string, Score> board;
            if (!boards.TryGetValue(metric ?? "", out board)) return new List<Score>();
            long now = Now();
            return board.Values.Where(s => s.expiresAt == 0 || s.expiresAt > now).OrderByDescending(s => s.score).ThenBy(s => s.createdAt).ToList();
        }

        static List<Score> Board(string metric) { return Board(Read<Dictionary<string, Dictionary<string, Score>>>("scores.json"), metric); }

        /// <summary>Posts a score for userID: "INCREMENT" adds to the one there, anything else replaces it.</summary>
        public static ScoreModel SetScore(string sessionID, string metric, string userID, long score, string metadata, string operation, long expiresIn)
        {
            lock (gate)
            {
                UserOf(sessionID);
                var boards = Read<Dictionary<string, Dictionary<string, Score>>>("scores.json");
                var old = Board(boards, metric).FirstOrDefault(s => s.userID == userID);
                if (!boards.ContainsKey(metric)) boards[metric] = new Dictionary<string, Score>();
                var entry = new Score { userID = userID, metadata = metadata, createdAt = Now(), expiresAt = expiresIn > 0 ? Now() + expiresIn : 0 };
                entry.score = operation == "INCREMENT" && old != null ? old.score + score : score;
                boards[metric][userID] = entry;
                Write("scores.json", boards);
                return entry.Model();
            }
        }

        public static RankModel[] GetRanks(string sessionID, string metric, string[] userIDs)
        {
            lock (gate)
            {
                UserOf(sessionID);
                var board = Board(metric);
                return userIDs.Select(id =>
                {
                    int rank = board.FindIndex(s => s.userID == id);
                    return new RankModel { userID = id, rank = rank, score = rank < 0 ? 0 : (int)board[rank].score, total = board.Count };
                }).ToArray();
            }
        }

        public static ScoreModel[] GetTop(string sessionID, string metric, int count)
        {
            lock (gate)
            {
                UserOf(sessionID);
                return Board(metric).Take(count).Select(s => s.Model()).ToArray();
            }
        }

        /// <summary>The scores around userID's: up to count better ones, the ones equal to it, up to count worse ones.</summary>
        public static LeaderboardModel GetNeighbours(string sessionID, string metric, string userID, int count)
        {
            lock (gate)
            {
                UserOf(sessionID);
                var board = Board(metric);
                var model = new LeaderboardModel { metric = metric };
                var own = board.FirstOrDefault(s => s.userID == userID);
                if (own == null) return model;
                model.scores.above = board.Where(s => s.score > own.score).Reverse().Take(count).Reverse().Select(s => s.Model()).ToArray();
                model.scores.equal = board.Where(s => s.score == own.score).Select(s => s.Model()).ToArray();
                model.scores.below = board.Where(s => s.score < own.score).Take(count).Select(s => s.Model()).ToArray();
                return model;
            }
        }

        // ---- hosted matches (kept in matches.json) ----

        static MatchModel Model(Match match, string linkID)
        {
            var order = match.players.Keys.ToList();
            return new MatchModel
            {
                matchID = match.matchID, bucket = match.bucket, maxPlayers = match.maxPlayers, playerCount = order.Count,
                playerLocalID = order.IndexOf(linkID) + 1, metadata = new JObject { { "data", match.metadata } }
            };
        }

        static Dictionary<string, Match> Matches()
        {
            long now = Now();
            var matches = Read<Dictionary<string, Match>>("matches.json");
            foreach (var match in matches.Values.ToArray())
            {
                if (match.expiresAt != 0 && match.expiresAt <= now) { matches.Remove(match.matchID); continue; }
                foreach (var player in match.players.Where(p => p.Value != 0 && p.Value <= now).ToArray()) match.players.Remove(player.Key);
            }
            return matches;
        }

        static Match Hosted(Dictionary<string, Match> matches, string matchID)
        {
            Match match;
            if (matchID == null || !matches.TryGetValue(matchID, out match)) throw Fail(HttpError.ErrorLevel.NotFound, "ERR_MATCH_NOT_FOUND: " + matchID);
            return match;
        }

        public static MatchModel CreateMatch(string sessionID, string bucket, int maxPlayers, object metadata, long expiresIn, bool join)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var matches = Matches();
                var match = new Match
                {
                    matchID = NewID(), bucket = bucket, host = user.linkID, maxPlayers = maxPlayers,
                    metadata = metadata == null ? new JObject() : JToken.FromObject(metadata), expiresAt = expiresIn > 0 ? Now() + expiresIn : 0
                };
                if (join) match.players[user.linkID] = 0;
                matches[match.matchID] = match;
                Write("matches.json", matches);
                return Model(match, user.linkID);
            }
        }

        /// <summary>Joins a hosted match; the place is given up again after leaveIn milliseconds.</summary>
        public static MatchModel JoinMatch(string sessionID, string matchID, long leaveIn)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var matches = Matches();
                var match = Hosted(matches, matchID);
                if (!match.players.ContainsKey(user.linkID) && match.maxPlayers > 0 && match.players.Count >= match.maxPlayers)
                    throw Refuse("ERR_MATCH_FULL", "match " + matchID + " is full");
                match.players[user.linkID] = leaveIn > 0 ? Now() + leaveIn : 0;
                Write("matches.json", matches);
                return Model(match, user.linkID);
            }
        }

        /// <summary>Leave (a player gives up the place), Remove (the host ends the match), Purge (the host clears the players) or Migrate.</summary>
        public static bool ChangeMatch(string sessionID, string matchID, string change, string toBucket = null)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var matches = Matches();
                var match = Hosted(matches, matchID);
                if (change != "leave" && match.host != user.linkID) throw Fail(HttpError.ErrorLevel.Unauthorized, "ERR_NOT_HOST: " + matchID);
                bool changed = true;
                if (change == "leave") changed = match.players.Remove(user.linkID);
                else if (change == "remove") matches.Remove(matchID);
                else if (change == "purge") match.players.Clear();
                else if (change == "migrate") match.bucket = toBucket;
                Write("matches.json", matches);
                return changed;
            }
        }

        /// <summary>The first open match, in the order of the buckets, hosted by someone else and not excluded.</summary>
        public static MatchFindModel FindMatch(string sessionID, string[] buckets, string[] excludeMatchIDs)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var matches = Matches();
                foreach (string bucket in buckets ?? new string[0])
                {
                    var match = matches.Values.FirstOrDefault(m => m.bucket == bucket && m.host != user.linkID
                        && (excludeMatchIDs == null || !excludeMatchIDs.Contains(m.matchID))
                        && (m.maxPlayers <= 0 || m.players.Count < m.maxPlayers));
                    if (match != null) return new MatchFindModel { FoundMatch = true, MatchID = match.matchID };
                }
                return new MatchFindModel { FoundMatch = false };
            }
        }

        // ---- live matches: players waiting in a bucket are paired ----

        /// <summary>Waits in the bucket until another player comes (both get the match, the one who waited as player 1)
        /// or until timeoutSeconds pass; done may be called from a timer thread.</summary>
        public static void Play(string sessionID, string bucket, int timeoutSeconds, System.Action<MatchModel, HttpError> done)
        {
            Ticket other, mine;
            lock (gate)
            {
                var user = UserOf(sessionID);
                other = waiting.FirstOrDefault(t => t.bucket == bucket);
                mine = new Ticket { linkID = user.linkID, bucket = bucket, done = done };
                if (other != null) waiting.Remove(other);
                else waiting.Add(mine);
            }
            if (other != null)
            {
                string matchID = NewID();
                var relay = new JObject { { "relay_server_ip", relayHost }, { "relay_server_port", relayPort } };
                other.done(new MatchModel { matchID = matchID, bucket = bucket, maxPlayers = 2, playerCount = 2, playerLocalID = 1, metadata = relay }, null);
                done(new MatchModel { matchID = matchID, bucket = bucket, maxPlayers = 2, playerCount = 2, playerLocalID = 2, metadata = relay.DeepClone() }, null);
                return;
            }
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                bool expired;
                lock (gate) expired = waiting.Remove(mine);
                if (expired) done(null, new HttpError(HttpError.ErrorLevel.Timeout, "Request timeout: no match found in " + bucket));
            }, null, Math.Max(1, timeoutSeconds) * 1000, Timeout.Infinite);
        }

        /// <summary>Takes the user's waiting place in the bucket away; the waiting call ends with an error.</summary>
        public static bool Cancel(string sessionID, string bucket)
        {
            Ticket mine;
            lock (gate)
            {
                var user = UserOf(sessionID);
                mine = waiting.FirstOrDefault(t => t.bucket == bucket && t.linkID == user.linkID);
                if (mine != null) waiting.Remove(mine);
            }
            if (mine != null) mine.done(null, new HttpError(HttpError.ErrorLevel.BadRequest, "Search cancelled"));
            return mine != null;
        }

        // ---- pub/sub ----

        static string Channel(User user, string channel, bool personal) { return personal ? user.linkID + "/" + channel : channel; }

        /// <summary>Publishes payload to the channels; a channel keeps its newest maxMessages messages until they expire.</summary>
        public static bool Publish(string sessionID, string[] channels, string payload, long expiresIn, int maxMessages, bool personal)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                var all = Read<Dictionary<string, List<PubSubMessageModel>>>("pubsub.json");
                long now = Now();
                foreach (string name in channels)
                {
                    string channel = Channel(user, name, personal);
                    if (!all.ContainsKey(channel)) all[channel] = new List<PubSubMessageModel>();
                    var message = new PubSubMessageModel { id = NewID(), channel = channel, createdAt = now, expiresAt = expiresIn > 0 ? now + expiresIn : 0 };
                    message.messageData.payload = payload;
                    all[channel].Add(message);
                    if (maxMessages > 0 && all[channel].Count > maxMessages) all[channel].RemoveRange(0, all[channel].Count - maxMessages);
                }
                Write("pubsub.json", all);
                return true;
            }
        }

        /// <summary>The channel's messages published after since (epoch milliseconds) that have not expired.</summary>
        public static PubSubChannelModel Read(string sessionID, string name, long since, bool personal)
        {
            lock (gate)
            {
                var user = UserOf(sessionID);
                string channel = Channel(user, name, personal);
                long now = Now();
                var messages = Read<Dictionary<string, List<PubSubMessageModel>>>("pubsub.json").GetValueOrDefault(channel) ?? new List<PubSubMessageModel>();
                var fresh = messages.Where(m => m.createdAt > since && (m.expiresAt == 0 || m.expiresAt > now)).ToArray();
                return new PubSubChannelModel { channel = channel, messages = fresh, latestMessageCreatedAt = fresh.Length == 0 ? since : fresh.Max(m => m.createdAt) };
            }
        }

        // ---- the maker's site: achievements, store, guild names, payments ----

        public static MyNK_SetAchievementResponse SetAchievement(string userID, int achievementID, string game, int progress)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(userID)) throw Fail(HttpError.ErrorLevel.Unauthorized, "ERR_USER_NOT_VALID");
                var all = Read<Dictionary<string, Dictionary<string, int>>>("achievements.json");
                if (!all.ContainsKey(userID)) all[userID] = new Dictionary<string, int>();
                string key = game + ":" + achievementID;
                all[userID][key] = Math.Max(all[userID].GetValueOrDefault(key), progress);
                Write("achievements.json", all);
                return new MyNK_SetAchievementResponse { achievementID = achievementID, progress = all[userID][key] };
            }
        }

        /// <summary>The items the site sells for the game (store.json: game name to items; none unless set up).</summary>
        public static MyNK_ItemModel[] GameStore(string game)
        {
            lock (gate) return (Read<Dictionary<string, MyNK_ItemModel[]>>("store.json").GetValueOrDefault(game ?? "") ?? new MyNK_ItemModel[0]);
        }

        /// <summary>The user's bought items not yet consumed (inventory.json).</summary>
        public static MyNK_ItemModel[] Inventory(string userID)
        {
            lock (gate) return (Read<Dictionary<string, MyNK_ItemModel[]>>("inventory.json").GetValueOrDefault(userID ?? "") ?? new MyNK_ItemModel[0]);
        }

        /// <summary>Nothing is paid for here: a purchase is refused.</summary>
        public static MyNK_ReceiptModel Buy(string userID, int itemID)
        {
            throw Refuse("ERR_PAYMENT_REQUIRED", "item " + itemID + " is not paid for");
        }

        public static bool Consume(string userID, string uuid)
        {
            lock (gate)
            {
                var all = Read<Dictionary<string, MyNK_ItemModel[]>>("inventory.json");
                var items = all.GetValueOrDefault(userID ?? "") ?? new MyNK_ItemModel[0];
                if (!items.Any(i => i.uuid == uuid)) throw Fail(HttpError.ErrorLevel.NotFound, "ERR_ITEM_NOT_FOUND: " + uuid);
                all[userID] = items.Where(i => i.uuid != uuid).ToArray();
                Write("inventory.json", all);
                return true;
            }
        }

        /// <summary>A store receipt is valid only for a payment the service has on record; it has none.</summary>
        public static bool VerifyPayment(string receipt)
        {
            throw Refuse("ERR_PAYMENT_NOT_FOUND", "no payment on record for this receipt");
        }

        /// <summary>The guilds known to the service (guilds.json) among the ids asked for.</summary>
        public static List<GuildModel> Guilds(string[] guildIDs)
        {
            lock (gate)
            {
                var all = Read<Dictionary<string, GuildModel>>("guilds.json");
                return (guildIDs ?? new string[0]).Where(all.ContainsKey).Select(id => all[id]).ToList();
            }
        }
    }
}
