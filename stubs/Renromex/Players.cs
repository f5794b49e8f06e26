// Stand-in for the maker's player framework (Renromex.Players): a player service component that loads the
// player's save (kept on this machine in Configuration.PlayerSaveFileName under Application.persistentDataPath,
// one slot per account), signs the player in to the account service, keeps the save in step with the service
// (a save that another session wrote first goes through the data-conflict resolver) and watches for another
// session playing the same account (the player's play-session-conflict hook). Also the codec for stored data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Renromex.Framework.Templates;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Renromex.LiNK.AuthenticationProviders;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Renromex.Players.LiNKAccountControllers;
using Renromex.Players.Utils.Codec;
using RSG;
using Servers;
using UnityEngine;

namespace Renromex.Players
{
    public class PlayerSlotInfo
    {
        public string LiNKID;
        public string DisplayName;
    }

    public class Configuration
    {
        public int AppID;
        public int SkuID;
        public string SkuSignature;
        public int AutoSyncPeriodSeconds = 300;
        public int AutoCheckPlaySessionPeriodSeconds = 60;
        public PlayerServiceComponent.Compression CompressLocalSaves;
        public PlayerServiceComponent.Compression CompressRemoteSaves;
        public bool UseUnityWebRequest;
        public int TimeoutSeconds = 30;
        public string PlayerSaveFileName = "Player.Save";
        public Environments.Environment Environment = Environments.PROD_MANY_TO_ONE_SYNC;
    }

    /// <summary>The player's data and account: what a player service loads and saves.</summary>
    public class Player<T>
    {
        public T Data;
        public LiNKAccount LiNKAccount { get; internal set; }
        public Api LiNK { get; internal set; }
        public LiNKAccountController LiNKAccountController { get; internal set; }

        /// <summary>Raised when another session plays the same account; saving waits until every handler's promise settles.</summary>
        public event Func<IPromise> PlaySessionConflictEvent;

        internal PlayerServiceComponent service;
        internal bool active = true;

        public void Save()
        {
            if (active && service != null) service.SavePlayer(this);
        }

        /// <summary>The player is done with: later saves of it are ignored.</summary>
        public void Deactivate()
        {
            active = false;
        }

        internal IPromise RaisePlaySessionConflict()
        {
            var handlers = PlaySessionConflictEvent;
            IPromise all = Promise.Resolved();
            if (handlers != null)
                foreach (Func<IPromise> handler in handlers.GetInvocationList())
                {
                    IPromise wait = handler();
                    if (wait != null) all = all.Then(() => wait);
                }
            return all;
        }
    }

    public abstract class PlayerServiceComponent : MonoBehaviour
    {
        public enum Compression { CompressionGzip = 1 }

        /// <summary>The service's trace of what it does; TraceEvent hands each line on.</summary>
        public static class Logger
        {
            public static event System.Action<string> TraceEvent;

            internal static void Trace(string line)
            {
                Debug.Log("PlayerService: " + line);
                var handlers = TraceEvent;
                if (handlers != null) handlers(line);
            }
        }

        public Configuration Configuration = new Configuration();
        public Configuration Options { get { return Configuration; } }
        public readonly Api LiNK = new Api();
        public Api.Parameters ApiParameters { get { return LiNK.ApiParameters; } }

        protected virtual void Awake()
        {
            LiNK.ApiParameters.AppID = Configuration.AppID;
            LiNK.ApiParameters.SkuID = Configuration.SkuID;
            LiNK.ApiParameters.SkuSignature = Configuration.SkuSignature;
            LiNK.Options.TimeoutSeconds = Configuration.TimeoutSeconds;
            LiNK.Environment = Configuration.Environment;
        }

        internal abstract void SavePlayer(object player);
    }

    public class PlayerService<TPlayer, TData> : PlayerServiceComponent where TPlayer : Player<TData>, new()
    {
        class Slot
        {
            public string LiNKID, DisplayName, SessionID;
            public string Data;
            public int Version;
            public bool Dirty;
        }

        class Slots
        {
            public int Current = -1;
            public List<Slot> All = new List<Slot>();
        }

        Slots slots;
        Slot slot;
        Promise<TPlayer> loaded = new Promise<TPlayer>();
        readonly string playSession = Guid.NewGuid().ToString("N");
        bool sessionConflict, resolvingConflict;

        public TPlayer Player { get; private set; }
        public Func<DataConflictResolver<TData>> DataConflictResolver;
        public IPromise<TPlayer> WaitUntilLoaded { get { return loaded; } }

        protected override void Awake()
        {
            base.Awake();
            StartCoroutine(KeepInStep());
        }

        // ---- the save on this machine ----

        string SaveFile { get { return Path.Combine(Application.persistentDataPath, Configuration.PlayerSaveFileName); } }

        Slots ReadSlots()
        {
            if (!File.Exists(SaveFile)) return new Slots();
            byte[] bytes = File.ReadAllBytes(SaveFile);
            string text = GzipCodec.IsGzip(bytes) ? GzipCodec.Unzip(bytes) : Encoding.UTF8.GetString(bytes);
            return JsonConvert.DeserializeObject<Slots>(text) ?? new Slots();
        }

        void WriteSlots()
        {
            string text = JsonConvert.SerializeObject(slots);
            File.WriteAllBytes(SaveFile, Configuration.CompressLocalSaves == Compression.CompressionGzip ? GzipCodec.Zip(text) : Encoding.UTF8.GetBytes(text));
        }

        Slot Use(Slot s)
        {
            if (!slots.All.Contains(s)) slots.All.Add(s);
            slots.Current = slots.All.IndexOf(s);
            return s;
        }

        Slot CurrentSlot()
        {
            return slots.Current >= 0 && slots.Current < slots.All.Count ? slots.All[slots.Current] : Use(new Slot());
        }

        string Encode(string json)
        {
            return Configuration.CompressRemoteSaves == Compression.CompressionGzip ? Convert.ToBase64String(GzipCodec.Zip(json)) : json;
        }

        string Decode(string data)
        {
            return Configuration.CompressRemoteSaves == Compression.CompressionGzip ? GzipCodec.Unzip(Convert.FromBase64String(data)) : data;
        }

        // ---- loading and signing in ----

        /// <summary>Loads the player: signed in with the token's identity (its slot), or the slot used last.</summary>
        public IPromise<TPlayer> Load(AuthenticationProviderToken token)
        {
            slots = ReadSlots();
            var result = new Promise<TPlayer>();
            System.Action<Identity> open = identity =>
            {
                slot = identity == null ? CurrentSlot() : Use(slots.All.Find(s => s.LiNKID == identity.LiNKID) ?? (CurrentSlot().LiNKID == null ? CurrentSlot() : new Slot()));
                var player = new TPlayer();
                player.service = this;
                player.LiNK = LiNK;
                player.LiNKAccountController = new LiNKAccountController(LiNK, () => player.LiNKAccount, login => LogIn(player, login));
                player.Data = slot.Data == null ? default(TData) : JsonConvert.DeserializeObject<TData>(slot.Data);
                Player = player;
                if (identity != null) Attach(player, identity);
                WriteSlots();
                Logger.Trace("loaded the save" + (player.LiNKAccount == null ? "" : " of " + player.LiNKAccount.ID));
                (player.LiNKAccount == null ? Promise.Resolved() : Sync(player)).Then(() =>
                {
                    result.Resolve(player);
                    loaded.Resolve(player);
                }, result.Reject);
            };

            Slot last = CurrentSlot();
            if (token != null)
                LiNK.GetIdentity(token, (error, identity) =>
                {
                    if (error != null) result.Reject(new Exception(error.ToString()));
                    else open(identity);
                });
            else if (last.SessionID != null)
                LiNK.GetSessionIdentity(last.SessionID, (error, identity) =>
                {
                    if (error != null) last.SessionID = null;
                    open(identity);
                });
            else
                open(null);
            return result;
        }

        void Attach(TPlayer player, Identity identity)
        {
            slot.LiNKID = identity.LiNKID;
            slot.DisplayName = identity.DisplayName;
            slot.SessionID = identity.SessionID;
            player.LiNKAccount = new LiNKAccount(LiNK, identity.LiNKID, identity.DisplayName, identity.SessionID);
        }

        IPromise LogIn(TPlayer player, LoginResponseModel login)
        {
            if (player != Player) return new Promise((resolve, reject) => reject(new Exception("the player is not the loaded one")));
            Attach(player, Identity.From(login));
            WriteSlots();
            Logger.Trace("signed in " + player.LiNKAccount.ID);
            return Sync(player).Then(() => player.LiNKAccountController.RaiseNewAccount(player.LiNKAccount));
        }

        public void Clear()
        {
            if (Player != null) Player.active = false;
            Player = null;
            slot = null;
            loaded = new Promise<TPlayer>();
        }

        /// <summary>Signs out: the next load without a token takes a slot with no account.</summary>
        public void LogOut()
        {
            slots = slots ?? ReadSlots();
            if (CurrentSlot().LiNKID != null) Use(slots.All.Find(s => s.LiNKID == null) ?? new Slot());
            if (Player != null)
            {
                Player.LiNKAccount = null;
                slot = CurrentSlot();
            }
            WriteSlots();
        }

        public List<PlayerSlotInfo> GetPlayerSlotsInfo()
        {
            slots = slots ?? ReadSlots();
            return slots.All.ConvertAll(s => new PlayerSlotInfo { LiNKID = s.LiNKID, DisplayName = s.DisplayName });
        }

        // ---- keeping the save in step with the service ----

        internal override void SavePlayer(object player)
        {
            if (player == Player && Player.active) Upload(Player, slot);
        }

        /// <summary>Saves on this machine and, for a signed-in player, as the next version on the service (not while a conflict waits for its choice).</summary>
        IPromise Upload(TPlayer player, Slot into)
        {
            into.Data = JsonConvert.SerializeObject(player.Data);
            into.Dirty = true;
            WriteSlots();
            if (player.LiNKAccount == null || sessionConflict || resolvingConflict || player.Data == null) return Promise.Resolved();
            var done = new Promise();
            string session = player.LiNKAccount.SessionID, data = Encode(into.Data);
            int baseVersion = into.Version;
            Renromex.LiNK.Action<int>.Send((error, version) =>
            {
                if (error == null)
                {
                    into.Version = version;
                    into.Dirty = false;
                    WriteSlots();
                    done.Resolve();
                }
                else if (error.Level == HttpError.ErrorLevel.Conflict && player == Player) Sync(player).Then(done.Resolve, done.Reject);
                else
                {
                    Logger.Trace("save not sent: " + error);
                    done.Resolve();
                }
            }, () => AccountService.WriteSave(session, playSession, data, baseVersion, false));
            return done;
        }

        /// <summary>Takes the account's play session and compares the save with the service's: the newer one wins, and when both
        /// changed (another session wrote first) the data-conflict resolver picks.</summary>
        IPromise Sync(TPlayer player)
        {
            var done = new Promise();
            Slot into = slot;
            string session = player.LiNKAccount.SessionID;
            Renromex.LiNK.Action<AccountService.Save>.Send((error, remote) =>
            {
                if (error != null) { done.Reject(new Exception(error.ToString())); return; }
                if (remote == null || remote.version == into.Version)
                {
                    (remote == null || into.Dirty ? Upload(player, into) : Promise.Resolved()).Then(done.Resolve, done.Reject);
                    return;
                }
                TData remoteData = JsonConvert.DeserializeObject<TData>(Decode(remote.data));
                var resolver = DataConflictResolver == null ? null : DataConflictResolver();
                if (!into.Dirty || player.Data == null)
                {
                    player.Data = remoteData;
                    into.Data = JsonConvert.SerializeObject(remoteData);
                    into.Version = remote.version;
                    into.Dirty = false;
                    WriteSlots();
                    done.Resolve();
                    if (resolver != null) resolver.RaiseNewData(remoteData);
                    return;
                }
                Logger.Trace("the save on the service was written by another session");
                resolvingConflict = true;
                IPromise<TData> chosen = resolver == null ? Promise<TData>.Resolved(remoteData) : resolver.Resolve(new DataConflictException<TData>(player.Data, remoteData));
                chosen.Then(data =>
                {
                    resolvingConflict = false;
                    player.Data = data;
                    into.Version = remote.version;
                    return Upload(player, into);
                }).Then(done.Resolve, done.Reject);
            }, () =>
            {
                AccountService.ClaimPlaySession(session, playSession);
                return AccountService.LoadSave(session);
            });
            return done;
        }

        IEnumerator KeepInStep()
        {
            float nextSync = 0f, nextCheck = 0f;
            while (true)
            {
                yield return new WaitForSeconds(1f);
                var player = Player;
                if (player == null || player.LiNKAccount == null || !player.active || sessionConflict) continue;
                float now = Time.realtimeSinceStartup;
                if (now >= nextSync)
                {
                    nextSync = now + Configuration.AutoSyncPeriodSeconds;
                    if (slot.Dirty) Upload(player, slot);
                }
                if (now >= nextCheck)
                {
                    nextCheck = now + Configuration.AutoCheckPlaySessionPeriodSeconds;
                    CheckPlaySession(player);
                }
            }
        }

        void CheckPlaySession(TPlayer player)
        {
            string session = player.LiNKAccount.SessionID;
            Renromex.LiNK.Action<bool>.Send((error, isActive) =>
            {
                if (error != null || isActive || player != Player) return;
                Logger.Trace("another session is playing " + player.LiNKAccount.ID);
                sessionConflict = true;
                player.RaisePlaySessionConflict().Then(() =>
                {
                    sessionConflict = false;
                    if (player == Player) Sync(player);
                });
            }, () => AccountService.IsPlaySessionActive(session, playSession));
        }
    }

    /// <summary>Reads data stored by the framework: gzip-compressed JSON.</summary>
    public static class Codec
    {
        public static readonly Renromex.LiNK.JsonUtils.JsonConverter Json = new Renromex.LiNK.JsonUtils.JsonConverter();

        public static T Deserialise<T>(byte[] bytes)
        {
            return Json.DeserializeObject<T>(GzipCodec.Unzip(bytes));
        }
    }
}

namespace Renromex.Players.Utils.Codec
{
    public static class GzipCodec
    {
        public static bool IsGzip(byte[] bytes) { return bytes.Length > 1 && bytes[0] == 0x1f && bytes[1] == 0x8b; }

        public static byte[] Zip(string text)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, System.IO.Compression.CompressionLevel.Optimal))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }

        public static string Unzip(byte[] bytes)
        {
            using (var gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}

namespace Renromex.LiNK.JsonUtils
{
    public class JsonConverter
    {
        public T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}

namespace Renromex.Players.LiNKAccountControllers
{
    public enum AuthProviderType { LiNK, NKWebsite, Facebook, GooglePlay, GameCenter, GameCircle }

    /// <summary>Signs the player in to a LiNK account, with a provider's token or the account page's login, and links providers to it.</summary>
    public class LiNKAccountController
    {
        public class Providers
        {
            public AuthenticationProvider<FacebookToken> Facebook;
            public AuthenticationProvider<GooglePlayToken> GooglePlay;
            public AuthenticationProvider<GameCenterToken> GameCenter;
            public AuthenticationProvider<GameCircleToken> GameCircle;
            public AuthenticationProvider<NKWebsiteToken> NKWebsite;

            internal IPromise<AuthenticationProviderToken> AskForToken(AuthProviderType type)
            {
                switch (type)
                {
                    case AuthProviderType.Facebook: return Ask(Facebook, type);
                    case AuthProviderType.GooglePlay: return Ask(GooglePlay, type);
                    case AuthProviderType.GameCenter: return Ask(GameCenter, type);
                    case AuthProviderType.GameCircle: return Ask(GameCircle, type);
                    case AuthProviderType.NKWebsite: return Ask(NKWebsite, type);
                    default: return Refused("sign in to " + type + " on the account page");
                }
            }

            static IPromise<AuthenticationProviderToken> Refused(string reason)
            {
                return new Promise<AuthenticationProviderToken>((resolve, reject) => reject(new Exception(reason)));
            }

            static IPromise<AuthenticationProviderToken> Ask<T>(AuthenticationProvider<T> provider, AuthProviderType type) where T : AuthenticationProviderToken
            {
                if (provider == null) return Refused("no " + type + " provider");
                return provider.AskForAuthToken().Then(token => (AuthenticationProviderToken)token);
            }
        }

        public Providers AuthenticationProviders = new Providers();
        public Api LiNK { get; private set; }
        public event System.Action<LiNKAccount> NewLiNKAccountEvent;
        public event System.Action<Identity> IdentityUpdatedEvent;

        readonly Func<LiNKAccount> account;
        readonly Func<LoginResponseModel, IPromise> logIn;

        internal LiNKAccountController(Api api, Func<LiNKAccount> account, Func<LoginResponseModel, IPromise> logIn)
        {
            LiNK = api;
            this.account = account;
            this.logIn = logIn;
        }

        public IPromise LogPlayerIn(LoginResponseModel login)
        {
            return logIn(login);
        }

        public IPromise LoginToAuthProvider(AuthProviderType type)
        {
            return AuthenticationProviders.AskForToken(type).Then(token => Ask(done => LiNK.GetIdentity(token, done)).Then(identity => LogPlayerIn(identity.ToLogin())));
        }

        /// <summary>Adds the provider's account to the signed-in account.</summary>
        public IPromise LinkToAuthProvider(AuthProviderType type)
        {
            if (account() == null) return new Promise((resolve, reject) => reject(new Exception("not signed in")));
            return AuthenticationProviders.AskForToken(type).Then(token => Ask(done => LiNK.LinkProvider(account().SessionID, token, done))).Then(identity => LoadNewLiNKAccountDetails());
        }

        /// <summary>Reads the signed-in account's details again (after they changed on the account page).</summary>
        public void LoadNewLiNKAccountDetails()
        {
            var current = account();
            if (current == null) return;
            LiNK.GetSessionIdentity(current.SessionID, (error, identity) =>
            {
                if (error != null) return;
                current.DisplayName = identity.DisplayName;
                if (IdentityUpdatedEvent != null) IdentityUpdatedEvent(identity);
            });
        }

        internal void RaiseNewAccount(LiNKAccount newAccount)
        {
            if (NewLiNKAccountEvent != null) NewLiNKAccountEvent(newAccount);
        }

        static IPromise<Identity> Ask(System.Action<Renromex.LiNK.Action<Identity>.Callback> call)
        {
            var result = new Promise<Identity>();
            call((error, identity) =>
            {
                if (error != null) result.Reject(new Exception(error.ToString()));
                else result.Resolve(identity);
            });
            return result;
        }
    }

    /// <summary>The account page in a web view. There is no browser here: the index (sign-in) page signs in the user of
    /// this machine with the account service, the other pages show nothing, and no scripts run.</summary>
    public class WebviewFromPlugin
    {
        public event System.Action LoadedEvent;
        public event System.Action RestoredEvent;
        public event System.Action CloseEvent;
        public event System.Action UpdatedEvent;
        public event System.Action LinkedEvent;
        public event System.Action<AuthProviderType> LinkingEvent;
        public event System.Action<AuthProviderType> LoginToAuthProviderEvent;
        public event System.Action<LoginResponseModel> LoggedInEvent;

        public string Url;
        public bool IsOpen;
        public bool IsLoading;

        public static WebviewFromPlugin Create(string url)
        {
            var webview = new WebviewFromPlugin { Url = url };
            webview.Open();
            return webview;
        }

        public void Open()
        {
            IsOpen = true;
            EngineLoop.Post(() => { if (IsOpen && LoadedEvent != null) LoadedEvent(); });
        }

        public void Close() { IsOpen = false; }
        public void ShowLoading() { IsLoading = true; }
        public void HideLoading() { IsLoading = false; }
        public void ShowProfilePage() { }
        public void RunJavascript(string script) { }

        public void ShowIndexPage()
        {
            string user = System.Environment.UserName;
            EngineLoop.Post(() =>
            {
                if (!IsOpen || LoggedInEvent == null) return;
                try { LoggedInEvent(AccountService.SignIn(new LocalUserToken().Provider, user, user)); }
                catch (ServiceError e) { ShowErrorMessage(AuthProviderType.LiNK, e.Error.ToString()); }
            });
        }

        public void ShowErrorMessage(AuthProviderType authProviderType, string message)
        {
            Debug.LogWarning("Account page (" + authProviderType + "): " + message);
        }
    }
}

/// <summary>A player service is asked for its one instance by its own type, e.g. TKProfileService.getSingleton().</summary>
public static class PlayerServiceSingleton
{
    extension<T>(T) where T : Renromex.Players.PlayerServiceComponent
    {
        public static T getSingleton() { return NKDontDestroySingleton<T>.getSingleton(); }
    }
}
