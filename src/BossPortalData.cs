/*
 * Tracks a guild's progress in the boss portal event through a server-side wallet whose entries
 * are keyed by a prefix plus the active event ID. Refresh pulls damage, stage and gold spent into
 * the public fields and updates the event score. The upload methods add to those entries, and
 * TryToIncreaseLevel refreshes first, then sets a new stage and resets damage. Every server call
 * is asynchronous and reports success through a callback, and with no active event or no guild
 * each method reports false at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Renromex.LiNK.DataModels;
using Renromex.LiNK;
using Renromex.LiNK.Errors;
using Renromex.Framework.Utils;
using Secure;

public class BossPortalData
{
    static public string WalletName = "Boss";
    private string damageDoneName = "dd_";
    private string bossLevelName = "bl_";
    private string goldSpentName = "gs_";

    public GameEvent gameEvent;
    public int bossStage = 1;
    public int damageDone = 0;
    public int goldSpent = 0;

    public delegate void CallbackDelegate(bool valid);

    public BossPortalData()
    {
        gameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortal);

        // Without a guild ID there is no account to read or write, so clearing gameEvent makes
        // every later method fail at once.
        if (PlayerProfile.Instance.guildData.guildID == null)
        {
            gameEvent = null;
        }
    }

    // return the gold spent in the current stage
    public int GetStageGoldSpent()
    {
        // Subtracts the cumulative requirement up to the current stage. For stage 3 that is
        // 0+0+16000+24000 = 40000, so 50000 spent gives 10000, and totals below the requirement
        // give a negative value.
        int required = GetTotalGoldRequired(bossStage);
        return goldSpent - required;
    }

    // return the gold required for this stage
    public int GetStageGoldRequired(int stageIndex)
    {
        int[] goldRequired = { 0, 0, 16000, 24000, 32000, 64000, 128000, 160000, 240000, 320000, 400000 };
        // Indices past the end of the table reuse the last entry, so stage 15 costs the same as
        // stage 10.
        if (stageIndex >= goldRequired.Length)
            return goldRequired[goldRequired.Length - 1];
        return goldRequired[stageIndex];
    }

    public int GetTotalGoldRequired(int stageIndex)
    {
        int goldRequired = 0;
        // The loop includes stageIndex itself, so it sums entries 0 through stageIndex.
        for (int i = 0; i <= stageIndex; i++)
            goldRequired += GetStageGoldRequired(i);
        return goldRequired;
    }


    public void UploadSpentGold(int gold, CallbackDelegate callback)
    {
        if (gameEvent == null)
        {
            callback(false);
            return;
        }

        ph<Dictionary<string, int>> balances = new ph<Dictionary<string, int>>(new Dictionary<string, int>());
        balances.Boss.Add(goldSpentName + gameEvent.eventID, gold);

        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.Bank_AddBalances.Call(PlayerProfile.Instance.guildData.guildID, balances, delegate (HttpError error, bool response)
        {
            callback(error == null);
        });
    }

    public void UploadDamageDone(int damage, CallbackDelegate callback)
    {
        if (gameEvent == null)
        {
            callback(false);
            return;
        }

        // Event scores are added locally before the upload, so they change even if the server call
        // then fails.
        PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortalPlayers).AddScore(damage);
        PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortalGuilds).AddScore(damage);

        ph<Dictionary<string, int>> balances = new ph<Dictionary<string, int>>(new Dictionary<string, int>());
        balances.Boss.Add(damageDoneName + gameEvent.eventID, damage);

        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.Bank_AddBalances.Call(PlayerProfile.Instance.guildData.guildID, balances, delegate (HttpError error, bool response)
        {
            callback(error == null);
        });
    }

    public void TryToIncreaseLevel(int localLevel, CallbackDelegate callback)
    {
        int newLevel = localLevel + 1;
        if (gameEvent == null)
        {
            callback(false);
            return;
        }

        Refresh(delegate (bool valid)
        {
            if (!valid)
            {
                callback(false);
                return;
            }

            // Refresh has just loaded the server's stage. If that stage already equals or exceeds
            // the target, the server is ahead of the local view and nothing is written.
            if (bossStage >= newLevel)
            {
                callback(false);
                return;
            }

            ph<Dictionary<string, int>> balances = new ph<Dictionary<string, int>>(new Dictionary<string, int>());
            balances.Boss.Add(damageDoneName + gameEvent.eventID, 0);
            // Uses set rather than add, so the stage is replaced and the damage counter restarts
            // at zero for the new boss.
            balances.Boss.Add(bossLevelName + gameEvent.eventID, newLevel);

            NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.Bank_SetBalances.Call(PlayerProfile.Instance.guildData.guildID, balances, delegate (HttpError error, bool response)
            {
                callback(error == null);
            });
        });
    }

    string GetAccountID()
    {
        return PlayerProfile.Instance.guildData.guildID;
    }

    public void Refresh(CallbackDelegate callback)
    {
        if (gameEvent == null)
        {
            callback(false);
            return;
        }

        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.Bank_GetBalances.Call(GetAccountID(), new string[] { WalletName }, delegate (HttpError error, Dictionary<string, WalletModel> response)
        {
            if (error == null)
            {
                WalletModel mod = null;
                if (response.ContainsKey(WalletName))
                {
                    mod = response[WalletName];
                    // A missing key leaves that field at its previous value, which starts at stage
                    // 1 with zero damage and zero gold.
                    if (mod.currencies.ContainsKey(damageDoneName + gameEvent.eventID))
                    {
                        this.damageDone = (int)mod.currencies[damageDoneName + gameEvent.eventID];
                    }
                    if (mod.currencies.ContainsKey(bossLevelName + gameEvent.eventID))
                    {
                        this.bossStage = (int)mod.currencies[bossLevelName + gameEvent.eventID];
                    }
                    if (mod.currencies.ContainsKey(goldSpentName + gameEvent.eventID))
                    {
                        this.goldSpent = (int)mod.currencies[goldSpentName + gameEvent.eventID];
                    }

                    UnitCode boss = DataAsset.Instance.def.GetBossCode(bossStage);
                    UnitAsset asset = DataAsset.Instance.def.GetUnit(boss);
                    int maxHP = asset.GetMaxHP(asset.minLevel);
                    int hp = asset.GetMaxHP(asset.minLevel) - damageDone;
                    // The score counts stages cleared. Stage 4 scores 3, or 4 once damage reaches
                    // the boss's maximum HP at its lowest level.
                    gameEvent.SetScore((bossStage - 1) + (hp <= 0 ? 1 : 0));
                }
            }
            // Reports success whenever the request did not error, even if the wallet was absent
            // and nothing was updated.
            callback(error == null);
        });
    }
}
