// Stand-in for the maker's account service client (Renromex.LiNK): the API object (Api, with its parameters,
// options and environment), the signed-in account (LiNKAccount) and the calls on them. Every call object has a
// Call method that takes the request and a callback (Action<T>.Callback); the request goes to the in-process
// service (stubs/Servers/AccountService.cs) and the answer reaches the callback on the main loop, as an answer
// from the network would.
using System.Collections.Generic;
using Renromex.LiNK.Actions;
using Renromex.LiNK.AuthenticationProviders;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Servers;
using UnityEngine;

namespace Renromex.LiNK
{
    /// <summary>A call answering with T.</summary>
    public class Action<T>
    {
        public delegate void Callback(HttpError error, T response);

        /// <summary>Runs the request; its answer, or the error it was refused with, goes to the callback on the main loop.</summary>
        internal static void Send(Callback callback, System.Func<T> request)
        {
            HttpError error = null;
            T response = default(T);
            try { response = request(); }
            catch (ServiceError e) { error = e.Error; }
            if (callback != null) EngineLoop.Post(() => callback(error, response));
        }
    }

    public static class Environments
    {
        public class Environment
        {
            public string Name;
            public string Url;
            public string ApiUrl() { return Url; }
        }

        public static readonly Environment PROD_MANY_TO_ONE_SYNC = new Environment { Name = "PROD_MANY_TO_ONE_SYNC", Url = "https://api.renromex.example" };
    }

    public class Identity
    {
        public string LiNKID;
        public string DisplayName;
        public string Avatar;
        public string Clan;
        public string Continent;
        public string Country;
        public string Email;
        public bool Online;
        public string OnlineApp;
        public string[] ProvidersAvailable;
        public string SessionID;

        internal LoginResponseModel ToLogin()
        {
            return new LoginResponseModel
            {
                user = new UserModel
                {
                    nkapiID = LiNKID, displayName = DisplayName, avatar = Avatar, clan = Clan, continent = Continent, country = Country,
                    email = Email, online = Online, onlineApp = OnlineApp, providersAvailable = ProvidersAvailable
                },
                session = new SessionModel { sessionID = SessionID }
            };
        }

        internal static Identity From(LoginResponseModel login)
        {
            var u = login.user;
            return new Identity
            {
                LiNKID = u.nkapiID, DisplayName = u.displayName, Avatar = u.avatar, Clan = u.clan, Continent = u.continent,
                Country = u.country, Email = u.email, Online = u.online, OnlineApp = u.onlineApp,
                ProvidersAvailable = u.providersAvailable, SessionID = login.session.sessionID
            };
        }
    }

    /// <summary>Balances for the account's NK_ACCDATA wallet.</summary>
    public class BankBalancesRequest<T>
    {
        public T NK_ACCDATA;
        public BankBalancesRequest(T balances) { NK_ACCDATA = balances; }
    }

    public class MyNK_SetAchievementResponse
    {
        public int achievementID;
        public int progress;
    }

    /// <summary>The service's API for the game: its parameters, options and environment, and the calls that need no signed-in account.</summary>
    public class Api
    {
        public class Parameters
        {
            public int AppID;
            public int SkuID;
            public string SkuSignature;
        }

        public class Settings
        {
            public int TimeoutSeconds = 30;
        }

        public Parameters ApiParameters = new Parameters();
        public Settings Options = new Settings();
        public Environments.Environment Environment = Environments.PROD_MANY_TO_ONE_SYNC;

        public readonly MyNK_SetAchievement MyNK_SetAchievement = new MyNK_SetAchievement();
        public readonly MyNK_GetGameStore MyNK_GetGameStore = new MyNK_GetGameStore();
        public readonly MyNK_GetUserInventory MyNK_GetUserInventory = new MyNK_GetUserInventory();
        public readonly MyNK_ItemBuy MyNK_ItemBuy = new MyNK_ItemBuy();
        public readonly MyNK_ItemConsume MyNK_ItemConsume = new MyNK_ItemConsume();
        public readonly Guild_GetInfo Guild_GetInfo = new Guild_GetInfo();
        public readonly Payment_VerifyAndroid Payment_VerifyAndroid = new Payment_VerifyAndroid();
        public readonly Payment_VerifyIos Payment_VerifyIos = new Payment_VerifyIos();

        /// <summary>Signs in with the provider's token: the LiNK identity behind it, with a new session.</summary>
        public void GetIdentity(AuthenticationProviderToken token, Action<Identity>.Callback callback)
        {
            Action<Identity>.Send(callback, () => Identity.From(AccountService.SignIn(token.Provider, token.ProviderUserID, token.DisplayName)));
        }

        /// <summary>The identity a session belongs to.</summary>
        public void GetSessionIdentity(string sessionID, Action<Identity>.Callback callback)
        {
            Action<Identity>.Send(callback, () => Identity.From(AccountService.GetSession(sessionID)));
        }

        /// <summary>Adds the provider's account to the signed-in user.</summary>
        public void LinkProvider(string sessionID, AuthenticationProviderToken token, Action<Identity>.Callback callback)
        {
            Action<Identity>.Send(callback, () => Identity.From(AccountService.LinkProvider(sessionID, token.Provider, token.ProviderUserID)));
        }
    }

    /// <summary>A signed-in LiNK account and the calls made as it.</summary>
    public class LiNKAccount
    {
        public string ID;
        public string DisplayName;
        public string SessionID;

        public readonly Scores_Set Scores_Set;
        public readonly Scores_Set_Anon Scores_Set_Anon;
        public readonly Scores_GetRank Scores_GetRank;
        public readonly Scores_GetRanks Scores_GetRanks;
        public readonly Scores_GetTopX Scores_GetTopX;
        public readonly Scores_GetNeighbours Scores_GetNeighbours;
        public readonly Bank_GetBalances Bank_GetBalances;
        public readonly Bank_SetBalances Bank_SetBalances;
        public readonly Bank_AddBalances Bank_AddBalances;
        public readonly Storage_Save Storage_Save;
        public readonly Storage_PlayerRef_Download Storage_PlayerRef_Download;
        public readonly PubSub_Read PubSub_Read;
        public readonly PubSub_Global_Read PubSub_Global_Read;
        public readonly PubSub_Global_Send PubSub_Global_Send;
        public readonly Matchmaking_Play Matchmaking_Play;
        public readonly Matchmaking_Cancel Matchmaking_Cancel;
        public readonly Matchmaking_Create Matchmaking_Create;
        public readonly Matchmaking_Join Matchmaking_Join;
        public readonly Matchmaking_Leave Matchmaking_Leave;
        public readonly Matchmaking_Remove Matchmaking_Remove;
        public readonly Matchmaking_Purge Matchmaking_Purge;
        public readonly Matchmaking_Migrate Matchmaking_Migrate;
        public readonly Matchmaking_Find Matchmaking_Find;

        public LiNKAccount(Api api, string id, string displayName, string sessionID)
        {
            ID = id;
            DisplayName = displayName;
            SessionID = sessionID;
            Scores_Set = new Scores_Set(this);
            Scores_Set_Anon = new Scores_Set_Anon(this);
            Scores_GetRank = new Scores_GetRank(this);
            Scores_GetRanks = new Scores_GetRanks(this);
            Scores_GetTopX = new Scores_GetTopX(this);
            Scores_GetNeighbours = new Scores_GetNeighbours(this);
            Bank_GetBalances = new Bank_GetBalances(this);
            Bank_SetBalances = new Bank_SetBalances(this);
            Bank_AddBalances = new Bank_AddBalances(this);
            Storage_Save = new Storage_Save(this);
            Storage_PlayerRef_Download = new Storage_PlayerRef_Download(this);
            PubSub_Read = new PubSub_Read(this);
            PubSub_Global_Read = new PubSub_Global_Read(this);
            PubSub_Global_Send = new PubSub_Global_Send(this);
            Matchmaking_Play = new Matchmaking_Play(this, api);
            Matchmaking_Cancel = new Matchmaking_Cancel(this);
            Matchmaking_Create = new Matchmaking_Create(this);
            Matchmaking_Join = new Matchmaking_Join(this);
            Matchmaking_Leave = new Matchmaking_Leave(this);
            Matchmaking_Remove = new Matchmaking_Remove(this);
            Matchmaking_Purge = new Matchmaking_Purge(this);
            Matchmaking_Migrate = new Matchmaking_Migrate(this);
            Matchmaking_Find = new Matchmaking_Find(this);
        }
    }
}

namespace Renromex.LiNK.Actions
{
    /// <summary>A call made as a signed-in account.</summary>
    public class AccountAction<T> : Action<T>
    {
        protected readonly LiNKAccount account;
        internal AccountAction(LiNKAccount account) { this.account = account; }
    }

    public class Scores_Set : AccountAction<ScoreModel>
    {
        internal Scores_Set(LiNKAccount a) : base(a) { }
        public void Call(string metric, int score, string metadata, string operation, long expiresIn, Callback callback)
        {
            Send(callback, () => AccountService.SetScore(account.SessionID, metric, account.ID, score, metadata, operation, expiresIn));
        }
    }

    /// <summary>Posts a score for any id (a guild, another player).</summary>
    public class Scores_Set_Anon : AccountAction<ScoreModel>
    {
        internal Scores_Set_Anon(LiNKAccount a) : base(a) { }
        public void Call(string metric, string userID, int score, string metadata, string operation, long expiresIn, Callback callback)
        {
            Send(callback, () => AccountService.SetScore(account.SessionID, metric, userID, score, metadata, operation, expiresIn));
        }
    }

    public class Scores_GetRank : AccountAction<RankModel>
    {
        internal Scores_GetRank(LiNKAccount a) : base(a) { }
        public void Call(string metric, Callback callback)
        {
            Send(callback, () => AccountService.GetRanks(account.SessionID, metric, new[] { account.ID })[0]);
        }
    }

    public class Scores_GetRanks : AccountAction<RankModel[]>
    {
        internal Scores_GetRanks(LiNKAccount a) : base(a) { }
        public void Call(string metric, string[] userIDs, Callback callback)
        {
            Send(callback, () => AccountService.GetRanks(account.SessionID, metric, userIDs));
        }
    }

    public class Scores_GetTopX : AccountAction<ScoreModel[]>
    {
        internal Scores_GetTopX(LiNKAccount a) : base(a) { }
        public void Call(string metric, int count, Callback callback)
        {
            Send(callback, () => AccountService.GetTop(account.SessionID, metric, count));
        }
    }

    public class Scores_GetNeighbours : AccountAction<LeaderboardModel>
    {
        internal Scores_GetNeighbours(LiNKAccount a) : base(a) { }
        public void Call(string metric, int count, Callback callback)
        {
            Send(callback, () => AccountService.GetNeighbours(account.SessionID, metric, account.ID, count));
        }
    }

    public class Bank_GetBalances : AccountAction<Dictionary<string, WalletModel>>
    {
        internal Bank_GetBalances(LiNKAccount a) : base(a) { }
        public void Call(string accountID, string[] wallets, Callback callback)
        {
            Send(callback, () => AccountService.GetBalances(account.SessionID, accountID, wallets));
        }
    }

    /// <summary>balances: an object whose members are wallets holding currency amounts.</summary>
    public class Bank_SetBalances : AccountAction<bool>
    {
        internal Bank_SetBalances(LiNKAccount a) : base(a) { }
        public void Call(string accountID, object balances, Callback callback)
        {
            Send(callback, () => AccountService.ChangeBalances(account.SessionID, accountID, balances, false));
        }
    }

    public class Bank_AddBalances : AccountAction<bool>
    {
        internal Bank_AddBalances(LiNKAccount a) : base(a) { }
        public void Call(string accountID, object balances, Callback callback)
        {
            Send(callback, () => AccountService.ChangeBalances(account.SessionID, accountID, balances, true));
        }
    }

    /// <summary>Stores data under key; a public file can be read by other players (Storage_PlayerRef_Download).</summary>
    public class Storage_Save : AccountAction<StorageModel>
    {
        internal Storage_Save(LiNKAccount a) : base(a) { }
        public void Call(string key, string data, Callback callback, bool isPublic, bool overwrite, bool encrypt, bool compress, bool versioned,
                         long cacheMilliseconds, string encoding, string contentType, bool keepHistory = false)
        {
            Send(callback, () => AccountService.StorageSave(account.SessionID, key, data, isPublic, contentType));
        }
    }

    public class Storage_PlayerRef_Download : AccountAction<StorageModel>
    {
        internal Storage_PlayerRef_Download(LiNKAccount a) : base(a) { }
        public void Call(string key, string ownerID, Callback callback)
        {
            Send(callback, () => AccountService.StorageFind(account.SessionID, key, ownerID));
        }
    }

    /// <summary>Reads the account's own channel (e.g. its inbox).</summary>
    public class PubSub_Read : AccountAction<PubSubChannelModel>
    {
        internal PubSub_Read(LiNKAccount a) : base(a) { }
        public void Call(string channel, Callback callback, long since)
        {
            Send(callback, () => AccountService.Read(account.SessionID, channel, since, true));
        }
    }

    public class PubSub_Global_Read : AccountAction<PubSubChannelModel>
    {
        internal PubSub_Global_Read(LiNKAccount a) : base(a) { }
        public void Call(string channel, Callback callback, long since)
        {
            Send(callback, () => AccountService.Read(account.SessionID, channel, since, false));
        }
    }

    public class PubSub_Global_Send : AccountAction<bool>
    {
        internal PubSub_Global_Send(LiNKAccount a) : base(a) { }
        public void Call(string[] channels, string payload, Callback callback, long expiresIn, int maxMessages)
        {
            Send(callback, () => AccountService.Publish(account.SessionID, channels, payload, expiresIn, maxMessages, false));
        }
    }

    /// <summary>Waits for another player in the bucket; ends with the match, or with a timeout error after the API's TimeoutSeconds.</summary>
    public class Matchmaking_Play : AccountAction<MatchModel>
    {
        readonly Api api;
        internal Matchmaking_Play(LiNKAccount a, Api api) : base(a) { this.api = api; }
        public void Call(string bucket, int score, string[] groups, Callback callback)
        {
            try
            {
                AccountService.Play(account.SessionID, bucket, api.Options.TimeoutSeconds, (match, error) => EngineLoop.Post(() => callback(error, match)));
            }
            catch (ServiceError e) { EngineLoop.Post(() => callback(e.Error, null)); }
        }
    }

    public class Matchmaking_Cancel : AccountAction<bool>
    {
        internal Matchmaking_Cancel(LiNKAccount a) : base(a) { }
        public void Call(string bucket, string[] groups, Callback callback)
        {
            Send(callback, () => AccountService.Cancel(account.SessionID, bucket));
        }
    }

    public class Matchmaking_Create : AccountAction<MatchModel>
    {
        internal Matchmaking_Create(LiNKAccount a) : base(a) { }
        public void Call(string bucket, int maxPlayers, object metadata, Callback callback, long expiresIn, bool join)
        {
            Send(callback, () => AccountService.CreateMatch(account.SessionID, bucket, maxPlayers, metadata, expiresIn, join));
        }
    }

    public class Matchmaking_Join : AccountAction<MatchModel>
    {
        internal Matchmaking_Join(LiNKAccount a) : base(a) { }
        public void Call(string matchID, int maxPlayers, Callback callback, long expiresIn, long leaveMatchIn)
        {
            Send(callback, () => AccountService.JoinMatch(account.SessionID, matchID, leaveMatchIn));
        }
    }

    public class Matchmaking_Leave : AccountAction<bool>
    {
        internal Matchmaking_Leave(LiNKAccount a) : base(a) { }
        public void Call(string matchID, Callback callback)
        {
            Send(callback, () => AccountService.ChangeMatch(account.SessionID, matchID, "leave"));
        }
    }

    public class Matchmaking_Remove : AccountAction<bool>
    {
        internal Matchmaking_Remove(LiNKAccount a) : base(a) { }
        public void Call(string matchID, Callback callback)
        {
            Send(callback, () => AccountService.ChangeMatch(account.SessionID, matchID, "remove"));
        }
    }

    public class Matchmaking_Purge : AccountAction<bool>
    {
        internal Matchmaking_Purge(LiNKAccount a) : base(a) { }
        public void Call(string matchID, Callback callback)
        {
            Send(callback, () => AccountService.ChangeMatch(account.SessionID, matchID, "purge"));
        }
    }

    public class Matchmaking_Migrate : AccountAction<bool>
    {
        internal Matchmaking_Migrate(LiNKAccount a) : base(a) { }
        public void Call(string matchID, string fromBucket, string toBucket, Callback callback)
        {
            Send(callback, () => AccountService.ChangeMatch(account.SessionID, matchID, "migrate", toBucket));
        }
    }

    public class Matchmaking_Find : AccountAction<MatchFindModel>
    {
        internal Matchmaking_Find(LiNKAccount a) : base(a) { }
        public void Call(string[] buckets, int maxPlayers, object criteria, Callback callback, int maxRetries, int retryDelay, string[] excludeMatchIDs)
        {
            Send(callback, () => AccountService.FindMatch(account.SessionID, buckets, excludeMatchIDs));
        }
    }

    public class MyNK_SetAchievement : Action<MyNK_SetAchievementResponse>
    {
        public void Call(string userID, int achievementID, string game, int progress, Callback callback)
        {
            Send(callback, () => AccountService.SetAchievement(userID, achievementID, game, progress));
        }
    }

    public class MyNK_GetGameStore : Action<MyNK_ItemModel[]>
    {
        public void Call(string game, Callback callback) { Send(callback, () => AccountService.GameStore(game)); }
    }

    public class MyNK_GetUserInventory : Action<MyNK_ItemModel[]>
    {
        public void Call(string userID, string game, Callback callback) { Send(callback, () => AccountService.Inventory(userID)); }
    }

    public class MyNK_ItemBuy : Action<MyNK_ReceiptModel>
    {
        public void Call(string userID, int itemID, string note, Callback callback) { Send(callback, () => AccountService.Buy(userID, itemID)); }
    }

    public class MyNK_ItemConsume : Action<bool>
    {
        public void Call(string userID, string uuid, Callback callback) { Send(callback, () => AccountService.Consume(userID, uuid)); }
    }

    public class Guild_GetInfo : Action<List<GuildModel>>
    {
        public void Call(string[] guildIDs, Callback callback) { Send(callback, () => AccountService.Guilds(guildIDs)); }
    }

    public class Payment_VerifyAndroid : Action<bool>
    {
        public void Call(string receipt, string signature, string productID, bool sandbox, Callback callback)
        {
            Send(callback, () => AccountService.VerifyPayment(receipt));
        }
    }

    public class Payment_VerifyIos : Action<bool>
    {
        public void Call(string receipt, string productID, bool sandbox, Callback callback)
        {
            Send(callback, () => AccountService.VerifyPayment(receipt));
        }
    }
}
