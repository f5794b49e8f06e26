/*
 * Collects an event name and an ordered list of key/value string pairs for analytics reporters.
 * Every typed addProperty overload turns its value into a string and passes it to the string
 * overload, so properties keeps the order of insertion and accepts duplicate keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;
using System.Linq;

public class AnalyticsReport
{
	public string eventName;
	public List<string[]> properties = new List<string[]>();
	public AnalyticsReport(string eventName)
	{
		this.eventName = eventName;
	}

	public void addProperty(string key, string value)
	{
		properties.Add(new string[2]{ key, value });
	}

	public void addProperty(string key, double value)
	{
		addProperty(key, value.ToString());
	}
	public void addProperty(string key, int value)
	{
		addProperty(key, "" + value);
	}

	public void addProperty(string key, float value)
	{
		addProperty(key, "" + value);
	}
	public void addProperty(string key, bool value)
	{
		addProperty(key, value ? "1" : "0");
	}

	public void addProperty(string key, Color value)
	{
		// Each channel is scaled from 0–1 to 0–255, floored, and written as two hex digits; for
		// example a color of (1, 0.5, 0) gives 255, 127 and 0, which becomes "#FF7F00".
		int colR = Mathf.FloorToInt(value.r * 255f);
		int colG = Mathf.FloorToInt(value.g * 255f);
		int colB = Mathf.FloorToInt(value.b * 255f);
		string colStr = "#" + colR.ToString("X2") + colG.ToString("X2") + colB.ToString("X2");
		addProperty(key, colStr);
	}

	public void addProperty(string key, DateTime value)
	{
		addProperty(key, value.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	public override string ToString()
	{
		var sb = new System.Text.StringBuilder();
		sb.Append("AR: ");
		sb.Append(eventName);
		for(int i = 0; i < properties.Count; i++)
		{
			sb.Append("(");
			sb.Append(properties[i][0]);
			sb.Append(":");
			sb.Append(properties[i][1]);
			sb.Append(")");
		}
		return sb.ToString();
	}
}
