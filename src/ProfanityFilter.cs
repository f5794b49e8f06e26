using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks player-written text (guild names and messages) against the word list that ships with
/// the game, Resources/ProfanityFilter.txt: one word a line, matched whole and ignoring case.
/// </summary>
public class ProfanityFilter
{
	const string WordListResource = "ProfanityFilter";

	static ProfanityFilter _instance;

	HashSet<string> words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

	public static ProfanityFilter Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ProfanityFilter();
			}
			return _instance;
		}
	}

	public void Init()
	{
		words.Clear();
		TextAsset list = Resources.Load<TextAsset>(WordListResource);
		if (list == null)
		{
			Debug.LogWarning("ProfanityFilter: no word list");
			return;
		}
		foreach (string line in list.text.Split('\n'))
		{
			string word = line.Trim();
			if (word.Length > 0)
			{
				words.Add(word);
			}
		}
	}

	public bool Contains(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		int start = -1;
		for (int i = 0; i <= text.Length; i++)
		{
			bool letter = i < text.Length && char.IsLetterOrDigit(text[i]);
			if (letter && start < 0)
			{
				start = i;
			}
			else if (!letter && start >= 0)
			{
				if (words.Contains(text.Substring(start, i - start)))
				{
					return true;
				}
				start = -1;
			}
		}
		return false;
	}
}
