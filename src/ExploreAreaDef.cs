/*
 * Describes one explore area: localization keys built from locCode, its duration, required heroes,
 * minimum lord level and reward.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExploreAreaDef
{
	public string locCode;
	public string ItemNameLoc { get { return "ExploreArea." + locCode + ".Name"; } }
	public string ItemName { get { return Localization.Instance.GetText(ItemNameLoc); } }
	public string DescriptionLoc { get { return "ExploreArea." + locCode + ".Description"; } }
	public string Description { get { return Localization.Instance.GetText(DescriptionLoc); } }

	public int uid;
	public Sprite image;
	
	public ExploreDuration durationType;
	public int Duration
	{
		get
		{
			// Returns the duration in minutes; an unrecognized durationType yields int.MaxValue.
			switch (durationType)
			{
			case ExploreDuration.Minutes10:
				return 10;
			case ExploreDuration.Minutes30:
				return 30;
			case ExploreDuration.Hours4:
				return 240;
			case ExploreDuration.Hours24:
				return 1440;
			default:
				return int.MaxValue;
			}
		}
	}

	// required hero to explore it
	public List<UnitCode> requiredHeroes;
	public int minLordLevel;

	public ExploreReward exploreReward;

	public string RequiredHeroesStr()
	{
		string output = string.Empty;


		// Joins the names with commas and a final " or ": three heroes give "A, B or C", two give
		// "A or B", and an empty list gives an empty string.
		for (int n = 0; n < requiredHeroes.Count; n++)
		{
			output += HeroTypeR.GetString(requiredHeroes[n]);
			if (n + 1 != requiredHeroes.Count)
			{
				output += (n + 2 == requiredHeroes.Count) ? " or " : ", ";
			}
		}

		return output;
	}
}
