/*
 * Stands for a weapon that is not yet chosen and is described only by rarity and level. It must be
 * turned into a concrete weapon before it reaches the player. Convert picks a weapon of that
 * rarity at random and hands it on as a LootWeapon. Apply only logs an error, so this loot has to
 * go through Convert. ToRewardDef and FromRewardDef store the pair as two integers, rarity first,
 * and the display methods draw a frame tinted by rarity around a shared icon.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot reward that would be a reference to a random weapon
/// </summary>
public class LootRandomWeapon : ILoot
{
    public Rarity rarity;
    /// <summary>
    /// A level of zero or less means the player's lord level is used when the weapon is rolled.
    /// </summary>
    public int level;

    public LootRandomWeapon(Rarity rarity, int level)
    {
        this.rarity = rarity;
        this.level = level;
    }

    public LootType GetLootType()
    {
        return LootType.RandomWeapon;
    }

    public LootDef ToRewardDef()
    {
        var rd = new LootDef();
        // The order matters: FromRewardDef reads rarity from index 0 and level from index 1.
        rd.Init(GetLootType(), new int[] { (int)rarity, level });
        return rd;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        var rarity = (Rarity)from.intValues[0];
        var level = from.intValues[1];
        var reward = new LootRandomWeapon(rarity, level);


        return reward;
    }

    public void Apply()
    {
        Debug.LogError("Cannot apply LootRandomWeapon");
    }

    public bool Merge(ILoot combine)
    {
        return false;
    }


    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {

        List<WeaponAsset> weaponAssets = DataAsset.Instance.def.GetWeaponsOfRarity(rarity);

        // Unity's integer Random.Range excludes its upper bound, so any index up to Count minus
        // one can come out. The rarity must have at least one weapon for the lookup to succeed.
        WeaponAsset rolledWeapon = weaponAssets[UnityEngine.Random.Range(0, weaponAssets.Count)];
        if (level <= 0)
        {
            // This writes back into the field, so later GetLevel and GetItemMessage calls show the
            // lord level instead of the zero.
            level = Secure.PlayerProfile.Instance.lordLevel;
        }

        var lootWeapon = new LootWeapon(rolledWeapon.code, level);
        lootWeapon.Convert(newRS, config);
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[]
        {
           LootItemSpriteLayout.Bg,
           LootItemSpriteLayout.Icon,
           LootItemSpriteLayout.Border
        };
    }

    public Sprite[] GetSprites()
    {
        var assets = DataAsset.Instance.def.globalAssets;
        return new Sprite[]
        {
         assets.rarityIconBGSprites[(int)rarity],
         assets.lootRewardTheme.randomWeapon,
         assets.rarityIconBorders[(int)rarity]
         };
    }

    public string GetItemMessage()
    {
        if (level > 0)
        {
            return Localization.Instance.GetFormatedText("LootItem.RandomWeapon.LevelMessage", "Random Level [Level] [Rarity] Weapon",
             new string[] { "Level", "Rarity" },
            new string[] { level.ToString(), RarityParser.ToString(rarity) });
        }
        else
        {
            return Localization.Instance.GetFormatedText("LootItem.RandomWeapon.Message", "Random [Rarity] Weapon",
            "Rarity", RarityParser.ToString(rarity));
        }

    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.RandomWeapon.Name", "Random Weapon");
    }

    public int GetLevel()
    {
        return level;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
    }

    public string GetItemTitle() {
        return GetName();
    }

    public string GetItemDescription() {
        return string.Empty;
    }

    public int GetBonusQuantity() {
        return 0;
    }
}
