/*
 * Picks an index from IWeight items by cumulative weight, and can rescale the weights in place so
 * they sum to 1. Call Normalize before Roll, because Roll draws from 0–1.
 */
using System;
using UnityEngine;

public class WeightRoll
{
    /// <summary>
    /// For example, weights .2, .5 and .3 with rand .6: the running sums are .2, then .7, so the
    /// result is 1. Random.Range includes 1. If rand is at least the full sum, the result is -1.
    /// </summary>
    public static int Roll(IWeight[] items)
    {
        float rand = UnityEngine.Random.Range(0f, 1f);
        float cumulativeWeight = 0;

        int index = 0;
        foreach (IWeight item in items)
        {
            cumulativeWeight += item.Weight;
            if (rand < cumulativeWeight)
            {
                return index;
            }

            index++;
        }

        return -1;
    }

    public static float TotalWeight(IWeight[] items)
    {
        float totalWeight = 0;

        foreach (IWeight item in items)
        {
            totalWeight += item.Weight;
        }

        return totalWeight;
    }

    public static void Normalize(IWeight[] items)
    {
        float totalWeight = WeightRoll.TotalWeight(items);

        foreach (IWeight item in items)
        {
            // Each weight is changed on the item itself, so the caller's array holds the new
            // values afterwards.
            item.Weight = item.Weight / totalWeight;
        }

        // test
        totalWeight = WeightRoll.TotalWeight(items);
        // Logs an error if the sum after rescaling differs from 1 by more than 0.0001.
        if (Math.Abs(totalWeight - 1) > 0.0001f)
        {
            Debug.LogError("Normalize failed " + totalWeight);
        }
    }
}
