/*
 * Grants a flat number of artisan points plus a separate bonus amount. Apply adds the two
 * together. GetQuantity reports only the base, and GetBonusQuantity reports only the bonus. A
 * LootDef stores just the base, so an entry rebuilt by FromRewardDef always has a bonus of 0.
 * Convert, in contrast, passes both values to the new set. Merge always succeeds and sums both
 * fields.
 */
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;

public class LootArtisanTrainingPoints : ILoot
{
    public int ap;
    public int bonusAP;

    public int min;
    public int max;

    /// <summary>
    /// bonusAP defaults to 0 when only the base amount is given.
    /// </summary>
    public LootArtisanTrainingPoints(int ap, int bonusAP = 0)
    {
        this.ap = ap;
        this.bonusAP = bonusAP;
    }

    public LootType GetLootType()
    {
        return LootType.ArtisanTrainingPoints;
    }
    public int GetBonusQuantity()
    {
        return bonusAP;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // Only ap is written, so the bonus is not carried through a LootDef round trip.
        def.Init(GetLootType(), new int[] { ap });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int ap = from.intValues[0];
        LootArtisanTrainingPoints artisan = new LootArtisanTrainingPoints(ap);

        return artisan;
    }

    public void Apply()
    {
        // Base and bonus are granted together. For example, ap 10 and bonusAP 3 add 13 points.
        PlayerProfile.Instance.AddArtisanPoints(ap + bonusAP);
    }

    public bool Merge(ILoot combine)
    {
        // The cast throws if combine is not this class. Any two entries of this class merge, with
        // base and bonus summed separately.
        LootArtisanTrainingPoints data = (LootArtisanTrainingPoints)combine;
        ap += data.ap;
        bonusAP += data.bonusAP;
        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Both values go to the new set, so the bonus survives conversion even though ToRewardDef
        // drops it.
        newRS.AddArtisanTrainingPoints(ap, bonusAP);
    }

    public int GetQuantity()
    {
        // The bonus is excluded here and exposed through GetBonusQuantity instead.
        return ap;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.ArtisanPoints.Name");
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return true;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[1];

        return layout;
    }

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] sprites = new Sprite[1];
        {
            sprites[0] = theme.artisanPointsSprite;
        }

        return sprites;
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return this.GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}
