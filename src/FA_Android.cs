/*
 * Forwards the game's analytics calls to the Android FlurryAgent Java class through Unity's Java
 * interop, implementing iFlurryUnity. Two static Java class handles are created when the type is
 * first used and are shared by every method. Init, OnStartSession and OnEndSession look up the
 * running Unity activity on each call and pass it as the Android context. The remaining methods
 * make static calls with their arguments converted to Java types. Event parameters are copied into
 * a java.util.HashMap before logging.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Android Flurry SDK Implementation of iFlurryUnity.cs
/// </summary>
public class FA_Android : iFlurryUnity
{
	//INSTANCE OF CLASS "FlurryAgent.java"
	static UnityEngine.AndroidJavaClass cls_FlurryAgent = new UnityEngine.AndroidJavaClass("com.flurry.android.FlurryAgent");
	/// <summary>
	/// Only SetGender reads this, to get Flurry's byte codes for male and female.
	/// </summary>
	static UnityEngine.AndroidJavaClass cls_FlurryAgentConstants = new UnityEngine.AndroidJavaClass("com.flurry.android.Constants");
	
	//UNITY ACTIVITY REFERNCE
	static readonly string UnityPlayerClassName = "com.unity3d.player.UnityPlayer";
	/// <summary>
	/// Name of the static field on UnityPlayer that holds the running activity, which serves as the
	/// Android context.
	/// </summary>
	static readonly string UnityPlayerActivityName = "currentActivity";
	
	/// <summary>
	/// Inits the SDK with the Android application key.
	/// </summary>
	public void Init()
	{
        UnityEngine.Debug.Log("FA Init");
        // The using blocks dispose the Java class and activity references as soon as the call
        // returns, so repeated calls do not pile up references.
        using (UnityEngine.AndroidJavaClass playerClass = new UnityEngine.AndroidJavaClass(FA_Android.UnityPlayerClassName))
        {
            using (UnityEngine.AndroidJavaObject context = playerClass.GetStatic<UnityEngine.AndroidJavaObject>(FA_Android.UnityPlayerActivityName))
            {
                // The SDK receives the activity context together with the Android key taken from
                // FA_Settings.
                cls_FlurryAgent.CallStatic("init", new object[]{context, FA_Settings.Instance.Android_ApplicationKey});
            }
        }
	}
	
	/// <summary>
	/// Starts the session.
	/// </summary>
	public void OnStartSession()
	{
        UnityEngine.Debug.Log("FA OnStartSession");
        using (UnityEngine.AndroidJavaClass playerClass = new UnityEngine.AndroidJavaClass(FA_Android.UnityPlayerClassName))
        {
            using (UnityEngine.AndroidJavaObject context = playerClass.GetStatic<UnityEngine.AndroidJavaObject>(FA_Android.UnityPlayerActivityName))
            {
                cls_FlurryAgent.CallStatic("onStartSession", new object[]{context, FA_Settings.Instance.Android_ApplicationKey});
            }
        }

	}
	/// <summary>
	/// Ends the session.
	/// </summary>
	public void OnEndSession()
	{
        UnityEngine.Debug.Log("FA OnEndSession");
        using (UnityEngine.AndroidJavaClass playerClass = new UnityEngine.AndroidJavaClass(FA_Android.UnityPlayerClassName))
        {
            using (UnityEngine.AndroidJavaObject context = playerClass.GetStatic<UnityEngine.AndroidJavaObject>(FA_Android.UnityPlayerActivityName))
            {
                // Unlike onStartSession, ending a session passes only the context and no key.
                cls_FlurryAgent.CallStatic("onEndSession", new object[]{context});
            }
        }
	}
	
	/// <summary>
	/// Logs the error.
	/// </summary>
	/// <param name="errorId">Error identifier.</param>
	/// <param name="message">Message.</param>
	/// <param name="errorClass">Error class.</param>
	public void OnError(string errorId, string message, string errorClass)
	{
		cls_FlurryAgent.CallStatic("onError", new object[]{errorId, message, errorClass});
	}
	
	/// <summary>
	/// Logs the page view.
	/// </summary>
	public void OnPageView()
	{
		cls_FlurryAgent.CallStatic("onPageView");
	}
	
	/// <summary>
	/// Sets the user ID.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	public void SetUserID(string userId)
	{
		cls_FlurryAgent.CallStatic("setUserID", new object[]{userId});
	}
	
	/// <summary>
	/// Sets the age
	/// </summary>
	/// <param name="age">Age.</param>
	public void SetAge(int age)
	{
		cls_FlurryAgent.CallStatic("setAge", new object[]{age});
	}
	
	/// <summary>
	/// Sets the gender
	/// </summary>
	/// <param name="gender">Gender.</param>
	public void SetGender(FA_Gender gender)
	{
		// Any value other than male is sent as FEMALE.
		byte value = gender == FA_Gender.male ? cls_FlurryAgentConstants.GetStatic<byte>("MALE") : cls_FlurryAgentConstants.GetStatic<byte>("FEMALE");
		cls_FlurryAgent.CallStatic("setGender", new object[]{value});
	}
	
	/// <summary>
	/// Sets the report location.
	/// </summary>
	/// <param name="reportLocation">If set to <c>true</c> report location.</param>
	public void SetReportLocation(bool reportLocation)
	{
		cls_FlurryAgent.CallStatic("setReportLocation", new object[]{reportLocation});
	}
	
	/// <summary>
	/// Sets the crash reporting.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetCrashReporting(bool enabled)
	{
		// The crash-reporting flag maps to Flurry's setCaptureUncaughtExceptions.
		cls_FlurryAgent.CallStatic("setCaptureUncaughtExceptions", new object[]{enabled});
	}
	
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	public void LogEvent(string eventId)
	{
        cls_FlurryAgent.CallStatic("logEvent", new object[] { eventId });
	}
	
	/// <summary>
	/// Logs the event with parameters
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="parameters">Parameters.</param>
	public void LogEvent(string eventId, Dictionary<string, string> parameters)
	{
		// Copying into a Hashtable lets the loop enumerate DictionaryEntry items. A null
		// parameters dictionary throws here, before any Java object is created.
		Hashtable hashMap = new Hashtable(parameters);
		using (UnityEngine.AndroidJavaObject hashMapObject = new UnityEngine.AndroidJavaObject("java.util.HashMap"))
		{
			// The method ID for put is looked up once and reused for every entry. It uses the
			// erased signature, Object to Object returning Object.
			IntPtr methodPut = UnityEngine.AndroidJNIHelper.GetMethodID(hashMapObject.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			// This array is reused on every pass, and both slots are overwritten before each put.
			object[] args = new object[2];
			foreach (DictionaryEntry entry in hashMap)
			{
				// Appending string.Empty converts the entry to a C# string, so a null value
				// reaches Java as an empty string rather than null.
				using (UnityEngine.AndroidJavaObject k = new UnityEngine.AndroidJavaObject("java.lang.String", entry.Key + string.Empty))
				{
					using (UnityEngine.AndroidJavaObject v = new UnityEngine.AndroidJavaObject("java.lang.String", entry.Value + string.Empty))
					{
						args[0] = k;
						args[1] = v;
						// Calls put through raw JNI and discards its return value, the previous
						// mapping. k and v can be disposed afterwards because the map keeps its
						// own references to the Java strings.
						UnityEngine.AndroidJNI.CallObjectMethod(hashMapObject.GetRawObject(), methodPut, UnityEngine.AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			
			// The map is passed while it is still inside its using block. It is disposed only
			// after logEvent returns.
			cls_FlurryAgent.CallStatic("logEvent", new object[]{eventId, hashMapObject});
		}
	}

	/// <summary>
	/// Sets the log enabled.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetLogEnabled(bool enabled)
	{
		cls_FlurryAgent.CallStatic("setLogEnabled", new object[]{enabled});
	}
	
}
