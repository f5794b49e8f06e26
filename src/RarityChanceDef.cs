/*
 * Weighted rarity table with lookup, deep copy, normalization and a weighted roll. RollRarity
 * reads cumulative weights in list order against a roll between 0 and 1, so the weights should sum
 * to 1, which Normalize provides.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable] 
public class RarityChanceDef
{
	public List<RarityWeight> chances;
	
	public RarityChanceDef()
	{
	}

	public float GetChance(Rarity rarity)
	{
		foreach (RarityWeight rarityWeight in chances)
		{
			if (rarityWeight.rarity == rarity)
			{
				return rarityWeight.weight;
			}
		}

		// A rarity missing from the table logs an error and reads as a 0 chance.
		Debug.LogError("invalid: Chance " + rarity.ToString());
		return 0;
	}

    public RarityWeight GetRarityWeight(Rarity rarity)
    {
        foreach (RarityWeight rarityWeight in chances)
        {
            if (rarityWeight.rarity == rarity)
            {
                return rarityWeight;
            }
        }

        return null;
    }

	public RarityChanceDef Clone()
	{
		RarityChanceDef clone = new RarityChanceDef();
		clone.chances = new List<RarityWeight>();
		foreach (RarityWeight rarityWeight in chances)
		{
			clone.chances.Add(rarityWeight.Clone());
		}
		return clone;
	}

	/// <summary>
	/// Divides every weight by the current sum. If the sum is zero, the weights become NaN or
	/// infinite.
	/// </summary>
	public void Normalize()
	{
		//max total should only ever be one
		float total = GetChanceSum();
		foreach (RarityWeight rarityWeight in chances)
		{
			//ex: sum = .50, common = .25, common/.5 = .5,  so 50% chance
			//ex: sum = .99, common = .20, common/.99 = .202,  so 20.2% chance
			rarityWeight.weight = rarityWeight.weight / total;
		}
	}

	public float GetChanceSum()
	{
		float total = 0;
		foreach (RarityWeight rarityWeight in chances)
		{
			total += rarityWeight.weight;
		}
		return total;
	}

	/// <summary>
	/// Returns the entry whose slice of the running sum holds the roll. With weights 0.6, 0.3 and
	/// 0.1 and a roll of 0.7, the sum reaches 0.6 and then 0.9, and the check before the third
	/// entry returns the second. A roll beyond the total returns the last entry.
	/// </summary>
	public Rarity RollRarity()
	{
		float rollWeight = UnityEngine.Random.Range(0f, 1f);
		float itr = 0;
		RarityWeight prevWeight = chances[0];
		foreach (RarityWeight rarityWeight in chances) 
		{
			if (itr > rollWeight)
            {
                return prevWeight.rarity;
            }

			itr += rarityWeight.weight;
			prevWeight = rarityWeight;
		}

		//default to highest rarity
		return chances[chances.Count - 1].rarity;
	}
}
