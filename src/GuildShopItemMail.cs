/*
 * Mail for a guild shop reward that stores the sku id alongside the base mail's title, message and
 * loot, and gives the guild shop as its loot source.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.LiNK.ActionResults;
using System;

[System.Serializable]
public class GuildShopItemMail : BaseMail
{
    public string skuID;

    public GuildShopItemMail() { }

    public void Init(string skuID, string title, string message, LootSet lootSet)
    {
        Init(title, message, lootSet);
        this.skuID = skuID;
    }

    public override AnalyticsManager.LootSources GetLootSource()
    {
        return AnalyticsManager.LootSources.GuildShop;
    }
}
