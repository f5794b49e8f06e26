/*
 * Sends each analytics report as an HTTP form POST. SendReport starts a coroutine on this
 * MonoBehaviour, so the component must be active in a scene. The event name becomes the last
 * segment of the URL path, and each property becomes a form field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MiniJSON;

public class NKAnalyticsReporter : MonoBehaviour, IAnalyticsReporter
{
	public NKAnalyticsReporter()
	{
		
	}

	#region IAnalyticsReporter implementation

	public void Start ()
	{
		
	}

	public void SendReport (AnalyticsReport report)
	{
		StartCoroutine(SendingProcessor(report));
	}

	private IEnumerator SendingProcessor(AnalyticsReport report)
	{
		string host = "analytics.example";
		string url = string.Format("https://{0}/heroes/web/{1}", host, report.eventName);

		WWWForm form = new WWWForm();
		for(int i = 0; i < report.properties.Count; i++)
		{
			// A null value is logged and sent as the text "NULL" instead.
			if(report.properties[i][1] == null)
			{
				Debug.LogWarning("Analytics property is null " + report.properties[i][0] + ", " + report.eventName);
				form.AddField(report.properties[i][0], "NULL");
				continue;
			}
			form.AddField(report.properties[i][0], report.properties[i][1]);
		}
		UnityWebRequest www = UnityWebRequest.Post(url, form);
		// The coroutine waits for the request to finish, then disposes it without looking at the
		// response.
		yield return www.Send();
		www.Dispose();
	}

	public void Close ()
	{
		
	}
	#endregion
}
