/*
 * Holds the event-panel section of the server settings, which SKUSettings.Init deserializes. It
 * also picks a starter-pack banner name for a shop ID, reading the store settings to choose
 * between the regular and alternate starter-pack banners.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;

public class SKUEventPanel
{
    public int unlockLevel;
    public int starterPackPriority = 0;
    public double newBannerAddedAt;
    public bool showStarterPack;
    public Dictionary<string, string> starterPackBannerNames;
    public bool showHeroPack;
    public int heroPackPriority;
    public Dictionary<Rarity, string> heroPackBanners;
    public int heroBattlesRewardEventPreviewHours;
    public bool showDailyGems;
    public string dailyGemsBanner;
    public int dailyGemsPriority;

    /// <summary>
    /// Only shop IDs 58, 59 and 60 map to a banner, and any other ID returns null. A key missing
    /// from starterPackBannerNames throws instead of returning null.
    /// </summary>
    public string GetStarterPackBanner(int shopID)
    {
        switch (shopID)
        {
            case 58:
                return SKUSettings.Instance.storeSettings.showAlternateStarterPack ? starterPackBannerNames["StarterPackAlternate"] : starterPackBannerNames["StarterPack"];
            case 59:
                return starterPackBannerNames["AdvancedPack"];
            case 60:
                return starterPackBannerNames["EpicPack"];
            default:
                return null;
        }
    }
}
