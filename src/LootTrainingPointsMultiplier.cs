/*
 * Training-points loot whose amount is baseAmount times a player-profile level picked by
 * typeMultiplier. It is stored and converted only as the base and the multiplier kind, so the
 * scaling happens at Apply time and uses the profile state of that moment. The LootDef keeps
 * intValues in the order [baseAmount, multiplier].
 */
using System;
using UnityEngine;

public class LootTrainingPointsMultiplier : ILoot
{
    public int baseAmount;
    public LootTypeMultiplier typeMultiplier;

    public LootTrainingPointsMultiplier(int baseAmount, LootTypeMultiplier typeMultiplier)
    {
        this.baseAmount = baseAmount;
        this.typeMultiplier = typeMultiplier;
    }

    public LootType GetLootType()
    {
        return LootType.TrainingPointsMultiplier;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();

        def.Init(
            GetLootType(),
            baseAmount,
            (int)typeMultiplier
        );

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        // The read order must match the Init order in ToRewardDef: baseAmount first, then the
        // multiplier.
        int baseAmount = from.intValues[0];
        int typeMultiplier = from.intValues[1];

        LootTrainingPointsMultiplier result = new LootTrainingPointsMultiplier(baseAmount, (LootTypeMultiplier)typeMultiplier);

        return result;
    }

    public void Apply()
    {
        Secure.PlayerProfile.Instance.AddTP(GetQuantity());
    }

    /// <summary>
    /// The cast throws if combine is another loot class. Entries merge only when their multiplier
    /// kinds match: 5 and 3 with KeeperLevel become 8. A different kind returns false and leaves
    /// both entries as they are.
    /// </summary>
    public bool Merge(ILoot combine)
    {
        LootTrainingPointsMultiplier combineRaw = (LootTrainingPointsMultiplier)combine;

        if (typeMultiplier == combineRaw.typeMultiplier)
        {
            baseAmount += combineRaw.baseAmount;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Passes the unscaled base and the kind on, so the new set still scales when it is applied.
    /// </summary>
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddTrainingPointsMultiplier(baseAmount, typeMultiplier);
    }

    /// <summary>
    /// For example, KeeperLevel with lordLevel 7 and base 5 gives 35. TowerLevel counts at least
    /// one floor, so with 0 floors the result is just the base. Any other kind returns the base
    /// unscaled.
    /// </summary>
    public int GetQuantity()
    {
        switch (typeMultiplier)
        {
            case LootTypeMultiplier.KeeperLevel:
                return (int)Secure.PlayerProfile.Instance.lordLevel * baseAmount;

            case LootTypeMultiplier.FeastHallLevel:
                return (int)Secure.PlayerProfile.Instance.kitchen.level * baseAmount;

            case LootTypeMultiplier.TowerLevel:
                return Math.Max(Secure.PlayerProfile.Instance.tower.floors.Count, 1) * baseAmount;

            default:
                return baseAmount;
        }
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.TrainingPoints.Name");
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
        return new LootItemSpriteLayout[]
        {
            LootItemSpriteLayout.Icon
        };
    }

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[]
        {
            theme.trainingPointsSprite
        };
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }

}
