/*
 * Turns difficulty text into the Difficulty enum, either alone or from a "level difficulty" string
 * in adventure descriptions.
 */
using UnityEngine;

public class DifficultyParser
{
	// ==================================================================
	static public Difficulty Parse(string diff)
	{
		// Matching ignores case, and unknown text is logged and treated as Normal.
		diff = diff.ToLower();
		if (diff == "normal")
			return Difficulty.Normal;
		else if (diff == "hard")
			return Difficulty.Hard;
		else if (diff == "extreme")
			return Difficulty.Extreme;
		else if (diff == "none")
			return Difficulty.None;
		else 
		{
			Debug.LogError("Unknown difficulty: " + diff);
			return Difficulty.Normal;
		}
	}

	// ==================================================================
	// THIS will parse the XXX Difficulty text that shows up in the AdventureDesc
	static public void ParseAdventureDifficulty(string type, ref int level, ref Difficulty difficulty)
	{
		if (type == string.Empty)
		{
			level = -1;
			difficulty = Difficulty.None;
			return;
		}

		// Splits on spaces, so "12 Hard" gives level 12 and Hard. An empty string instead yields
		// -1 and None.
		string[] split = type.Split(" ".ToCharArray());
		level = int.Parse(split[0]);
		string diffString = split[1];
		difficulty = DifficultyParser.Parse(diffString);
	}
}
