/*
 * Tracks a capped pool of boss portal attacks and refills it against the server clock. UseAttack
 * spends attacks and starts the refill timer when the pool leaves full. Update grants one attack
 * per elapsed refresh period and moves the timer on. AddAttacks clamps every gain to the
 * configured MaxAttacks. Validate must run before Update, because Update saves through the stored
 * profile.
 */
using System;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Secure;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BossPortal
{
    public ObscuredInt attacksLeft;
    public DateTime nextAttackTime = DateTime.MinValue;
    public const float refreshAttacksTime = 8f;
    public bool appliedJoinGuildRewards = true;

    /// <summary>
    /// Runtime-only back reference, set by Validate and left out of saves.
    /// </summary>
    [NonSerialized, JsonIgnore]
    private PlayerProfile profile;

    public BossPortal()
    {
    }

    public void InitDefault()
    {
        attacksLeft = (ObscuredInt)SKUSettings.Instance.bossPortalConfig.MaxAttacks;
        nextAttackTime = TimeUtils.GetNextMidnightDateTime();
    }

    public TimeSpan GetTimeUntilNextAttack()
    {
        return TimeUtils.GetTimeRemainning(nextAttackTime);
    }

    public void Validate(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public void UseAttack()
    {
        if(attacksLeft <= 0)
        {
            Debug.LogWarning("Using an attack without actually having one to use, please check your conditions.");
            return;
        }

        attacksLeft--;
        
        // attacksLeft + 1 equal to MaxAttacks means the pool was full before this spend, so the
        // timer starts only then; later spends leave a running timer alone.
        if(attacksLeft + 1 == SKUSettings.Instance.bossPortalConfig.MaxAttacks)
        {
            nextAttackTime = (TimeUtils.ServerTimeUTC + TimeSpan.FromHours((double)(float)SKUSettings.Instance.bossPortalConfig.RefreshAttacksTime));
        }
    }

    public void AddAttacks(int amount)
    {
        if (amount <= 0)
            return;

        attacksLeft += amount;

        // Caps the pool: MaxAttacks 5, attacksLeft 4 and amount 3 give 7, which is clamped to 5.
        if (attacksLeft >= SKUSettings.Instance.bossPortalConfig.MaxAttacks)
        {
            attacksLeft = SKUSettings.Instance.bossPortalConfig.MaxAttacks;
        }
    }

    public void AddMaxAttacks()
    {
        this.AddAttacks(SKUSettings.Instance.bossPortalConfig.MaxAttacks);
    }

    public bool HasMaxAttacks()
    {
        return attacksLeft >= SKUSettings.Instance.bossPortalConfig.MaxAttacks;
    }

    public void Update()
    {
        if (attacksLeft < SKUSettings.Instance.bossPortalConfig.MaxAttacks && nextAttackTime <= TimeUtils.ServerTimeUTC)
        {
            //get time spent since trigger divided by the refresh time
            //will give you a basic number of increments, round up for the extra short trip

            int increment = 1 + (int)((TimeUtils.ServerTimeUTC - nextAttackTime).TotalHours / SKUSettings.Instance.bossPortalConfig.RefreshAttacksTime);
            // With RefreshAttacksTime 8 and nextAttackTime 10 hours past, 10 / 8 truncates to 1,
            // plus 1 gives 2 attacks, and the timer moves 16 hours forward to 6 hours from now, so
            // partial progress is kept.
            this.AddAttacks(increment);
            this.nextAttackTime = this.nextAttackTime.AddHours(increment * SKUSettings.Instance.bossPortalConfig.RefreshAttacksTime);
            profile.Save();
        }
    }

    public TimeSpan GetTimeUntilAttack()
    {
        return TimeUtils.GetTimeRemainning(nextAttackTime);
    }

    public void SetNextAttackTimeVideoReduction(int value)
    {
        // Adds value minutes to the refill time; a negative value brings the refill earlier.
        nextAttackTime = nextAttackTime.AddMinutes((double)value);
    }

    public int GetRefreshAttacksCost()
    {
        // The price scales with the missing attacks: cost 10, MaxAttacks 5 and attacksLeft 2 give
        // 30.
        return (SKUSettings.Instance.bossPortalConfig.RefreshAttackCost * (SKUSettings.Instance.bossPortalConfig.MaxAttacks - attacksLeft));
    }
}
