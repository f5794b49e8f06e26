/*
 * Plain containers for the store, testing, attack tower, wizard tower and catacomb sections of the
 * server settings, filled by Newtonsoft.Json in SKUSettings.Init. Numeric fields use the
 * Anti-Cheat Toolkit's obscured types, which keep their values encoded in memory. Field
 * initializers remain in place when a key is absent from the JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class SKUStore {
    public ObscuredInt flagHackerGuildMarks = 100000;
    public DayOfWeek guildShopResetDay = DayOfWeek.Tuesday;
    public ObscuredFloat refreshHeroStoreTime;
    public ObscuredFloat refreshHeroStoreGemCostPerMinute;
    public ObscuredFloat refreshHeroStoreGemCostPerFinalMinutes;
    public ObscuredFloat refreshHeroStoreFinalMinutes;
    /// <summary>
    /// Read by SKUEventPanel.GetStarterPackBanner to choose between the alternate and regular
    /// starter-pack banner.
    /// </summary>
    public bool showAlternateStarterPack;
}

public class SKUTesting {
    public ObscuredBool unlockIAP = false;
}

public class SKUTower {

    public List<ObscuredInt> refreshNewOpponentCosts;
    public ObscuredInt newOponentMinutesInterval;
    public ObscuredInt maxDailyAttacks;
    public ObscuredInt includeBucketRange;
    public ObscuredInt bucketSize;
    public ObscuredInt hostTowerDays;
    public ObscuredInt maxHostedAttacks;
    public ObscuredFloat refreshAttacksTime;
    /// <summary>
    /// How much will it cost the player to reset his attack count?
    /// </summary>
    public ObscuredInt refreshAttackCost;
}

public class SKUWizardTower {
    public ObscuredFloat refreshWizTowerTime;
}

public class SKUCatacombs {
    public ObscuredFloat rulesetAdvLvlFractDivide;
}
