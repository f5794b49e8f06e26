/*
 * Parses comma-separated integer lists and "base + per-level" HP strings from data text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParseUtil
{
	public static List<int> ParseIntList(string type)
	{
		// Each piece goes through int.Parse, so an empty or non-numeric entry throws.
		string[] types = type.Split(",".ToCharArray());
		List<int> ints = new List<int>();
		foreach(string s in types)
			ints.Add(int.Parse(s));
		
		return ints;
	}

	/// <summary>
	/// Spaces are removed, the text is split on '+', and one trailing character of the second part
	/// is dropped. For example, "50 + 2.5%" gives baseHP 50 and hpPerLevel 2.5.
	/// </summary>
	public static void ParseHP(string hp, ref int baseHP, ref float hpPerLevel)
	{
		hp = hp.Replace(" ", string.Empty);

		string[] hpparts = hp.Split("+".ToCharArray());
		string stringBaseHP = hpparts[0];
		string stringHPPerLevel = hpparts[1];
		stringHPPerLevel = stringHPPerLevel.Substring(0, stringHPPerLevel.Length - 1);
		baseHP = int.Parse(stringBaseHP);
		hpPerLevel = float.Parse(stringHPPerLevel, System.Globalization.CultureInfo.InvariantCulture);
	}
}
