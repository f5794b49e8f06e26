/*
 * Starts the service through the game's running Java activity, found via UnityPlayer's static
 * currentActivity; does nothing off Android.
 */
using UnityEngine;

public class FirebasePluginAndroid
{

    #region getter methods
	
	public static void InitFirebase()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject UnityPlayerActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			// Needs an InitFirebase method on the activity's Java class.
			UnityPlayerActivity.Call("InitFirebase");
		}
	}
	
    #endregion
}
