/*
 * Declares a shared contract for levelled, combinable, sellable items.
 */
using UnityEngine;

public interface CombineItem
{
	string Name
	{
		get;
	}

	Sprite Icon
	{
		get;
	}

	Rarity Rarity
	{
		get;
	}

	int MaxLevel
	{
		get;
	}

	int Level
	{
		get;
		set;
	}

	int Experience
	{
		get;
		set;
	}

	int SellValue
	{
		get;
	}

	int ClassType
	{
		get;
	}

	/// <summary>
	/// Takes another combinable item and returns a float multiplier.
	/// </summary>
	float GetBonusMultiplier(CombineItem combineItem);
}
