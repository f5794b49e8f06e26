/*
 * Asks the player to rate the app through a native popup when the saved mission count is a
 * multiple of ten, and reports the choice through one stored callback. The popup opens only if the
 * profile is not yet marked rated and ObscuredPrefs has no RateUs key; otherwise the callback gets
 * false at once. Rating or declining marks the profile as rated, so later prompts are skipped,
 * while remind leaves the flag clear.
 */
using UnityEngine;
using System;
using TMPro;
using Renromex.Framework.Utils;

public class RateUsHelper : NKDontDestroySingleton<RateUsHelper> {
	//constant strings context
	private const string appleId = "YOUR_APPLE_APP_ID";
	private const string apdroidAppUrl = "market://details?id=com.example.game"; 

	//local member
	private string title { get { return Localization.Instance.GetText("RateUs.Title"); } }
	private string description { get { return Localization.Instance.GetText("RateUs.Description"); } }
	/// <summary>
	/// Set only while a popup is open; OnRatePopUpClose calls it once and then clears it.
	/// </summary>
	private Action<bool> _rateUsCallback;



	public void RateUs(Action<bool> callback)
	{
		//if the player played ? missions after the last rating popup and the player has not rated yet
		bool hasPlayedParticularMissionCountAfterLastPrompt = NKDontDestroySingleton<Renromex.Framework.ThingToSaveSpendingAndMissions>.getSingleton().MissionPlayedCount % 10 == 0;
		// When the count is not a multiple of ten (say 13), the callback gets false at once.
		// A count of 0 passes the test.
		if (hasPlayedParticularMissionCountAfterLastPrompt)
		{
			//pop the rating dialog request
			if (!Secure.PlayerProfile.Instance.rated && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("RateUs")) {
				_rateUsCallback = callback;
				MobileNativeRateUs rateUs = new MobileNativeRateUs(title, description);
				rateUs.SetAppleId(appleId);
				rateUs.SetAndroidAppUrl(apdroidAppUrl);
				rateUs.OnComplete += OnRatePopUpClose;
				rateUs.Start();

			} else {
				callback.Invoke(false);
			}
		}
		else
		{
			callback.Invoke(false);
		}
	}

	void OnRatePopUpClose(MNDialogResult result){
		//parse the result
		switch (result) 
		{
		case MNDialogResult.RATED:
			Debug.Log("Rate Option pickied");
			Secure.PlayerProfile.Instance.rated = true;
			_rateUsCallback(true);
			break;
		case MNDialogResult.REMIND:
			Debug.Log("Remind Option pickied");
			_rateUsCallback(false);
			break;
		case MNDialogResult.DECLINED:
			Debug.Log("Declined Option pickied");
			Secure.PlayerProfile.Instance.rated = true;
			_rateUsCallback(false);
			break;
		}
		_rateUsCallback = null;
	}


}
