using UnityEngine;
using RenroMex.Framework;

public class GPSButton : MonoBehaviour
{
	static System.Action cbc;
	static System.Action<System.Exception> cbd;
	void Awake ()
	{
	}
	public void OpenAchievement()
	{
		PlatformDependentServices.GooglePlay.ShowAchievementUI()
			.Then(() =>
			{
				//Success
			},
				(reason) => 
				{	//If you failed to sign in, show some error message.
					new MobileNativeMessage("Warning","Please sign in Google Play Service.");
				}
			);
	}
}
