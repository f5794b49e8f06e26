/*
 * Makes sure the player holds enough crafting components to craft one weapon recipe, then
 * advances. It walks the recipe's cost list and raises each component's inventory entry to at
 * least the required quantity.
 */
using UnityEngine;
using System.Collections.Generic;
using Secure;

public class ACMinComponentsBehaviour : StateMachineBehaviour
{
    public WeaponCode recipeCode;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        WeaponRecipe recipe = PlayerProfile.Instance.crafting.GetRecipe(CraftingType.Weapon, (int)recipeCode) as WeaponRecipe;
        List<CraftingComponentInventory> cost = recipe.GetCraftingCost();
        foreach(CraftingComponentInventory comp in cost) {
            int currentComps = PlayerProfile.Instance.crafting.GetCraftingComponent(comp.componentType).qty;
            int requiredComps = comp.qty;

            if (currentComps < requiredComps) {
                CraftingComponentInventory invComp = PlayerProfile.Instance.crafting.GetCraftingComponent(comp.componentType);
                // Adds only the shortfall: a cost of 5 with 2 held adds 3. Components already at
                // or above cost are left alone.
                invComp.qty += (requiredComps - currentComps); 
            }
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
