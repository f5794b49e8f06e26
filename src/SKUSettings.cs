/*
 * Central, lazily created store of the server-delivered settings. Init receives the raw settings
 * split into named JSON sections. Typed sections are deserialized with Newtonsoft.Json using the
 * caller's serializer settings, while the events, guild shop items and passive rewards are walked
 * with SimpleJSON and turned into typed objects. The query methods then filter the in-memory event
 * list by type, active state and server time. Init must finish before any query runs or fields
 * such as storeSettings are read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;

public class SKUSettings {
    /// <summary>
    /// Assigned only inside the Instance getter, so every caller shares the one object created on
    /// first access.
    /// </summary>
    static SKUSettings instance;
    public static SKUSettings Instance {
        get {
            if (instance == null) {
                instance = new SKUSettings();
            }
            return instance;
        }
    }

    /// <summary>
    /// Every event parsed by Init, in JSON order. Boss portal events also contribute their guild
    /// and player sub-events.
    /// </summary>
    List<SKUEvent> events = new List<SKUEvent>();
    public bool settingsLoaded = false;
    public SKUGameEvents gameEventRewards;
    public SKUStore storeSettings;
    public SKUTower towerSettings;
    public SKUEventPanel eventPanel;
    public SkuPvpConfig pvpConfig;
    public SKUBossPortalConfig bossPortalConfig;
    public SKUWizardTower wizardTowerSettings;
    public SKUCatacombs catacombs;
    public List<SKUGuildShopItem> guildShopFixedItems = new List<SKUGuildShopItem>();
    public SKUPassiveEventRewards passiveEventRewards = new SKUPassiveEventRewards();
    public SKUDailyRewards dailyRewards;
    public SKUTesting testSettings;
    public SKUDynamicCampaignData dynamicCampaignData;
    public SKUAssetBundleData assetBundleData;


    /// <summary>
    /// Every section key read here must exist, because the dictionary indexer throws on a missing
    /// key and stops Init before settingsLoaded is set. Calling Init again rebuilds the event and
    /// fixed guild item lists from scratch.
    /// </summary>
    public void Init(Dictionary<string,string> skuSections, JsonSerializerSettings ss) {
        gameEventRewards = JsonConvert.DeserializeObject<SKUGameEvents>(skuSections["gameEvents"], ss);
        gameEventRewards.Init();


        //Get events
        JSONNode jsonEvents = JSON.Parse(skuSections["events"]);
        // Cleared so that a reload does not keep events from an earlier call.
        events.Clear();

        foreach (var evNode in jsonEvents.Children) {
            // A type with no case leaves evt null and is dropped. Most types use a parameterless
            // constructor followed by Init(node). Reward, boss portal and hero battle events also
            // receive this instance, and daily, passive and dynamic campaign events parse inside
            // their constructor.
            var eventType = SKUEventTypeParser.Parse(evNode["type"]);
            SKUEvent evt = null;
            switch(eventType) {
                case SKUEventType.Catacombs:
                case SKUEventType.WizardsTower:
                case SKUEventType.AttackTower:
                case SKUEventType.Prestige:
                    var rew = new SKURewardEvent();
                    rew.Init(evNode, this);
                    evt = rew;
                    break;
                case SKUEventType.BossPortal:
                    var bEvt = new SKUBossPortalEvent();
                    bEvt.Init(evNode, this);
                    evt = bEvt;
                    // The guild and player sub-events are added ahead of the portal event itself,
                    // so each can be found on its own by id or type.
                    events.Add(bEvt.guildEvent);
                    events.Add(bEvt.playerEvent);
                    break;
                case SKUEventType.HeroBattle:
                    var hbEvt = new SKUHeroBattleEvent();
                    hbEvt.Init(evNode, this);
                    evt = hbEvt;
                    break;
                case SKUEventType.CampaignEvent:
                    evt = new SKUCampaignEvent();
                    evt.Init(evNode);
                    break;
                case SKUEventType.GuildShopItem:
                    evt = new SKUGuildShopItem();
                    evt.Init(evNode);
                    break;
                case SKUEventType.MailReward:
                    evt = new SKUMailRewardEvent();
                    evt.Init(evNode);
                    break;
                case SKUEventType.ShopSale:
                    evt = new SKUShopSaleEvent();
                    evt.Init(evNode);
                    break;
                case SKUEventType.PromoBanner:
                    evt = new SKUPromoBanner();
                    evt.Init(evNode);
                    break;
                case SKUEventType.HeroBattlesRewardEvent:
                    evt = new SKUHeroBattleRewardEvent();
                    evt.Init(evNode);
                    break;
                case SKUEventType.DailyRewards:
                    evt = new SKUDailyRewardEvent(evNode);
                    break;
                case SKUEventType.PassiveEvent:
                    evt = new SKUPassiveEvent(evNode);
                    break;
                case SKUEventType.DynamicCampaign:
                    evt = new SKUDynamicCampaignEvent(evNode);
                    break;
                case SKUEventType.SkinSale:
                    evt = new SKUSkinSale();
                    evt.Init(evNode);
                    break;
                case SKUEventType.NewHero:
                    evt = new SKUNewHero();
                    evt.Init(evNode);
                    break;
            }

            if (evt != null) {
                events.Add(evt);
            }
        }

        //Get fixed shop items

        JSONNode jsonGuildShopItems = JSON.Parse(skuSections["guildShopItems"]);
        // Fixed items are kept apart from GuildShopItem events, and GetAllGuildShopItems merges
        // the two.
        guildShopFixedItems.Clear();

        foreach (var itemNode in jsonGuildShopItems.Children) {
            var item = new SKUGuildShopItem();
            item.Init(itemNode);
            guildShopFixedItems.Add(item);
        }

        storeSettings = JsonConvert.DeserializeObject<SKUStore>(skuSections["store"], ss);
        towerSettings = JsonConvert.DeserializeObject<SKUTower>(skuSections["tower"], ss);
        eventPanel = JsonConvert.DeserializeObject<SKUEventPanel>(skuSections["EventPanel"], ss);
        pvpConfig = JsonConvert.DeserializeObject<SkuPvpConfig>(skuSections["PvpConfig"], ss);

        bossPortalConfig = JsonConvert.DeserializeObject<SKUBossPortalConfig>(skuSections["bossPortalConfig"], ss);
        wizardTowerSettings = JsonConvert.DeserializeObject<SKUWizardTower>(skuSections["wizardTower"], ss);
        catacombs = JsonConvert.DeserializeObject<SKUCatacombs>(skuSections["catacombs"], ss);

        //passive event rewards
        var passiveEventNode = JSON.Parse(skuSections["passiveEventRewards"]);
        // passiveEventRewards is created along with the instance, and its Init replaces the reward
        // sets on every load.
        passiveEventRewards.Init(passiveEventNode);

        dailyRewards = JsonConvert.DeserializeObject<SKUDailyRewards>(skuSections["dailyRewards"], ss);
        testSettings = JsonConvert.DeserializeObject<SKUTesting>(skuSections["testing"], ss);

        dynamicCampaignData = new SKUDynamicCampaignData();
        // Rebuilt on each load, and its Init runs only after baseData has been assigned.
        dynamicCampaignData.baseData = JsonConvert.DeserializeObject<Dictionary<string, SKUDynamicA>>(skuSections["dynamicCampaigns"], ss);
        dynamicCampaignData.Init();

        assetBundleData = new SKUAssetBundleData();
        assetBundleData.bundleData = JsonConvert.DeserializeObject<Dictionary<string, SKUAssetBundle>>(skuSections["assetBundles"], ss);
        // Set last, so it is true only when every section above parsed without throwing.
        settingsLoaded = true;
    }

    /// <summary>
    /// Keeps list order. With activeOnly false, every event of the type is returned regardless of
    /// its dates.
    /// </summary>
    public List<SKUEvent> GetEvents(SKUEventType type, bool activeOnly = false) {
        List<SKUEvent> toReturn = new List<SKUEvent>();
        foreach (var e in events) {
            if (e.type == type) {
                if (!activeOnly || (activeOnly && e.IsActive())) {
                    toReturn.Add(e);
                }
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Linear search that returns the first event with a matching id, so later duplicates are never
    /// returned by this method.
    /// </summary>
    public SKUEvent GetEvent(string eventID) {
        if (events == null) {
            return null;
        }

        foreach (var evt in events) {
            if (evt.id == eventID) {
                return evt;
            }
        }

        return null;
    }

    /// <summary>
    /// Fixed items come first, followed by the event items. activeOnly filters only the event
    /// items, never the fixed ones.
    /// </summary>
    public List<SKUGuildShopItem> GetAllGuildShopItems(bool activeOnly = false) {
        var guildShopItems = GetEvents(SKUEventType.GuildShopItem, activeOnly);
        var allItems = new List<SKUGuildShopItem>();

        if (guildShopFixedItems != null) {
            allItems.AddRange(guildShopFixedItems);
        }

        if (guildShopItems != null) {
            allItems.AddRange(guildShopItems.ConvertAll(o => (SKUGuildShopItem) o));
        }

        return allItems;
    }

    /// <summary>
    /// Returns only currently active sales whose group equals saleGroup, in list order.
    /// </summary>
    public List<SKUShopSaleEvent> GetActiveSaleEvents(ShopSaleGroup saleGroup) {
        var shopSales = GetEvents(SKUEventType.ShopSale, true);
        var relevantSales = new List<SKUShopSaleEvent>();
        foreach (var sale in shopSales) {
            var actualSale = (SKUShopSaleEvent)sale;
            if (actualSale.shopSaleGroup == saleGroup) {
                relevantSales.Add(actualSale);
            }
        }
        return relevantSales;
    }

    /// <summary>
    /// Returns the first active event of the type in list order. Failing that, among inactive
    /// events whose end is still after server time, it picks the one that starts earliest. For
    /// example, given A (ended yesterday), B (starts in three days) and C (starts tomorrow), A is
    /// skipped because its end has passed, and C beats B.
    /// </summary>
    public SKUEvent GetNextActiveEvent(SKUEventType type) {
        //Loop through all events. If type is "Next to happen" take that one. 
        //Ex: 2 AttackTowerEvents, if first is active, returns 1st, if 2nd is next, return 2nd. If all are expired, return null.

        var expiredEvents = new List<SKUEvent>();

        foreach (var e in events) {
            if (e.type == type) {
                if (e.IsActive()) {
                    return e;
                } else {
                    expiredEvents.Add(e);
                }
            }
        }

        if (expiredEvents.Count == 0) {
            return null;
        }

        SKUEvent cNext = null;
        //Now find next on queue

        for (int i = 0; i < expiredEvents.Count; i++) {
            if (expiredEvents[i].endDate > TimeUtils.ServerTimeUTC) {
                //Select the closest one, as it's possible that the closest is decoy
                if (cNext == null || expiredEvents[i].startDate < cNext.startDate) {
                    cNext = expiredEvents[i];
                }
            }
        }

        return cNext;
    }

    /// <summary>
    /// Both bounds are inclusive, so an event starting or ending exactly at time matches. The whole
    /// events list is scanned and the first match in list order is returned.
    /// </summary>
    public SKUEvent GetEventTimeFallsIn(SKUEventType type, DateTime time) {
        var ev = GetEvents(type);
        foreach (var e in events) {
            if (e.type == type && e.startDate <= time && e.endDate >= time) {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// This local events shadows the field and holds only active passive events. The first one of
    /// the requested kind wins.
    /// </summary>
    public SKUPassiveEvent GetActivePassiveEvent(PassiveEventType type) {
        var events = GetEvents(SKUEventType.PassiveEvent, true);
        foreach (var e in events) {
            var passiveEvent = e as SKUPassiveEvent;
            if (passiveEvent.passiveEventType == type) {
                return passiveEvent;
            }
        }
        return null;
    }

    /// <summary>
    /// A sale counts if it lists the hero and is either active, or persistent and already started;
    /// in the persistent case the end date is not checked.
    /// </summary>
    public List<SKUSkinSale> GetSkinsAvailableToBuy(UnitCode heroCode) {
        var skinSales = GetEvents(SKUEventType.SkinSale);
        var availableSales = new List<SKUSkinSale>();
        foreach (var skinSale in skinSales) {
            var s = skinSale as SKUSkinSale;
            if (!s.heroes.Contains(heroCode)) {
                continue;
            }
            
            if (s.persist == true && s.startDate <= TimeUtils.ServerTimeUTC) {
                availableSales.Add(s);
                continue;
            }

            if (s.IsActive()) {
                availableSales.Add(s);
            }
        }

        return availableSales;
    }

    /// <summary>
    /// Uses the same availability rule as skin sales. When a second event for the same heroCode
    /// qualifies, the one already collected stays only if it starts later than the new one.
    /// Otherwise, including equal start dates, the new event replaces it.
    /// </summary>
    public List<SKUNewHero> GetNewHeroesAvailableToBuy() {
        var newHeroEvents = GetEvents(SKUEventType.NewHero);
        var availableHeroes = new List<SKUNewHero>();
        foreach (var event_ in newHeroEvents) {
            var newHero = event_ as SKUNewHero;

            if ((newHero.persist == true && newHero.startDate <= TimeUtils.ServerTimeUTC) || newHero.IsActive()) {
                var added = false;

                //check if we already have an available sku with the same hero
                for (int i = availableHeroes.Count - 1; i >= 0; i--) {
                    if (availableHeroes[i].heroCode == newHero.heroCode) {
                        added = true;

                        //if a bigger cycle was added, remove the smaller one
                        if (availableHeroes[i].startDate > newHero.startDate) {
                            //if the already added sku has a bigger cycle, keep it
                            
                            continue;
                        } else {
                            //otherwise, remove it and add the new one
                            availableHeroes.RemoveAt(i);
                            availableHeroes.Add(newHero);

                            continue;
                        }
                    }
                }

                if (added) {
                    continue;
                }

                availableHeroes.Add(newHero);
            }
        }

        return availableHeroes;
    }
}
