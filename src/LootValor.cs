/*
 * Loot that grants a flat valor amount with no scaling. It is stored in a LootDef as a single int
 * value, and Apply adds that amount to the profile's hero battle data. Merge always returns false,
 * so two valor entries are never combined and each one is applied on its own. The quantity is
 * always shown, even though level and bonus are always zero.
 */
using System;
using UnityEngine;

public class LootValor : ILoot
{
    public int valor;

    public LootValor(int valor)
    {
        this.valor = valor;
    }

    public LootType GetLootType()
    {
        return LootType.Valor;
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
            valor
        );

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        // Reads the single value written by ToRewardDef.
        int valor = from.intValues[0];

        LootValor result = new LootValor(valor);

        return result;
    }

    public void Apply()
    {
        Secure.PlayerProfile.Instance.heroBattleData.AddValor(valor);
    }

    /// <summary>
    /// Never combines entries, so a set that holds two valor rewards keeps both of them.
    /// </summary>
    public bool Merge(ILoot combine)
    {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddValor(valor);
    }

    public int GetQuantity()
    {
        return valor;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.Valor.Name");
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
        // The icon comes from the theme field named valar.
        return new Sprite[]
        {
            theme.valar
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
