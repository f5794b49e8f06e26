/*
 * Holds the player's standing in one scored event: the local score, the rank and total fetched
 * from the LiNK scoreboard service, and reward flags. AddScore raises the score, posts it to the
 * board for the event type and saves the profile. RefreshRank reads rank and total back from the
 * same board, and GetCompletedRewardIndex turns them into a reward bracket. skuEvent is not saved
 * and must be assigned after loading, since most methods read it without a null check.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Secure;
using Newtonsoft.Json;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class GameEvent
{
    public string eventID;
    public ObscuredInt score;
    public bool eventCompleteProcessed = false;
    public ObscuredInt totalUsers;

    /// <summary>
    /// HasMilestonesReward and HasCompletedReward treat a null link as no rewards.
    /// </summary>
    [NonSerialized, XmlIgnore, JsonIgnore]
    public SKURewardEvent skuEvent;

    public ObscuredInt claimedMilestoneCount = 0;
    /// <summary>
    /// Zero-based place on the board, or -1 when unknown or unranked.
    /// </summary>
    public ObscuredInt rank = -1;

    /// <summary>
    /// Seven days in milliseconds (604,800,000), sent as the expiry with every score post.
    /// </summary>
    private const long scoreExpiryTime = 7 * 24 * 60 * 60 * 1000;

    public List<SKUEventRewardBracket> GetMilestonesRewardBrackets()
    {
        List<SKUEventRewardBracket> milestones = skuEvent.milestoneRewards;
        return milestones;
    }

    public List<SKUEventRewardBracket> GetCompletedRewardBrackets()
    {
        List<SKUEventRewardBracket> rewards = skuEvent.completeRewards;
        return rewards;
    }

    public TimeSpan GetTimeRemainning()
    {
        return TimeUtils.GetTimeRemainning(skuEvent.endDate);
    }

    public bool HasMilestonesReward()
    {
        if (skuEvent == null)
        {
            return false;
        }

        return skuEvent.HasMilestonesReward();
    }

    public bool HasCompletedReward()
    {
        if (skuEvent == null)
        {
            return false;
        }

        return skuEvent.HasCompletedReward();
    }

    public void SetScore(int score)
    {
        // Resets to zero and then adds, so a non-positive score leaves it at zero with nothing
        // posted or saved.
        this.score = 0;
        AddScore(score);
    }

    public void AddScore(int incScore)
    {
        if(incScore <= 0 )
        {
            return;
        }

        score += incScore;

        LiNKAccount linkAccount = NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount;
        // Scores are posted only for events with completion rewards and a signed-in account, but
        // the local score and the save happen either way.
        if (HasCompletedReward() && linkAccount != null)
        {
            string meta;
            switch(skuEvent.type)
            {
                case SKUEventType.BossPortalPlayers:
                    if (PlayerProfile.Instance.guildData.IsInGuild() == true)
                    {
                        meta = CreateMeta((int)PlayerProfile.Instance.lordLevel, linkAccount.DisplayName);
                        // Posts the player's full total under event id plus guild id, so members
                        // are ranked only within their guild; mode "NONE" sends the total as it
                        // is.
                        linkAccount.Scores_Set_Anon.Call(eventID + "_" + PlayerProfile.Instance.guildData.guildID, linkAccount.ID, (int)score, meta, "NONE", scoreExpiryTime, delegate (HttpError error, ScoreModel response)
                        {
                            if(error != null)
                            {
                                Debug.LogError("GuildScoreBoard Post Error: " + error);
                            }
                        });
                    }
                    break;
                case SKUEventType.BossPortalGuilds:
                case SKUEventType.Prestige:
                    if (PlayerProfile.Instance.guildData.IsInGuild() == true)
                    {
                        Guild guild = GuildController.guildSystem.GetGuildForID(PlayerProfile.Instance.guildData.guildID);
                        meta = CreateMeta(-1, "NotUsed");
                        // Guild boards are keyed by guild id and receive only incScore with mode
                        // "INCREMENT", so every member's gain adds to one guild total.
                        linkAccount.Scores_Set_Anon.Call(eventID, PlayerProfile.Instance.guildData.guildID, incScore, meta, "INCREMENT", scoreExpiryTime, delegate (HttpError error, ScoreModel response)
                        {
                            if (error != null)
                            {
                                Debug.LogError("GuildScoreBoard Post Error: " + error);
                            }
                        });
                    }
                    break;
                default:
                    meta = CreateMeta((int)PlayerProfile.Instance.lordLevel, linkAccount.DisplayName);
                    // Other events post the player's total to the event-wide board under the
                    // signed-in player.
                    linkAccount.Scores_Set.Call(eventID, (int)score, meta, "NONE", scoreExpiryTime, delegate (HttpError error, ScoreModel response)
                    {
                        if (error != null)
                        {
                            Debug.LogError("ScoreBoard Post Error: " + error);
                        }
                    });
                    break;
            }
        }

        PlayerProfile.Instance.Save();
    }

    public static string CreateMeta(int keeperLevel, string username)
    {
        // Level 12 and name "Ann" give "12#Ann".
        return keeperLevel + "#" + username;
    }

    public static void ExtractMeta(string meta, out int keeperLevel, out string username)
    {
        // Splits at the first '#', so a name containing '#' survives; with no '#' the whole string
        // is the name and the level is -1, and a non-numeric prefix makes int.Parse throw.
        int idx = meta.IndexOf("#");
        if (idx < 0)
        {
            username = meta;
            keeperLevel = -1;

            return;
        }

        string keeperLevelStr = meta.Substring(0, idx);
        keeperLevel = int.Parse(keeperLevelStr);
        username = meta.Substring(idx+1);
    }

    public int GetMilestoneRewardIndex()
    {
        List<SKUEventRewardBracket> milestones = this.GetMilestonesRewardBrackets();
        // Scans from the top bracket down and returns the highest one reached: thresholds 100, 500
        // and 1000 with a score of 600 give 1, and a score below all of them gives -1.
        for (int i = milestones.Count - 1; i >= 0; --i)
        {
            SKUEventRewardBracket milestone = milestones[i];
            if (score >= milestone.threshold)
            {
                return i;
            }
        }
        return -1;
    }

    public bool NeedsMailSent()
    {
        if (HasCompletedReward() == false)
        {
            return false;
        }

        // True once the event has ended and its completion reward has not been sent;
        // SentMailForItem clears this so the mail goes out once.
        if (eventCompleteProcessed == false && TimeUtils.ServerTimeUTC > skuEvent.endDate)
        {
            return true;
        }

        return false;
    }

    public void SentMailForItem()
    {
        eventCompleteProcessed = true;
    }

    public float GetPlacingPercent()
    {
        // An unknown rank or an empty board counts as last place, 1.0.
        if(rank < 0 || totalUsers == 0)
        {
            return 1f;
        }

        return ((float)rank / (float)totalUsers);
    }

    public string GetPlacingPercentStr()
    {
        float percent = GetPlacingPercent();
        // A first-place rank of 0 shows as 1% instead of 0%; other values round up, so rank 3 of
        // 200 is 0.015 and shows as "2%".
        if(percent == 0f)
        {
            percent = 0.01f;
        }
        return (int)Mathf.Ceil(percent * 100f) + "%";
    }

    public int GetCompletedRewardIndex()
    {
        // Rank-displayed events treat thresholds as place cutoffs: with thresholds 1, 3 and 10,
        // rank 2 is place 3, which first fits bracket 1.
        if (DisplayRank() == true)
        {
            if (rank < 0)
            {
                return -1;
            }

            for (int i = 0; i < skuEvent.completeRewards.Count; ++i)
            {
                SKUEventRewardBracket bracket = skuEvent.completeRewards[i];
                if (rank + 1 <= bracket.threshold)
                {
                    return i;
                }
            }
        }
        else
        {
            // Other events treat thresholds as fractions of the board: a placing of 0.15 with
            // thresholds 0.01, 0.1 and 0.25 gives index 2, and a placing beyond all brackets gives
            // -1.
            float percent = GetPlacingPercent();
            for (int i = 0; i < skuEvent.completeRewards.Count; ++i)
            {
                SKUEventRewardBracket bracket = skuEvent.completeRewards[i];
                if (percent <= bracket.threshold)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public void RefreshRank(RefreshRankCompleteHandler callback)
    {
        // Without a signed-in account the callback reports failure and no request is sent.
        LiNKAccount linkAccount = NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount;
        if (linkAccount == null)
        {
            callback(false, this);
            return;
        }

        switch (skuEvent.type)
        {
            case SKUEventType.BossPortalPlayers:
                if (PlayerProfile.Instance.guildData.IsInGuild() == false)
                {
                    callback(false, this);
                    break;
                }

                // Reads the same per-guild player board that AddScore posts to; an empty response
                // counts as success with rank -1, meaning not ranked.
                linkAccount.Scores_GetRanks.Call(this.eventID + "_" + PlayerProfile.Instance.guildData.guildID, new string[] { linkAccount.ID }, delegate (HttpError error, RankModel[] response)
                {
                    if (error != null)
                    {
                        callback(false, this);
                    }
                    else if (response.Length == 0)
                    {
                        totalUsers = 0;
                        rank = -1;
                        callback(true, this);
                    }
                    else
                    {
                        rank = response[0].rank;
                        totalUsers = response[0].total;
                        callback(true, this);
                    }
                });
                break;
            case SKUEventType.BossPortalGuilds:
            case SKUEventType.Prestige:
                if (PlayerProfile.Instance.guildData.IsInGuild() == false)
                {
                    callback(false, this);
                    break;
                }

                // Asks for the guild's own rank on the guild-keyed board.
                linkAccount.Scores_GetRanks.Call(this.eventID, new string[] {PlayerProfile.Instance.guildData.guildID}, delegate (HttpError error, RankModel[] response)
                {
                    if (error != null)
                    {
                        callback(false, this);
                    }
                    else if (response.Length == 0)
                    {
                        totalUsers = 0;
                        rank = -1;
                        callback(true, this);
                    }
                    else
                    {
                        rank = response[0].rank;
                        totalUsers = response[0].total;
                        callback(true, this);
                    }
                });
                break;
            default:
                // Reads the signed-in player's rank on the event-wide board.
                linkAccount.Scores_GetRank.Call(this.eventID, delegate (HttpError error, RankModel response)
                {
                    if (error != null)
                    {
                        callback(false, this);
                    }
                    else
                    {
                        rank = response.rank;
                        totalUsers = response.total;
                        callback(true, this);
                    }
                });
                break;
        }
    }

    public delegate void RefreshRankCompleteHandler(bool success, GameEvent me);

    public bool DisplayRank()
    {
        return (skuEvent.type == SKUEventType.BossPortalGuilds || skuEvent.type == SKUEventType.BossPortalPlayers);
    }

    public bool ForGuilds()
    {
        // These two event types are the ones whose boards rank guilds instead of players, matching
        // the guild-keyed posts in AddScore.
        return (skuEvent.type == SKUEventType.Prestige || skuEvent.type == SKUEventType.BossPortalGuilds);
    }
}
