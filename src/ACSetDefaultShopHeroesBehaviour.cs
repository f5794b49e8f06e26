/*
 * Resets the hero shop to a fixed tutorial offer on state entry. The refresh time becomes server
 * time plus the configured refresh hours, the first two sale slots become Cleric and Pirate, and
 * the second slot's daily purchase count is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

using Secure;

    public class ACSetDefaultShopHeroesBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            //reset hero shop
            PlayerProfile.Instance.shopData.heroResetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromHours((float)SKUSettings.Instance.storeSettings.refreshHeroStoreTime);
            PlayerProfile.Instance.shopData.heroesForSale[0] = UnitCode.Cleric;
            PlayerProfile.Instance.shopData.heroesForSale[1] = UnitCode.Pirate;
            PlayerProfile.Instance.shopData.dailyHeroPurchaseCounts[1] = 0;
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }

    
    }
