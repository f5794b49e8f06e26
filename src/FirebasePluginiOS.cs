using System.Runtime.InteropServices;
using UnityEngine;

public class FirebasePluginiOS
{
	#region getter methods
#if UNITY_IOS
	[DllImport("__Internal")]
	private static extern void _InitFirebase();
#endif
	
	
	public static void InitFirebase()
	{
		if (Application.platform != RuntimePlatform.OSXEditor && Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IOS
			_InitFirebase();
#endif
		}
	}
	#endregion
}
