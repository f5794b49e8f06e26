/*
 * Stores a player's hero-battle economy: guild marks, battle keys, tickets that refill on a timer,
 * battle chests per rarity, win counts, guild shop purchases and a capped battle history. Init
 * sets a new player's defaults. Validate attaches the profile and data asset and fills in lists
 * missing after load; later calls need both references. Valor and prestige are not stored here;
 * they are read from and added to the active HeroBattle and Prestige GameEvents. Ticket refill
 * needs UseBattleTicket to start the timer and Update to be called repeatedly to grant tickets
 * that have come due.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class HeroBattleData
{
    /// <summary>
    /// Battle history keeps at most this many entries. AddBattleHistory drops the oldest entry once
    /// the count goes past this.
    /// </summary>
    public static int maxBattleHistoryStored = 6;

    public ObscuredInt guildMarks = 0;
    public ObscuredInt battleKeys = 0;

    public List<GuildShopItem> guildShopItemData;
    public DateTime guildShopRefreshTime = DateTime.MinValue;

    public ObscuredInt battleTickets = 0;
    public DateTime nextTicketTime = DateTime.MinValue;

    /// <summary>
    /// One counter per chest rarity, indexed by the BattleChestRarity value cast to int. Three
    /// slots are created, so rarities must map to 0, 1 or 2.
    /// </summary>
    public List<ObscuredInt> battleChestCounts;
    public int battleTierSeen;

    public ObscuredInt totalWins = 0;
    public ObscuredInt totalGames = 0;

    public List<BattleHistory> battleHistory;

    [NonSerialized]
    [JsonIgnore]
    private Secure.PlayerProfile profile;
    [NonSerialized]
    [JsonIgnore]
    private DataAsset data;

    public HeroBattleData() 
    { 
    }

    public void Init()
    {
        guildShopItemData = new List<GuildShopItem>();
        battleChestCounts = new List<ObscuredInt>(new ObscuredInt[] { 0, 0, 0 });

        // A new player starts with a full set of tickets.
        battleTickets = SKUSettings.Instance.pvpConfig.MaxBattles;
    }

    public void Validate(Secure.PlayerProfile profile, DataAsset data)
    {
        this.profile = profile;
        this.data = data;

        if(guildShopItemData == null)
        {
            guildShopItemData = new List<GuildShopItem>();
        }

        if (battleChestCounts == null)
        {
            // Restores three zero counts, the same shape Init uses.
            battleChestCounts = new List<ObscuredInt>(new ObscuredInt[] { 0, 0, 0 });
        }

        if (battleHistory == null)
        {
            battleHistory = new List<BattleHistory>();
        }
    }

    public void AddGuildMarks(int amount)
    {
        // A negative amount is ignored, not treated as a subtraction. Zero passes through with no
        // effect.
        if (amount < 0)
        {
            return;
        }

        guildMarks += amount;
    }
    public void SubtractGuildMarks(int amount)
    {
        if (amount < 0)
        {
            return;
        }

        guildMarks -= amount;

        // The balance can go negative, and this is only logged, so callers must check funds first.
        if (guildMarks < 0)
        {
            UnityEngine.Debug.LogError("GuildMarks went under zero, please check your conditions!");
        }
    }

    public void AddBattleKeys(int amount)
    {
        if (amount < 0)
        {
            return;
        }

        battleKeys += amount;
    }
    public void SubtractBattleKeys(int amount)
    {
        if (amount < 0)
        {
            return;
        }

        battleKeys -= amount;

        if (battleKeys < 0)
        {
            // As with guild marks, the key balance may stay negative after this log.
            UnityEngine.Debug.LogError("BattleKeys went under zero, please check your conditions!");
        }
    }

    public void AddValor(int amount)
    {
        // With no active HeroBattle event the valor is dropped, and GetValor then reports 0.
        GameEvent gameEvent = profile.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
        if (gameEvent != null)
            gameEvent.AddScore(amount);
    }

    public int GetValor()
    {
        GameEvent gameEvent = profile.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
        if (gameEvent != null)
            return gameEvent.score;

        return 0;
    }

    public void AddPrestige(int amount)
    {
        GameEvent gameEvent = profile.gameEventManager.GetActiveGameEvent(SKUEventType.Prestige);
        if (gameEvent != null)
        {
            // Prestige only counts while the player is in a guild with no pending join. Saving
            // member info lets the guild side see the new score.
            if(profile.guildData.IsInGuild())
            {
                gameEvent.AddScore(amount);
                GuildMember.SavePlayerInfo();
            }
        }
    }

    public int GetPrestige()
    {
        GameEvent gameEvent = profile.gameEventManager.GetActiveGameEvent(SKUEventType.Prestige);
        if (gameEvent != null)
        {
            return gameEvent.score;
        }

        return 0;
    }

    /// <summary>
    /// Any guild change wipes the purchase records and saves the profile.
    /// </summary>
    public void ChangeGuild(string newGuildID)
    {
        //scrap their guild purchases
        guildShopItemData = new List<GuildShopItem>();

        profile.Save();
    }

    public GuildShopItem GetGuildShopItemDataForSku(SKUGuildShopItem skuItem, bool createIfMissing)
    {
        // Each lookup refreshes the item's SKU definition. With createIfMissing false, a missing
        // item returns null and nothing is added.
        foreach(GuildShopItem itemData in guildShopItemData)
        {
            if (itemData.skuID == skuItem.id)
            {
                itemData.InitSkuDef(skuItem);

                return itemData;
            }
        }

        if (createIfMissing)
        {
            GuildShopItem itemData = new GuildShopItem();
            itemData.skuID = skuItem.id;
            itemData.InitSkuDef(skuItem);
            guildShopItemData.Add(itemData); 

            return itemData;
        }

        return null;
    }

    public void AddBattleChests(BattleChestRarity rarity, int qty = 1)
    {
        // A rarity outside the three slots throws from the list indexer.
        battleChestCounts[(int)rarity] += qty;
    }

    private void SubtractBattleChest(BattleChestRarity rarity)
    {
        if (battleChestCounts[(int)rarity] <= 0)
        {
            UnityEngine.Debug.LogError("Warning! Using a Battle Chest when you have none of that rarity left, check your code!");
        }

        battleChestCounts[(int)rarity] -= 1;
    }

    public LootSet OpenBattleChest(BattleChestRarity rarity)
    {
        // The chest count and keys are deducted and saved before the loot roll, so the cost stands
        // even if the caller discards the loot.
        BattleChestData battleChestData = data.def.formulas.GetBattleChestData(rarity);

        // deduct battle chest + cost
        SubtractBattleChest(rarity);
        SubtractBattleKeys(battleChestData.keyCost);

        profile.Save();

        // calc and return loot
        return battleChestData.RollLoot();
    }

    public void UseBattleTicket()
    {
        if (battleTickets <= 0)
        {
            UnityEngine.Debug.LogWarning("Using a Battle Ticket without actually having one to use, please check your conditions.");
            return;
        }


        battleTickets--;

        // if next ticket time is not currently being timed, then set it to start its countdown
        if (battleTickets + 1 == SKUSettings.Instance.pvpConfig.MaxBattles)
        {
            nextTicketTime = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(SKUSettings.Instance.pvpConfig.RefreshBattlesTime);            
        }
    }

    public void AddBattleTickets(int amount)
    {
        // Non-positive amounts are ignored. The total is clamped to MaxBattles, so any surplus is
        // lost.
        if (amount <= 0)
            return;

        battleTickets += amount;

        if (battleTickets >= SKUSettings.Instance.pvpConfig.MaxBattles)
        {
            battleTickets = SKUSettings.Instance.pvpConfig.MaxBattles;
        }
    }

    public void AddMaxBattleTickets()
    {
        AddBattleTickets(SKUSettings.Instance.pvpConfig.MaxBattles);
    }

    public bool HasMaxBattleTickets()
    {
           return (battleTickets >= SKUSettings.Instance.pvpConfig.MaxBattles);
    }

    public void Update()
    {
        if (battleTickets < SKUSettings.Instance.pvpConfig.MaxBattles &&
            nextTicketTime <= TimeUtils.ServerTimeUTC)
        {
            // One ticket for reaching nextTicketTime, plus one per full refresh period since. For
            // example, with a 2-hour refresh and now 5 hours past nextTicketTime, this gives 1 +
            // (int)(5 / 2) = 3.
            int newTickets = 1 + (int)(TimeUtils.ServerTimeUTC.Subtract(nextTicketTime).TotalHours / SKUSettings.Instance.pvpConfig.RefreshBattlesTime);

            AddBattleTickets(newTickets);

            // set next ticket time to increment by the desired amount, so that time isn't lost
            nextTicketTime = nextTicketTime.AddHours(newTickets * SKUSettings.Instance.pvpConfig.RefreshBattlesTime);
            profile.Save();         
        }
    }

    /// <summary>
    /// Adds minutes to the timer; a negative value brings the next ticket forward.
    /// </summary>
    public void SetNextTicketTimeVideoReduction(int value)
    {
        nextTicketTime = nextTicketTime.AddMinutes(value);
    }

    public TimeSpan GetTimeUntilNextTicket()
    {
        return TimeUtils.GetTimeRemainning(nextTicketTime);
    }


    public int GetRefreshBattlesCost()
    {
        // Cost scales with the missing tickets. For example, a cost of 10 with cap 5 and 2 held
        // gives 10 * 3 = 30, and the cost is 0 when full.
        return SKUSettings.Instance.pvpConfig.RefreshBattleCost * (SKUSettings.Instance.pvpConfig.MaxBattles - battleTickets);
    }

    public void AddBattleHistory(bool won, string otherPlayerLinkID, string otherPlayerName, int otherPlayerKeeperLevel, int currencyGained, int currency2Gained, string replay)
    {
        totalGames++;
        
        if (won == true)
        {
            totalWins++;
        }

        BattleHistory battleHistory = new BattleHistory();
        battleHistory.Init();
        battleHistory.type = BattleHistoryType.HeroBattles;

        battleHistory.won = won;
        battleHistory.otherPlayerLinkID = otherPlayerLinkID;
        battleHistory.otherPlayerName = otherPlayerName;
        battleHistory.otherPlayerKeeperLevel = otherPlayerKeeperLevel;
        battleHistory.currencyGained = currencyGained;
        battleHistory.currency2Gained = currency2Gained;
        battleHistory.replay = replay;

        this.battleHistory.Add(battleHistory);
        // New entries go at the end, so removing index 0 discards the oldest once the count is
        // over the cap.
        if (this.battleHistory.Count > maxBattleHistoryStored)
        {
            this.battleHistory.RemoveAt(0);
        }

        profile.Save();
    }
}
