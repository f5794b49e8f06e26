/*
 * Holds one component's drop rule: a chance that grows with the adventure level up to a cap, and a
 * quantity that grows with the level up to a maximum. Parse fills the chance fields from a text
 * formula. GetChance and GetQty then read those fields.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class ComponentWeight
{
    public ComponentType component;
    public float chanceBonus = 0;
    public float advLevelMulti = 0;

    public float chanceCap;

    public int baseQty = 0;
    public float divAdvLevelQty;
    public int maxQty;

    public ComponentWeight()
    {
    }

    public ComponentWeight(ComponentType component, float chanceBonus, float advLevelMulti, float chanceCap)
    {
        this.component = component;
        this.chanceBonus = chanceBonus;
        this.advLevelMulti = advLevelMulti;
        this.chanceCap = chanceCap;
    }

    /// <summary>
    /// Adds advLevel divided by divAdvLevelQty to baseQty, rounds up, then caps at maxQty. For
    /// example, baseQty 1, advLevel 5 and divAdvLevelQty 2 give 3.5, which rounds up to 4; with
    /// maxQty 3 the result is 3.
    /// </summary>
    public int GetQty(int advLevel)
    {
        int qty = Mathf.CeilToInt(baseQty + advLevel / divAdvLevelQty);
        if (qty > maxQty)
        {
            return maxQty;
        }

        return qty;
    }

    /// <summary>
    /// Chance is kept in percent. For example, bonus 10 + level 5 × multi 2 gives 20, returned as
    /// 0.2. The cap is compared before dividing by 100, so with chanceCap 15 the result is 0.15. A
    /// negative sum returns -1 rather than a fraction.
    /// </summary>
    public float GetChance(float advLevel)
    {
        float chance = chanceBonus + advLevel * advLevelMulti;

        if (chance < 0)
        {
            return -1;
        }

        if (chance > chanceCap)
        {
            return chanceCap / 100f;
        }

        return chance / 100f;
    }

    /// <summary>
    /// Reads text shaped like "bonus + term * multi". For "5 + L * 0.5" it sets chanceBonus to 5
    /// and advLevelMulti to 0.5. The text before "*" is never read. Without a "+" the bonus stays
    /// unchanged. A malformed number makes float.Parse throw.
    /// </summary>
    public void Parse(string data)
    {
        string[] chanceParts = data.Split("+".ToCharArray());
        if (chanceParts.Length == 2)
        {
            this.chanceBonus = float.Parse(chanceParts[0].Trim(), CultureInfo.InvariantCulture);
            data = chanceParts[1];
        }

        string[] advLevelMultiParts = data.Split("*".ToCharArray());
        if (advLevelMultiParts.Length == 2)
        {
            this.advLevelMulti = float.Parse(advLevelMultiParts[1], CultureInfo.InvariantCulture);
        }
        else
        {
            // should be super easy to spot errors like this
            this.advLevelMulti = 1f;
        }
    }
}
