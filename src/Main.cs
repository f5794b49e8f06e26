/*
 * Runs the client's startup sequence and keeps the signed-in account in step with the hosting web
 * page. Initialise does one-time process setup and then starts the InitialiseEverything coroutine.
 * That coroutine walks through settings loading, version gating, bundle download, profile loading,
 * and timer and store setup, publishing progress, stage text, error text and a tri-state success
 * flag through read-only properties. On the onNK path it also starts a two-second poll that
 * compares the page's login cookies with the loaded profile, then either attaches an account or
 * resets to the title scene. ResetAndLoadTitleScreen stops both coroutines and tears the session
 * down so Initialise can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Renromex.Framework.Utils;
using UnityEngine;

using Renromex.Framework;
using Renromex.Framework.AssetBundles;
using Renromex.Framework.LiNK.SKU;
using Renromex.LiNK;
using Renromex.LiNK.AuthenticationProviders;
using Renromex.Players;
using SmartLocalization;
using Renromex.LiNK.Errors;
using Renromex.LiNK.DataModels;
using NKUnity;

using UserModel = Renromex.LiNK.DataModels.UserModel;
using SessionModel = Renromex.LiNK.DataModels.SessionModel;
using LoginResponseModel = Renromex.LiNK.DataModels.LoginResponseModel;

public class Main : NKSingleton<Main>
{
    #region Initialisation

    // Info
    public bool? initialiseSucceeded { get; private set; }
    public float initialiseProgress { get; private set; }
    public string initialiseStage { get; private set; }
    public string initialiseErrorTitle { get; private set; }
    public string initialiseErrorMessage { get; private set; }

    /// <summary>
    /// Handles to the running pipeline and the login poll. Initialise and ResetAndLoadTitleScreen
    /// stop these before doing anything else, so two runs never overlap.
    /// </summary>
    private Coroutine initialisationInProgress;
    private Coroutine pollForNKLoginRoutine;

    /// <summary>
    /// Last reply from the page script, written by InjectLoginData. FetchNKLoginData splits it as
    /// either "0" or "1:user:name:token", with each field URI-encoded.
    /// </summary>
    private string nkLoginData;

    void Start()
    {
        // Kept across scene loads, and renamed because the page script in FetchNKLoginData
        // addresses its SendMessage reply to the object called TKMain.
        DontDestroyOnLoad(this);
        this.name = "TKMain";
    }

    public void Initialise()
    {
        // Process-wide setup is guarded by a static flag, so calling Initialise again to retry
        // only restarts the coroutine pipeline.
        StaticInitialise();
        if (initialisationInProgress != null)
            StopCoroutine(initialisationInProgress);
        if (pollForNKLoginRoutine != null)
            StopCoroutine(pollForNKLoginRoutine);
        initialisationInProgress = StartCoroutine(InitialiseEverything());
    }

    private static bool staticInitialised;
    /// <summary>
    /// Setup that must happen once per process: background running, low loading priority, analytics
    /// and ads initialisation, connectivity checking, and choosing the language from the detected
    /// code.
    /// </summary>
    private static void StaticInitialise()
    {
        // Execute some scripts only once
        if (staticInitialised)
            return;
        // Set before the rest of the setup runs, so any later caller returns immediately.
        staticInitialised = true;

        Application.runInBackground = true;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Shader.EnableKeyword("UNITY_5_4_OR_NEWER");

        SA_Singleton<FlurryUnity>.Instance.Init();

        // AppsFlyer
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");

        // Ads
        NKDontDestroySingleton<AdsHelper>.getSingleton().Init();

        // Firebase event observer
        NKSingleton<Main>.Instance.gameObject.AddComponent<FirebaseHandler>();

        // Internet connectivity
        InternetConnectivity.Create();

        // Localisation
        string languageCode = LoadAllLanguages.GetLanguageCode();
        LanguageManager.Instance.ChangeLanguage(languageCode);
    }

    IEnumerator InitialiseEverything()
    {
        // Resets the published state at the start of every run, so a retry after a failure reports
        // as in progress again.
        initialiseSucceeded = null;
        initialiseProgress = 0.09F;
        initialiseStage = Localization.Instance.GetText("TitleMenu.Status.Loading");
        yield return null;

        // Explicitly initialise BestHTTP's HTTPManager before attempting any HTTP transfer.
        if (HTTPUpdateDelegator.Instance == null)
            HTTPManager.Setup();
        // The delegator drives the HTTP library's updates; keeping it across scene loads means
        // later scene changes do not destroy it.
        DontDestroyOnLoad(HTTPUpdateDelegator.Instance);


        initialiseProgress = 0.10F;
        initialiseStage = Localization.Instance.GetText("TitleMenu.Status.LoadingSettings");
        bool? skuSettingsSuccess = null;
        Exception skuSettngsException = null;
        // The loader reports through a callback, so the coroutine polls a nullable flag once per
        // frame. Null means still waiting, and the exception is kept for the error message.
        NKDontDestroySingleton<SKUSettingsManager>.getSingleton().Load((exception, success) => { skuSettingsSuccess = success; skuSettngsException = exception; });
        while (skuSettingsSuccess == null)
            yield return null;
        if (!skuSettingsSuccess.Value)
        {
            initialiseSucceeded = false;
            initialiseErrorTitle = "Error";
            initialiseErrorMessage = "SKU settings couldn't be loaded.\n" + skuSettngsException.Message + ".";
            yield break;
        }
        // Version gate: a build number below the minimum from the just-loaded settings stops
        // initialisation with the localised update-client message. For example, build 40 against a
        // minimum of 42 fails here.
        if (BuildInfoSettings.Instance.buildNumber < NKDontDestroySingleton<SKUSettingsManager>.getSingleton().Versions.minimum)
        {
            initialiseSucceeded = false;
            initialiseErrorTitle = Localization.Instance.GetText("TitleMenu.UpdateClient.Title");
            initialiseErrorMessage = Localization.Instance.GetText("TitleMenu.UpdateClient.Message");
            yield break;
        }

        // Must follow the settings load, since the ping address comes from the remote game config.
        InternetConnectivity.addressToPing = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.onlinePingURL;

        if (!NKDontDestroySingleton<BundleDownloadManager>.getSingleton().IsDone())
        {
            if (Application.isEditor && !AssetBundlesSettings.Instance.editorSimulation)
            {
                // This runs the client from Unity editor without intending to simulate the client's asset loading behaviour.
                NKDontDestroySingleton<BundleDownloadManager>.getSingleton().CacheNonBundleModePaths();
            }
            else
            {
                // Player bundle download is blocking because the player should wait if there's something new they need to download.
                NKDontDestroySingleton<BundleDownloadManager>.getSingleton().StartDownload();
                // Blocking wait: each frame, the download manager's own status text and progress
                // replace the stage and progress shown to the player, until IsDone reports true.
                while (!NKDontDestroySingleton<BundleDownloadManager>.getSingleton().IsDone())
                {
                    initialiseStage = NKDontDestroySingleton<BundleDownloadManager>.getSingleton().GetStatus();
                    initialiseProgress = NKDontDestroySingleton<BundleDownloadManager>.getSingleton().GetProgress();
                    yield return null;
                }
            }
        }

        initialiseStage = Localization.Instance.GetText("TitleMenu.Status.LoadingPlaying");
        initialiseProgress = 0.43F;

        TKProfileService liNKService = NKDontDestroySingleton<TKProfileService>.getSingleton();
        // Sync periods come from the game config and are cast to whole seconds for the profile
        // service options.
        liNKService.Options.AutoCheckPlaySessionPeriodSeconds = (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.playSessionSyncInterval;
        liNKService.Options.AutoSyncPeriodSeconds = (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.dataSyncInterval;

        // Stays null unless a portal branch below obtains a login token. A null token is still
        // passed to Load, after LogOut clears any previous account.
        AuthenticationProviderToken token = null;

        if (TKProfileService.onKong)
        {
            initialiseStage = "Connecting to Kongregate API";
            initialiseProgress = 0.40F;
            bool waitingForKong = true;
            // The token arrives through a promise callback, so waitingForKong holds the coroutine
            // until the callback runs, whether or not a token came back.
            new KongregateAuthProvider().AskForAuthToken().Then(kongToken =>
            {
                if (kongToken != null)
                {
                    Debug.Log("load kong token");
                    token = kongToken;
                }
                waitingForKong = false;
            });
            while (waitingForKong)
                yield return null;
            if (token == null)
            {
                liNKService.LogOut();
                // Without a token, the player is logged out and the portal's login action is
                // routed to the account controller's LoginHandler.
                KongregateAPIBehaviour.instance.onLoginAction = KongregateLiNKAccountController.LoginHandler;
            }

            NKDontDestroySingleton<AdsHelper>.getSingleton().AddKongConnector();
        }
        if (TKProfileService.onNK)
        {
            initialiseStage = "Connecting to Fernbird Studios";
            initialiseProgress = 0.40F;
            // Reads the login cookies from the hosting page; see FetchNKLoginData for the reply
            // format.
            token = FetchNKLoginData();
            if (token == null)
                liNKService.LogOut();
            // Started whether or not a token was found, so a later login or logout on the page is
            // noticed by PollForNKLoginLogout.
            pollForNKLoginRoutine = StartCoroutine(PollForNKLoginLogout());

            if (token != null)
            {
                Debug.Log("IronSource init API");
                IronSourceAPIBehaviour.Init();
                // The ad API is initialised with the cookie's user id. The cast holds because on
                // this path token was just reassigned from FetchNKLoginData.
                IronSourceAPIBehaviour.instance.InitAPI((token as NKWebsiteToken).UserID);

                NKDontDestroySingleton<AdsHelper>.getSingleton().AddIronSourceConnector();
            }
        }

        bool? loadSuccess = null;
        // The resolver is installed before Load, so it is in place for any data conflict met
        // during loading.
        liNKService.DataConflictResolver = () => TKDataConflictResolver.Instance;
        // Load settles its promise through one of the two callbacks. The rejection path fills in
        // the error title and message before setting loadSuccess, so they are ready when the
        // coroutine wakes.
        liNKService.Load(token).Then(delegate (TKProfile _)
        {
            loadSuccess = true;
        }, delegate (Exception reason)
        {
            loadSuccess = false;
            // if IndexOf = -1, then it's not in maintenance - any other reason will get addressed here
            if (reason.Message.IndexOf("ERR_API_IS_NOT_AVAILABLE") > -1)
            {
                initialiseErrorTitle = Localization.Instance.GetText("TitleMenu.Maintenance.Title");
                initialiseErrorMessage = Localization.Instance.GetText("TitleMenu.Maintenance.Message");
            }
            else
            {
                initialiseErrorTitle = "Error";
                initialiseErrorMessage = reason.Message;
            }
        });
        while (loadSuccess == null)
            yield return null;
        if (!loadSuccess.Value)
        {
            initialiseSucceeded = false;
            Debug.Log(initialiseErrorMessage);
            yield break;
        }
        initialiseStage = Localization.Instance.GetText("TitleMenu.Status.LoadingGame");
        initialiseProgress = 0.82F;
        bool? timerInitSuccess = null;
        // Uses the same callback-to-nullable wait as the settings load; a failed timer stops
        // initialisation with a fixed message.
        NKDontDestroySingleton<NKTimer>.getSingleton().Init((success) => { timerInitSuccess = success; });
        while (timerInitSuccess == null)
            yield return null;
        if (!timerInitSuccess.Value)
        {
            initialiseSucceeded = false;
            initialiseErrorTitle = "Error";
            initialiseErrorMessage = "Timer is not available";
            yield break;
        }
        StoreHelper.Init();
        StoreHelper.storeController.Load();
        // Clearing the handle marks no pipeline as running. Success is published last, after
        // progress reaches 1, so a reader that sees true also sees the final stage.
        initialisationInProgress = null;
        initialiseProgress = 1;
        initialiseStage = "Complete";
        initialiseSucceeded = true;
    }

    /// <summary>
    /// Stops the pipeline and the poll, resets the published state, and drops the profile service
    /// data, the secure profile and the tutorial state before loading TitleScene. The poll also
    /// calls this, which ends the poll itself.
    /// </summary>
    public void ResetAndLoadTitleScreen()
    {
        if (initialisationInProgress != null)
            StopCoroutine(initialisationInProgress);
        if (pollForNKLoginRoutine != null)
            StopCoroutine(pollForNKLoginRoutine);
        initialiseSucceeded = null;
        initialiseProgress = 0.0F;
        initialiseStage = null;

        NKDontDestroySingleton<TKProfileService>.getSingleton().Clear();
        Secure.PlayerProfile.Release();
        BNewTutorialManager.SetNull();
        NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("TitleScene", true);
    }

    private NKWebsiteToken FetchNKLoginData()
    {
        // The page script answers through SendMessage to TKMain.InjectLoginData. It sends "0" when
        // the loggedin cookie is absent, otherwise "1:" followed by the user, name and token
        // cookies, each URI-encoded so a colon inside them cannot break the split.
        Application.ExternalEval(@"
            var loggedIn = $.cookie('loggedin');
            if(loggedIn === undefined || loggedIn === null)
            {{
                SendMessage('TKMain', 'InjectLoginData', '0');
            }}
            else
            {{
                var user = $.cookie('user');
                var name = $.cookie('name');
                var token = $.cookie('token');
                var sendMe = '1:'+encodeURIComponent(user)+':'+encodeURIComponent(name)+':'+encodeURIComponent(token);
                SendMessage('TKMain', 'InjectLoginData', sendMe);
            }}
        ");

        // Reads whatever InjectLoginData last stored. For example, "1:42:Player%3A1:abc" splits
        // into four sections and yields UserID 42, DisplayName Player:1 and Token abc.
        string[] sections = nkLoginData.Split(':');
        if (sections[0] == "0")
            return null;
        else
        {
            // The user id is also stored on the profile service's static field, alongside the
            // token.
            TKProfileService.nkUserID = Uri.UnescapeDataString(sections[1]);
            NKWebsiteToken token = new NKWebsiteToken();
            token.UserID = Uri.UnescapeDataString(sections[1]);
            token.DisplayName = Uri.UnescapeDataString(sections[2]);
            token.Token = Uri.UnescapeDataString(sections[3]);
            return token;
        }
    }

    public void InjectLoginData(string data)
    {
        this.nkLoginData = data;
    }

    /// <summary>
    /// Every two seconds, once the profile has loaded, compares the page's login state with the
    /// profile's linked account. An account with no cookie logs out by resetting; a cookie with no
    /// account looks up the identity and attaches it; a matching state changes nothing.
    /// </summary>
    private IEnumerator PollForNKLoginLogout()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);

            // isLoaded holds the loop until the check below finishes, so at most one check is in
            // flight. Paths that reset never set it, and the reset stops this coroutine instead.
            bool isLoaded = false;
            NKDontDestroySingleton<TKProfileService>.getSingleton().WaitUntilLoaded.Then(player =>
            {
                var token = FetchNKLoginData();

                // Automatic log out
                if (player.LiNKAccount != null && token == null)
                {
                    ResetAndLoadTitleScreen();
                }
                // Automatic log in
                else if (player.LiNKAccount == null && token != null)
                {
                    NKDontDestroySingleton<TKProfileService>.getSingleton().LiNK.GetIdentity(token, delegate (HttpError error, Identity response)
                    {
                        if (error != null)
                        {
                            ResetAndLoadTitleScreen();
                        }
                        else
                        {
                            string id = response.LiNKID;
                            List<PlayerSlotInfo> list = NKDontDestroySingleton<TKProfileService>.getSingleton().GetPlayerSlotsInfo();
                            foreach (PlayerSlotInfo current in list)
                            {
                                // If the identity's id already belongs to a stored player slot,
                                // the session is reset rather than attaching the account to the
                                // current player.
                                if (current.LiNKID == id)
                                {
                                    ResetAndLoadTitleScreen();
                                    return;
                                }
                            }
                            this.AttachALinkAccountToPlayer(player, response);

                            isLoaded = true;
                        }
                    });
                }
                else
                    isLoaded = true;
            });
            while (!isLoaded)
                yield return null;
        }
    }

    private void AttachALinkAccountToPlayer(TKProfile player, Identity response)
    {
        // Copies the identity's fields into the login response shape that LogPlayerIn takes, with
        // the session id carried in the session part.
        player.LiNKAccountController.LogPlayerIn(new LoginResponseModel()
        {
            user = new UserModel()
            {
                nkapiID = response.LiNKID,
                displayName = response.DisplayName,
                avatar = response.Avatar,
                clan = response.Clan,
                continent = response.Continent,
                country = response.Country,
                email = response.Email,
                online = response.Online,
                onlineApp = response.OnlineApp,
                providersAvailable = response.ProvidersAvailable,
            },
            session = new SessionModel()
            {
                sessionID = response.SessionID
            }
        });
    }
    #endregion
}
