/*
 * Shuffles lists in place with a caller-supplied DRandom, walking from the last element down and
 * swapping each position with an index at or below it; the three overloads differ only in element
 * type.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ListUtil
{   
    #region list
    public static void Shuffle(DRandom rand, List<string> list)
    {
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            // k comes from rand.Range(0, n + 1) for the current last position n; with three items
            // n runs 2 then 1 and the loop stops, and lists of zero or one item are left
            // unchanged.
            int k = rand.Range(0, n + 1);  
            string value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }
    }
    public static void Shuffle(DRandom rand, List<BSkillApplyToUnitModel> list)
    {
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            int k = rand.Range(0, n + 1);  
            BSkillApplyToUnitModel value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }
    }
    public static void Shuffle(DRandom rand, List<BUnitModel> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rand.Range(0, n + 1);
            BUnitModel value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    #endregion
    
    public ListUtil()
    {

    }
}
