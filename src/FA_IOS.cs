using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// iOS Flurry SDK Implementation of iFlurryUnity.cs
/// </summary>
public class FA_IOS : iFlurryUnity
{
	/// <summary>
	/// The serialized array value splitter char
	/// </summary>
	public const char DATA_SPLITTER = '|';
	
	/// <summary>
	/// iOS Init
	/// </summary>
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_Init(string apiKey);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_LogEvent(string eventName);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_LogEventWithParams(string eventName, string dataIds, string dataValues);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_SetUserId(string value);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_SetUserAge(int value);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_SetUserGender(string value);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_LogError(string errorId, string message);
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_LogPageView();
	
#if UNITY_IOS
	[DllImport("__Internal", CharSet = CharSet.Ansi)]
#endif
	static extern void _SA_FA_SetLogEnabled(bool enabled);
	
	/// <summary>
	/// Inits the SDK with the iOS application key.
	/// </summary>
	public void Init()
	{
		_SA_FA_Init(FA_Settings.Instance.IOS_ApplicationKey);
	}
	
	/// <summary>
	/// Starts the session.
	/// </summary>
	public void OnStartSession()
	{
	}
	/// <summary>
	/// Ends the session.
	/// </summary>
	public void OnEndSession()
	{
	}
	
	/// <summary>
	/// Logs the error.
	/// </summary>
	/// <param name="errorId">Error identifier.</param>
	/// <param name="message">Message.</param>
	/// <param name="errorClass">Error class.</param>
	public void OnError(string errorId, string message, string errorClass = "")
	{
		_SA_FA_LogError(errorId, message);
	}
	
	/// <summary>
	/// Logs the page view.
	/// </summary>
	public void OnPageView()
	{
		_SA_FA_LogPageView();
	}
	
	/// <summary>
	/// Sets the user ID.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	public void SetUserID(string userId)
	{
		_SA_FA_SetUserId(userId);
	}
	
	/// <summary>
	/// Sets the age
	/// </summary>
	/// <param name="age">Age.</param>
	public void SetAge(int age)
	{
		_SA_FA_SetUserAge(age);
	}
	
	/// <summary>
	/// Sets the gender
	/// </summary>
	/// <param name="gender">Gender.</param>
	public void SetGender(FA_Gender gender)
	{
		if (gender == FA_Gender.male)
		{
			_SA_FA_SetUserGender("m");
		}
		else
		{
			_SA_FA_SetUserGender("f");
		}
	}
	
	/// <summary>
	/// Sets the report location.
	/// </summary>
	/// <param name="reportLocation">If set to <c>true</c> report location.</param>
	public void SetReportLocation(bool reportLocation)
	{
	}
	
	/// <summary>
	/// Sets the crash reporting.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetCrashReporting(bool enabled)
	{
	}
	
	/// <summary>
	/// Logs the event.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	public void LogEvent(string eventId)
	{
		_SA_FA_LogEvent(eventId);
	}
	
	/// <summary>
	/// Logs the event with parameters
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="parameters">Parameters.</param>
	public void LogEvent(string eventId, Dictionary<string, string> parameters)
	{
		List<string> keys = new List<string>();
		List<string> values = new List<string>();
		foreach(KeyValuePair<string,string> kvp in parameters)
		{
			keys.Add(kvp.Key);
			values.Add(kvp.Value);
		}
		string serializedKeys = SerializeArray(keys.ToArray());
		string serializedValues = SerializeArray(values.ToArray());
		_SA_FA_LogEventWithParams(eventId, serializedKeys, serializedValues);
	}
	
	/// <summary>
	/// Sets the log enabled.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetLogEnabled(bool enabled)
	{
		_SA_FA_SetLogEnabled(enabled);
	}
	
	/// <summary>
	/// Serializes the array.
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="array">Array.</param>
	public static string SerializeArray(string[] array)
	{
		if(array == null)
			return string.Empty;
		
		if(array.Length == 0)
			return string.Empty;
		
		string result = string.Empty;
		
		for(int i=0;i<array.Length;i++)
		{
			if(i!=0)
				result += DATA_SPLITTER;
			result += array[i];
		}
		
		return result;
	}
}
