/*
 * Tracks a player's progress toward buying a guild shop item with guild marks. The marks live on
 * the server in a guild wallet named GuildShopItemProgress, with one currency per sku id. The
 * wallet holds the total ever paid in, and the local claim counts record how much of it has
 * already become items, so the spendable balance is the wallet total minus the claimed cost.
 * InitSkuDef must run first; LoadBalances then refreshes the totals and reconciles the claims,
 * PutMarksInto pays in, and ClaimItem records a purchase and saves.
 */
using Renromex.LiNK.DataModels;
using System.Collections.Generic;
using Secure;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Renromex.LiNK.Errors;

[System.Serializable]
public class GuildShopItem
{
    public delegate void LoadSaveBalanceCallback( bool success, GuildShopItem me, int usedMarks );
    public delegate void LoadSaveBalancesCallback(bool success, List<GuildShopItem> shopItems);

    static string guildShopItemWalletName = "GuildShopItemProgress";

    public string skuID;
    public ObscuredInt claimCount = 0;
    public ObscuredInt weeklyClaimCount = 0;
    /// <summary>
    /// Used by fixed items: one claim count per entry in the sku's price list, so each claim is
    /// costed at the price it was bought at.
    /// </summary>
    public List<int> claimCounts;

    [System.NonSerialized]
    [JsonIgnore]
    public bool fixedItem;

    [System.NonSerialized]
    [JsonIgnore]
    public ObscuredInt currMarksPrice;

    [System.NonSerialized]
    [JsonIgnore]
    public ObscuredInt lastMarkBalance = 0;

    [System.NonSerialized]
    [JsonIgnore]
    public SKUGuildShopItem skuItem;

    public bool isNew = true;

    public GuildShopItem() { }

    public bool DisplayRewards()
    {
        return string.IsNullOrEmpty( skuItem.description );
    }

    public void InitSkuDef( SKUGuildShopItem skuItem )
    {
        this.skuItem = skuItem;

        currMarksPrice = skuItem.guildMarkCost;

        fixedItem = skuItem.isFixed;

        if(fixedItem )
        {
            if (claimCounts == null)
            {
                claimCounts = new List<int>();
                claimCounts.Add(claimCount);
            }
            while (claimCounts.Count < skuItem.guildMarkPrices.Count)
            {
                claimCounts.Add(0);
            }

            // Fixed items always charge the last price in the list, and IncrementClaimCount counts
            // new claims in that same last slot.
            currMarksPrice = skuItem.guildMarkPrices[skuItem.guildMarkPrices.Count - 1];
        }

        lastMarkBalance = 0;
    }

    public void PutMarksInto( int amount, LoadSaveBalanceCallback callback )
    {
        // Caps the payment at what is still missing: with a price of 100 and a spendable balance
        // of 70, diff is 30, so paying 50 uses only 30.
        int diff = currMarksPrice - GetActualBalance();
        int usedMarks = amount;
        if ( amount > diff )
        {
            usedMarks = diff;
        }

        var lc = new { GuildShopItemProgress = new Dictionary<string, int>() };
        lc.GuildShopItemProgress.Add(skuItem.id, usedMarks);

        GameController.Instance.profile.LiNKAccount.Bank_AddBalances.Call(PlayerProfile.Instance.guildData.guildID, lc, (error, response) =>
        {
            if (error == null)
            {
                // The local total grows only after the server accepts the payment; on an error
                // nothing local changes and the callback reports zero marks.
                lastMarkBalance += usedMarks;

                callback( true, this, usedMarks);
            }
            else
            {
                UnityEngine.Debug.LogWarning("Issue submitting guild marks to shop item wallet " + error);
                callback( false, this, 0);
            }
        } );
    }

    private int GetClaimCountTotal()
    {
        int val = 0;

        // Each claim count is multiplied by the price at the same index: counts [2, 1] with prices
        // [50, 80] give 180 marks already spent.
        for (int i = 0; i < claimCounts.Count; i++ )
        {
            val += claimCounts[i] * skuItem.guildMarkPrices[i];
        }

        return val;
    }
    public int GetActualBalance()
    {
        if(fixedItem)
        {
            return this.lastMarkBalance - GetClaimCountTotal();
        }

        // For a non-fixed item, a wallet total of 250 with one claim at price 100 leaves 150
        // spendable.
        return this.lastMarkBalance - (claimCount * currMarksPrice);
    }

    public bool ReadyToClaim()
    {
        return GetActualBalance() >= currMarksPrice;
    }

    public int ItemsToClaim()
    {
        // Integer division: 150 at a price of 100 gives 1 item; currMarksPrice must not be zero.
        return GetActualBalance() / currMarksPrice;
    }

    public bool IsSoldOut()
    {
        if(fixedItem)
        {
            // For fixed items a weekly limit of zero means no limit; non-fixed items sell out
            // after one claim.
            if(skuItem.weeklyLimit == 0)
            {
                return false;
            }

            return weeklyClaimCount >= skuItem.weeklyLimit;
        }

        return claimCount > 0;
    }

    public void IncrementClaimCount(int value)
    {
        if(fixedItem)
        {
            claimCounts[skuItem.guildMarkPrices.Count -1] += value;
        }
        else
        {
            claimCount += value;
        }
    }

    public void ClaimItem()
    {
        IncrementClaimCount( 1 );

        if(fixedItem)
        {
            if(!IsSoldOut())
            {
                weeklyClaimCount++;
            }
        }
        UnityEngine.Debug.Log("Claim count: " + weeklyClaimCount.ToString());

        PlayerProfile.Instance.Save();
    }

    public bool IsItemActive()
    {
        if(fixedItem)
        {
            return true;
        }

        return skuItem.IsActive();
    }

    public static void LoadBalances( List<GuildShopItem> shopItems, LoadSaveBalancesCallback callback )
    {
        GameController.Instance.profile.LiNKAccount.Bank_GetBalances.Call( PlayerProfile.Instance.guildData.guildID, new[] { guildShopItemWalletName }, (error, response) =>
        {
            if ( error == null )
            {
                WalletModel lootbox = null;
                if ( response.ContainsKey( guildShopItemWalletName ) )
                {
                    lootbox = response[guildShopItemWalletName];
                }

                foreach ( GuildShopItem shopItem in shopItems )
                {
                    // Each total is reset first, so an item with no wallet entry, or with no
                    // wallet at all, ends at zero.
                    shopItem.lastMarkBalance = 0;

                    if ( lootbox != null && lootbox.currencies.ContainsKey( shopItem.skuItem.id ) )
                    {
                        shopItem.lastMarkBalance = (int)lootbox.currencies[shopItem.skuItem.id];
                    }

                    ValidateShopItem( shopItem );
                }

                callback.Invoke( true, shopItems);
            }
            else
            {
                UnityEngine.Debug.LogWarning( "Issue getting guild wallet balances for guild shop shop items" + error );
                callback.Invoke( false, shopItems );
            }
        } );
    }

    static void ValidateShopItem( GuildShopItem shopItem )
    {
        // On first load the item has no local claims, so marks already in the wallet count as
        // claimed: a total of 250 at price 100 records 2 claims and leaves 50 spendable. Non-fixed
        // items do this only if the player joined the guild after the item's start date.
        if ( shopItem.isNew )
        {
            if(shopItem.fixedItem)
            {
                shopItem.IncrementClaimCount(shopItem.lastMarkBalance / shopItem.currMarksPrice);
            }
            else
            {
                if (PlayerProfile.Instance.guildData.joinedGuildDate > shopItem.skuItem.startDate)
                {
                    shopItem.IncrementClaimCount(shopItem.lastMarkBalance / shopItem.currMarksPrice);
                }
            }
            shopItem.isNew = false;
            PlayerProfile.Instance.Save();
        }
        else if ( shopItem.GetActualBalance() < 0 )
        {
            UnityEngine.Debug.LogError( "Some how this guild shop item balance was negative! " + shopItem.skuID );
            shopItem.claimCount = 0;
            if(shopItem.claimCounts != null)
            {
                for(int i = 0; i < shopItem.claimCounts.Count; i++)
                {
                    shopItem.claimCounts[i] = 0;
                }
            }

            shopItem.IncrementClaimCount(shopItem.lastMarkBalance / shopItem.currMarksPrice);
            PlayerProfile.Instance.Save();
        }
    }
}
