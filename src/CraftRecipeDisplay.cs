/*
 * Shows a learnt recipe's gold cost, artisan requirements and component requirements, and handles
 * the craft button. ShowForRecipe stores the recipe, the profile's crafting data, the component
 * cost and the gold cost, and CraftClicked reads those stored values, so ShowForRecipe must run
 * before any click. A click checks artisan levels first, then components, then gold. Only when all
 * three checks pass does it spend the components and gold and craft the item. When components are
 * short, it subscribes to the shared confirm dialog's Yes and No events, and whichever handler
 * fires removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class CraftRecipeDisplay : MonoBehaviour
{
    // Object References
    public ArtisanReqDisplay artisanReqDisplay;
    public ComponentReqDisplay componentReqDisplay;
    public Button craftBtn;
    public TextMeshProUGUI craftCostTxt;

    private Recipe recipe;
    private Crafting crafting;
    private List<CraftingComponentInventory> recipeCraftingCost;

    private int goldCost = Int32.MaxValue;

    private void Awake()
    {
        craftBtn.onClick.AddListener(CraftClicked);
    }

    public void ShowForRecipe(Recipe recipe)
    {
        this.recipe = recipe;

        // Grab data and settings from the profile for ease of access
        crafting = Secure.PlayerProfile.Instance.crafting;
        recipeCraftingCost = recipe.GetCraftingCost();
        // The gold cost is read here and used for three things: the cost text, the gold check in
        // CraftClicked and the amount later passed to CraftRecipe.
        goldCost = recipe.GetCraftingGoldCost();

        craftCostTxt.text = goldCost.ToString();

        artisanReqDisplay.SetRecipe(recipe);
        componentReqDisplay.SetComponents(recipeCraftingCost);
    }

    // Event Listeners
    void CraftClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        // The order of checks decides the response: low artisan levels give only an OK message,
        // missing components offer a purchase, and too little gold sends the player to the gold
        // shop.
        if (!crafting.CanArtisansCraft(recipe))
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CraftDlg.HigherArtisanLevelsRequired"));
        }
        else if (!crafting.CanAfford(recipeCraftingCost))
        {
            string diagTxt = Localization.Instance.GetText("CraftDlg.NotEnoughComponentsBuy");
            Menus.Instance.confirmDialog.ShowYesNo(diagTxt, Localization.Instance.GetText("CraftDlg.BuyMoreComponetsBtn"));
            // Both handlers are added on each click that reaches this branch, and each handler
            // removes both, so no handler from this display stays on the shared dialog once the
            // player answers.
            Menus.Instance.confirmDialog.YesClickedEvent += BuyComponentsClicked;
            Menus.Instance.confirmDialog.NoClickedEvent += CancelBuyComponentsClicked;
        }
        else if (Secure.PlayerProfile.Instance.gold < goldCost)
        {
            GameController.RedirectToShop(CurrencyType.Gold);
        }
        else
        {
            // Components and gold are taken before CraftRecipe runs, and the same goldCost is also
            // passed to CraftRecipe.
            crafting.SpendComponents(recipeCraftingCost);
			Secure.PlayerProfile.Instance.SubtractGold(goldCost);
            CombineItem combineItem = crafting.CraftRecipe(recipe, recipe.baseLevel, goldCost);
            if (combineItem != null)
            {
                // On success, the recipe dialog is closed before the crafting dialog opens for the
                // new item.
                Menus.Instance.recipeDialog.Close();
                Menus.Instance.craftingDialog.ShowForItem(combineItem);
            }
            else
            {
                Debug.LogWarning("RecipePane: CraftClicked() Item creation failed, check crafting conditions.");
            }
        }
    }

    void BuyComponentsClicked()
    {
        // Both subscriptions are removed first, so a later use of the shared confirm dialog does
        // not call back into this display.
        Menus.Instance.confirmDialog.YesClickedEvent -= BuyComponentsClicked;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyComponentsClicked;

        // When exactly one component type is missing, the player is offered a direct purchase of
        // that component's shop item. Otherwise, or when no shop item matches, the special pack
        // tab of the shop opens.
        if (crafting.GetNumMissingComponents(recipeCraftingCost) == 1)
        {
            ComponentType componentType = crafting.GetMissingComponent(recipeCraftingCost);
            int shopItemID = ComponentTypeParser.ToShopItemID(componentType);
            ShopItemDef shopItem = DataAsset.Instance.def.GetShopItem(shopItemID);

            if (shopItem != null)
            {
                Menus.Instance.buyConfirmIAPDialog.ShowPurchase(shopItem, null, null, 1);
                return; // Return as no need to goto shop
            }
        }

        Menus.Instance.shopItemMenu.Open(ShopTab.SpecialPack);
    }

    void CancelBuyComponentsClicked()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= BuyComponentsClicked;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelBuyComponentsClicked;
    }
}
