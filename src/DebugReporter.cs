/*
 * Implements the analytics reporter interface by logging only. Start and Close log their calls,
 * and SendReport logs the properties as "(key:value)" pairs inside braces.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class DebugReporter : IAnalyticsReporter
{
	public DebugReporter ()
	{
	}

	#region IAnalyticsReporter implementation
	public void Start ()
	{
		Debug.Log("DebugReporter -> Start()");
	}

	public void Close ()
	{
		Debug.Log("DebugReporter -> Close()");
	}

	public void SendReport (AnalyticsReport report)
	{
		string d = "{";
		foreach(string[] param in report.properties)
		{
			d += string.Format("({0}:{1}),", param[0], param[1]);
		}
		// Drops the comma after the last pair.
		d = d.Remove(d.Length - 1);
		d += "}";
		Debug.Log("DebugReporter -> SendReport() " + d);
	}
	#endregion
}
