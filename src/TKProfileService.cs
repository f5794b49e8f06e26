using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Renromex.Players;
using Renromex.Players.Data;
using Renromex.Players.Errors;
using Renromex.Players.Utils.Codec;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;
using Renromex.Framework.PlayerRecords;
using Renromex.Framework;
using Renromex.Framework.Utils;
using Renromex.Framework.PlatformDependentServices.Analytics;

public class TKProfileService : PlayerService<TKProfile, string>
{
	public static int SKU_ID = 39;
	public static int APP_ID = 8;

	//When you upload your game, there will be uploader - next to game name, uploader is the stamp.
	//After updating the stamp, UploadSKU will only work with new stamp
	public static string MY_STAMP = "YOUR_SKU_SIGNATURE";

	public static string NK_WEBSITE_GAME_NAME = "Tower Keepers";

	private JsonConverter[] _customConverters;
	private JsonSerializerSettings settings;

	public static string nkUserID;

	public static bool onKong = false;
	public static bool onNK = false;

	//This is used at the end of the level to save data to NK
	private object _objectToSave;
	
	private ObscuredInt uniqueSessionNumber;
	private string cookieValue;
	public static bool preventSaving = false;

	float lastSaveTime;

	public TKProfileService()
	{
		Configuration.AppID = APP_ID;
		Configuration.SkuID = SKU_ID;
		Configuration.SkuSignature = MY_STAMP;
		Configuration.AutoSyncPeriodSeconds = 900;
		Configuration.CompressLocalSaves = Compression.CompressionGzip;
		Configuration.CompressRemoteSaves = Compression.CompressionGzip;
		Configuration.UseUnityWebRequest = true;
		Configuration.TimeoutSeconds = 30;
		Configuration.PlayerSaveFileName = "TKProfile.Save";
		Configuration.Environment = Renromex.LiNK.Environments.PROD_MANY_TO_ONE_SYNC;

		//This will allow us to use new System.Object in the TKProfile
		//without having explicitly tell the code which object we're using
		_customConverters = new JsonConverter[]
		{
			new ObscuredStringConverter(),
			new ObscuredIntConverter(),
			new ObscuredFloatConverter()
		};

		settings = new JsonSerializerSettings
		{
			Converters = _customConverters,
			TypeNameHandling = TypeNameHandling.Auto
		};
	}
	
	protected override void Awake()
	{
		gameObject.name = "TKProfileService";

		if(onKong)
		{
			Configuration.PlayerSaveFileName = "TKKongProfile.Save";
		}

		if(onNK)
		{
			Configuration.PlayerSaveFileName = "TKRenroMexProfile.Save";
		}

		base.Awake();
	}

	void Start()
	{
		lastSaveTime = Time.realtimeSinceStartup;

        Application.logMessageReceived += delegate(string condition, string stackTrace, LogType type)
        {
            Fabric.Crashlytics.Crashlytics.Log(condition);

            if (type == LogType.Error || type == LogType.Exception)
            {
                Fabric.Crashlytics.Crashlytics.Log(stackTrace);
            }
        };

    }
	
	public T Load<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, settings);
	}
	
	/// <summary>
	/// Used to save the profile data - non-important saves are deferred to the periodic save in Update
	/// </summary>
	public void Save(object objectToSave, bool importantSave = false)
	{
		if(importantSave)
		{
			string stringToSave = JsonConvert.SerializeObject(objectToSave, settings);
			LinkSave(stringToSave);

			_objectToSave = null;
		}
		else
		{
			_objectToSave = objectToSave;
		}
	}

	private void LinkSave(string stringToSave)
	{
		if(preventSaving)
			return;

		
		//We should only every really ever have one player in this collection
		//but if it's null dump a log so we know
		if (Player == null)
		{
			Debug.Log("Player null on save - how did this happen?");
			return;
		}

		Player.Data = stringToSave;

		//Send the updated profile to the server
		Player.Save();
	}

	private void OnApplicationPause(bool pauseState)
	{
		if (pauseState)
		{
			GuildMember.SavePlayerInfo();
		}
	}

	void OnApplicationQuit()
	{
		_objectToSave = null;
		
		System.Action<string> storeLog = delegate (string logString)
		{
			if (Player.LiNKAccount != null)
			{
				Player.LiNKAccount.Storage_Save.Call("PlayerLogs", logString, (error, storageModel) => { } , false, true, false, false, false, 3600000, "plain", "text/plain", false);
			}
		};

		Logger.TraceEvent += storeLog;
	}
	
	
	#region Live check
	
	void SetCookie(string value)
	{
		Application.ExternalEval(string.Format(@"
                $.cookie('uniqueSeshNo', '{0}');
            ", value));
	}
	
	string GetCookie()
	{
		cookieValue = "-1";
		
		Application.ExternalEval(@"
            var val = $.cookie('uniqueSeshNo');
            if(val === undefined || val === null)
                SendMessage('TKProfileService', 'InjectCookieValue', '-1');
            else
                SendMessage('TKProfileService', 'InjectCookieValue', val.toString());
        ");

		return cookieValue;
	}
	
	public void InjectCookieValue(string value)
	{
		cookieValue = value;
	}
	
	IEnumerator SessionConflictChecker()
	{
		while(true)
		{
			if(PlaySessionConflictScreen.created)
				yield break;
			
			//Wait a second
			yield return new WaitForSeconds(1f);

			//Make sure the cookie is the same as ours
			int storedUniqueSessionNumber = -1;
			bool success = int.TryParse(GetCookie(), out storedUniqueSessionNumber);
			if(!success || storedUniqueSessionNumber != uniqueSessionNumber)
			{
				PlaySessionConflictScreen.Create(true);

				preventSaving = true;
			}
		}
	}
	#endregion

	void Update()
	{
		float lastSaveTimeDiff = Time.realtimeSinceStartup - lastSaveTime;

		//Backup saving every 3 seconds
		if (lastSaveTimeDiff > 3f)
		{
			//If we need to do a save call
			if (_objectToSave != null)
			{
				Save(_objectToSave, true);
				_objectToSave = null;
			}

			lastSaveTime = Time.realtimeSinceStartup;
		}
	}
}
