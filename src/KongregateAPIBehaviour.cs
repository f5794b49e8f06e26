/*
 * Bridges the game to the Kongregate page script: C# runs JavaScript through
 * Application.ExternalEval or ExternalCall, and the page answers with SendMessage calls to a
 * GameObject named KongregateAPI, which routes them to this class's methods. Init creates that
 * persistent singleton, and InitAPI then loads the page API once. When the page reports the load,
 * OnKongregateAPILoaded stores the player's id, name and token and hooks the login event. Store,
 * item-list, consume and ad requests each keep one pending callback in a field, and the matching
 * On... message method invokes it and then clears it. Replies arrive as pipe-joined strings that
 * are split on the C# side.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Renromex.Framework.Utils;
using UnityEngine;

/// <summary>
/// Handles singleton API calls to Kongregate and their callback once they finish executing
/// </summary>
public class KongregateAPIBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Set once by Init; other classes read the player fields through it.
    /// </summary>
    public static KongregateAPIBehaviour instance = null;

    /// <summary>
    /// Static, so the page API is requested at most once per run, whichever component instance
    /// asks.
    /// </summary>
    private static bool initializedAPI = false;
    public string userId = null;
    public string username = null;
    public string gameAuthToken = null;

    /// <summary>
    /// Invoked after each login event, once userId, username and gameAuthToken hold the new
    /// player's values.
    /// </summary>
    public Action onLoginAction = null;

    /// <summary>
    /// Held only until the page reports the API load, then run and cleared.
    /// </summary>
    private Action initApiCallback = null;

    /// <summary>
    /// Static like initializedAPI, so the ad event listeners are registered at most once per run.
    /// </summary>
    private static bool initializedIncentivizedAds;
    /// <summary>
    /// Follows the latest adsAvailable or adsUnavailable event; it stays false until the first
    /// adsAvailable arrives.
    /// </summary>
    private bool incentivizedAdsAvailable;

    private bool waitingForLoad = false;
    private bool isGuest;

    /// <summary>
    /// Each request kind keeps a single pending callback. A second request of the same kind made
    /// before the reply arrives replaces the first caller's callback.
    /// </summary>
    private PurchaseCallbackPattern PurchaseCallback;
    private RequestItemListCallbackPattern RequestItemListCallback;
    private RequestItemListCallbackPattern RequestUserItemListCallback;
    private ConsumeItemCallbackPattern ConsumeItemCallback;
    private ShowAdCallbackPattern ShowAdCallback;

    public delegate void ConsumeItemCallbackPattern(bool success);
    public delegate void PurchaseCallbackPattern(bool success);
    public delegate void RequestItemListCallbackPattern(bool success, List<KongStoreItem> items);
    public delegate void ShowAdCallbackPattern(bool adCompleted);


    //Helper functions for finding and initializing the singleton instance. Insures that only one instance of the API exists at a time
    #region API Initializing
    /// <summary>
    /// Rather than having an API object that has to be set up in the scene, we instead initialize it when we first request 
    /// something from it. This function contains the boilerplate code required to do that!
    /// </summary>
    public static void Init()
    {
        // Repeated calls return early, so callers can call Init before every use.
        if(instance != null)
        {
            return;
        }

        GameObject newObject = new GameObject();
        instance = newObject.AddComponent<KongregateAPIBehaviour>();

		// Keeps the object across scene loads, so page replies addressed to KongregateAPI still
		// find a receiver.
		DontDestroyOnLoad(newObject);

        // The page script addresses every SendMessage by this exact object name; every reply
        // handled below depends on it.
        newObject.name = "KongregateAPI";
    }

    /// <summary>
    /// If the API was already requested, the callback runs at once. Otherwise it is stored for
    /// OnKongregateAPILoaded. initializedAPI is set before the load is requested.
    /// </summary>
    public void InitAPI(Action callback)
    {
        if (initializedAPI == false)
        {
            initializedAPI = true;
            initApiCallback = callback;
            LoadAPI();
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Asks the page's support script to initialise the API and report back to
    /// OnKongregateAPILoaded on the KongregateAPI object. The typeof guard skips this when that
    /// script is absent, and in that case initApiCallback stays pending.
    /// </summary>
    private void LoadAPI()
    {
        // Conditionally eval API instantiation so that running on Kongregate in development mode won't break
       Application.ExternalEval(
            "if(typeof(kongregateUnitySupport) != 'undefined')\r\n" +
            "            {\r\n" +
            "                kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded');\r\n" +
            "            };");
    }

    /// <summary>
    /// This function is called by Kongregate once the API has loaded
    /// </summary>
    public void OnKongregateAPILoaded(string userInfoString)
    {
        // ReadUserInfo runs before the callback, so callers find userId, username and
        // gameAuthToken already filled.
        ReadUserInfo(userInfoString);
        ConnectLoginEvent();

        waitingForLoad = false;
        if (initApiCallback != null)
        {
            initApiCallback();
        }
        // Cleared so that a later load message cannot run the same callback again.
        initApiCallback = null;
    }

    /// <summary>
    /// This function tells Kongregate to call OnKongregateUserLogin when the player logs in
    /// </summary>
    private void ConnectLoginEvent()
    {
        // The listener sends the same id|name|token string that the load message carries, so
        // ReadUserInfo parses both.
        Application.ExternalEval(
            @"
            kongregate.services.addEventListener('login', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                var services = kongregate.services;
                var params=[services.getUserId(), services.getUsername(), 
                            services.getGameAuthToken()].join('|');

                unityObject.SendMessage('KongregateAPI', 'OnKongregateUserLogin', params);
            });
        ");
    }

    //Called by Kongregate automatically when a user logs in
    public void OnKongregateUserLogin(string userInfoString)
    {
        ReadUserInfo(userInfoString);

        if (onLoginAction != null)
        {
            onLoginAction();
        }
    }

    /// <summary>
    /// Asks the page to send the guest flag back through SetIsGuest, then returns isGuest, which
    /// holds whatever SetIsGuest last stored.
    /// </summary>
    public bool IsGuest()
    {
        Application.ExternalEval(
            @"
            var unityObject = kongregateUnitySupport.getUnityObject();
            var isGuest = kongregate.services.isGuest().toString();
            unityObject.SendMessage('KongregateAPI', 'SetIsGuest', isGuest);
        ");

        return isGuest;
    }
    public void SetIsGuest(string returnValue)
    {
        // Only the exact string "true" counts as guest; anything else, including null, means not a
        // guest.
        isGuest = returnValue == "true";
    }

    /// <summary>
    /// Parses user information from a pipe separated string, and stores the values in fields
    /// </summary>
    private void ReadUserInfo(string userInfoString)
    {
        // Expects at least three fields, and fewer throw IndexOutOfRangeException. For example,
        // "42|player|tok" gives userId 42, username player and token tok.
        string[] infoSplit = userInfoString.Split('|');
        userId = infoSplit[0];
        username = infoSplit[1];
        gameAuthToken = infoSplit[2];

        Debug.Log("OnKongregateAPILoaded username: " + username + ", userId: " + userId);
    }
   
    public void ShowRegistrationBox()
    {
        Application.ExternalCall("kongregate.services.showRegistrationBox");
    }
    #endregion

    //Kongregate store functions
    #region Item and Kreds
    public void PurchaseItem(string itemIdentifier, PurchaseCallbackPattern callback)
    {
        PurchaseCallback = callback;

        // Braces are doubled because string.Format treats single braces as placeholders. The
        // identifier is escaped because it sits inside a single-quoted JavaScript literal.
        Application.ExternalEval(string.Format(@"
                kongregate.mtx.purchaseItems(['{0}'], function(result) 
                {{
                    var unityObject = kongregateUnitySupport.getUnityObject();
                    unityObject.SendMessage('KongregateAPI', 'OnPurchaseComplete', result.success.toString());
                }});
            ", EscapeJsString(itemIdentifier)));
    }
    /// <summary>
    /// The backslash is replaced first so that the backslashes added for quotes and line breaks are
    /// not doubled again. For example, it's becomes it\'s.
    /// </summary>
    private static string EscapeJsString(string value)
    {
        if (value == null)
        {
            return null;
        }
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }
    private void OnPurchaseComplete(string returnValue)
    {
        // The page sends result.success.toString(), so the value is "true" or "false".
        bool success = returnValue == "true";
        if (PurchaseCallback != null)
        {
            PurchaseCallback(success);
        }
        PurchaseCallback = null;
    }


    public void RequestItemList(RequestItemListCallbackPattern callback)
    {
        RequestItemListCallback = callback;
        
        // On success the page sends a flat id|identifier|price list with three fields per item, or
        // an empty string when the store has no items.
        Application.ExternalEval(
            @"
            kongregate.mtx.requestItemList([], function(result)
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                if (result.success)
                {
                    var fruits = [];
                    if(result.data.length == 0)
                    {
                        unityObject.SendMessage('KongregateAPI', 'OnRequestItemListComplete', '');
                    }
                    else
                    {
                        for (var i = 0; i < result.data.length; i++)
                        {
                            var item = result.data[i];
                            fruits.push(item.id.toString());
                            fruits.push(item.identifier);
                            fruits.push(item.price.toString());
                        }
                        var params = fruits.join('|');
                        unityObject.SendMessage('KongregateAPI', 'OnRequestItemListComplete', params);
                    }
                }
                else
                {
                    unityObject.SendMessage('KongregateAPI', 'OnRequestItemListFailed');
                }
            });
        ");
    }
    private void OnRequestItemListComplete(string returnValue)
    {
        List<KongStoreItem> kongItems = new List<KongStoreItem>();
		// An empty reply still reports success, with an empty list.
		if (string.IsNullOrEmpty(returnValue) == false)
		{
			string[] itemsSplit = returnValue.Split('|');
			// Steps by three to match the JavaScript triples. For example,
			// "7|sword|20|8|shield|15" yields two items, with sword costing 20. int.Parse throws
			// if a price is not numeric.
			for (int i = 0; i < itemsSplit.Length; i += 3)
			{
				KongStoreItem kItem = new KongStoreItem();
				kItem.id = itemsSplit[i];
				kItem.identifier = itemsSplit[i + 1];
				kItem.kredCost = int.Parse(itemsSplit[i + 2]);
				kongItems.Add(kItem);
			}
		}

        if (RequestItemListCallback != null)
        {
            RequestItemListCallback(true, kongItems);
        }
        RequestItemListCallback = null;
    }
    /// <summary>
    /// The page sends this message without a value on failure. The callback then gets null, not an
    /// empty list.
    /// </summary>
    private void OnRequestItemListFailed()
    {
        if (RequestItemListCallback != null)
        {
            RequestItemListCallback(false, null);
        }
        RequestItemListCallback = null;
    }

    public void RequestUserItemList(RequestItemListCallbackPattern callback)
    {
        RequestUserItemListCallback = callback;

        // Sends two fields per item and drops items with no remaining uses. A list whose items are
        // all used up therefore also arrives as an empty string.
        Application.ExternalEval(
            @"
            kongregate.mtx.requestUserItemList(null, function(result)
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                if (result.success)
                {
                    var fruits = [];
                    if(result.data.length == 0)
                    {
                        unityObject.SendMessage('KongregateAPI', 'OnRequestUserItemListComplete', '');
                    }
                    else
                    {
                        for (var i = 0; i < result.data.length; i++)
                        {
                            var item = result.data[i];
                        
                            if(item.remaining_uses <= 0)
                                continue;
                        
                            fruits.push(item.id.toString());
                            fruits.push(item.identifier);
                        }
                        var params = fruits.join('|');
                        unityObject.SendMessage('KongregateAPI', 'OnRequestUserItemListComplete', params);
                    }
                }
                else
                {
                    unityObject.SendMessage('KongregateAPI', 'OnRequestUserItemListFailed');
                }
            });
        ");
    }
    private void OnRequestUserItemListComplete(string returnValue)
    {
        List<KongStoreItem> kongItems = new List<KongStoreItem>();
		if (string.IsNullOrEmpty(returnValue) == false)
		{
			string[] itemsSplit = returnValue.Split('|');
			// Steps by two to match the id|identifier pairs. kredCost is set to zero because this
			// reply carries no price.
			for (int i = 0; i < itemsSplit.Length; i += 2)
			{
				KongStoreItem kItem = new KongStoreItem();
				kItem.id = itemsSplit[i];
				kItem.identifier = itemsSplit[i + 1];
				kItem.kredCost = 0;
				kongItems.Add(kItem);
			}
		}

        if (RequestUserItemListCallback != null)
        {
            RequestUserItemListCallback(true, kongItems);
        }
        RequestUserItemListCallback = null;
    }
    private void OnRequestUserItemListFailed()
    {
        if (RequestUserItemListCallback != null)
        {
            RequestUserItemListCallback(false, null);
        }
        RequestUserItemListCallback = null;
    }

    /// <summary>
    /// itemInstanceID is inserted without quotes, as a bare JavaScript value. The ids returned by
    /// RequestUserItemList are the page's numeric ids turned into text.
    /// </summary>
    public void ConsumeItem(string itemInstanceID, ConsumeItemCallbackPattern callback)
    {
        ConsumeItemCallback = callback;

        Application.ExternalEval(string.Format(@"
                kongregate.mtx.useItemInstance({0}, function(result) 
                {{
                    var unityObject = kongregateUnitySupport.getUnityObject();
                    unityObject.SendMessage('KongregateAPI', 'OnConsumeItemComplete', result.success.toString());
                }});
            ", itemInstanceID));
    }
    private void OnConsumeItemComplete(string returnValue)
    {
        bool success = returnValue == "true";
        if (ConsumeItemCallback != null)
        {
            ConsumeItemCallback(success);
        }
        ConsumeItemCallback = null;
    }
    #endregion

    //In-game ad functions
    #region Ads
    public void InitializeIncentivizedAds()
    {
        // Guards against registering every ad listener a second time.
        if (initializedIncentivizedAds)
        {
            return;
        }
        initializedIncentivizedAds = true;

        // Each ad event is forwarded to the matching On... method below. The listeners are
        // attached before initializeIncentivizedAds is called, so events fired after
        // initialisation reach them.
        Application.ExternalEval(
            @"
            kongregate.mtx.addEventListener('adsAvailable', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                unityObject.SendMessage('KongregateAPI', 'OnAdsAvailable');
            });
            kongregate.mtx.addEventListener('adsUnavailable', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                unityObject.SendMessage('KongregateAPI', 'OnAdsUnavailable');
            });
            kongregate.mtx.addEventListener('adOpened', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                unityObject.SendMessage('KongregateAPI', 'OnAdOpened');
            });
            kongregate.mtx.addEventListener('adCompleted', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                unityObject.SendMessage('KongregateAPI', 'OnAdCompleted');
            });
            kongregate.mtx.addEventListener('adAbandoned', function()
            {
                var unityObject = kongregateUnitySupport.getUnityObject();
                unityObject.SendMessage('KongregateAPI', 'OnAdAbandoned');
            });

            kongregate.mtx.initializeIncentivizedAds();
        ");
    }

    private void OnAdsAvailable()
    {
        UnityEngine.Debug.Log("KONG Ad Available");
        incentivizedAdsAvailable = true;
    }
    private void OnAdsUnavailable()
    {
        UnityEngine.Debug.Log("KONG Ad Unavailable");
        incentivizedAdsAvailable = false;
    }

    /// <summary>
    /// Reflects only the events received so far. It stays false if InitializeIncentivizedAds was
    /// never called.
    /// </summary>
    public bool AreIncentivizedAdsAvailable()
    {
        return incentivizedAdsAvailable;
    }

    /// <summary>
    /// The stored callback gets true on adCompleted or false on adAbandoned. adOpened only logs and
    /// leaves it pending.
    /// </summary>
    public void ShowIncentivizedAd(ShowAdCallbackPattern callback)
    {
        ShowAdCallback = callback;
        Application.ExternalCall("kongregate.mtx.showIncentivizedAd");
    }

    private void OnAdOpened()
    {
        UnityEngine.Debug.Log("KONG Ad Opened");
        
    }
    private void OnAdCompleted()
    {
        UnityEngine.Debug.Log("KONG Ad Completed");

        if (ShowAdCallback != null)
        {
            ShowAdCallback(true);
        }
        ShowAdCallback = null;
    }
    private void OnAdAbandoned()
    {
        UnityEngine.Debug.Log("KONG Ad Abandoned");
        
        if (ShowAdCallback != null)
        {
            ShowAdCallback(false);
        }
        ShowAdCallback = null;
    }
    #endregion

    /// <summary>
    /// Sent straight to kongregate.stats.submit; no reply or callback is expected.
    /// </summary>
    public void SubmitStatistic(string statName, int value)
    {
        Application.ExternalCall("kongregate.stats.submit", statName, value);
    }
}
/// <summary>
/// Filled by the item-list handlers. id is the page's numeric id as text (the instance id that
/// ConsumeItem takes, for owned items), identifier is the store key, and kredCost is the price, or
/// zero for owned items.
/// </summary>
public class KongStoreItem
{
    public string id;
    public string identifier;
    public int kredCost;
}
