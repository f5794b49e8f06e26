// What the prefabs of the hero, crafting, shop, quest and event screens hold in their inspectors beyond blanks.
using UnityEngine;
using static Host;

public static class ProfileScreens
{
    public static void Author()
    {
        Placeholders.SavedInactive<Menu>(); // Menus shows a screen once it is set up
        Placeholders.Author<CharacterMenuMob>(menu => menu.weaponSlot.showWeapons = true); // the other slot shows armour
        Placeholders.Author<CraftListMenuNew>(menu =>
        {
            for (int i = 0; i < menu.numberOfCategoriesPerPage; i++)
            {
                menu.categoryBanners.Add(Child<CategoryBanner>(menu, "banner" + i));
                menu.categoryContentPlacing.Add(Child(menu, "placing" + i));
            }
        });
        Placeholders.Author<CraftingMenu>(menu =>
        {
            foreach (ArtisanType type in new[] { ArtisanType.blacksmith, ArtisanType.alchemist, ArtisanType.engineer })
                Child<ArtisanPanelNew>(menu, type.ToString()).artisanType = type;
        });
        Placeholders.Author<CombineMenu>(menu =>
        {
            for (int i = 0; i < 6; i++) menu.combinerPanes.Add(Child<CombinerPane>(menu, "combiner" + i)); // six slots
        });
        Placeholders.Author<QuestsListDialog>(dialog =>
        {
            foreach (QuestMenuTab tab in new[] { QuestMenuTab.Daily, QuestMenuTab.Standard, QuestMenuTab.Mail })
                dialog.recordContent.Add(Child(dialog, tab.ToString()).transform);
            dialog.questScrollerPanel.recordPanelPrefab = dialog.questRecordPanelPrefab;
            dialog.questScrollerPanel.poolSize = 8;
            dialog.mailScrollerPanel.recordPanelPrefab = dialog.mailPanePrefab;
            dialog.mailScrollerPanel.poolSize = 8;
        });
        Placeholders.Author<MailDialog>(dialog => dialog.mainPanelVertSizes = new[] { 600, 400 }); // with rewards, without
        Placeholders.Author<BChestOpen>(chest =>
        {
            foreach (TreasureChestType type in System.Enum.GetValues(typeof(TreasureChestType)))
                chest.chestSprites.Add(new TreasureChestTypeSpirtes { chestName = type.ToString(), chestType = type, closed = new Sprite(), open = new Sprite() });
        });
        Placeholders.Author<ChestOpenDialog>(dialog =>
        {
            for (int i = 0; i < 3; i++) dialog.battleChestsOpen.Add(Child<BChestOpen>(dialog, "battleChest" + i)); // common, rare, epic
        });
        Placeholders.Author<EventPanelNew>(panel =>
        {
            Child<NewsEventPane>(panel.content, "news"); // the panel's first pane
            Child<DailyRewardsEventPane>(panel.content, "dailyRewards");
            Child<DailyQuestEventPane>(panel.content, "dailyQuests");
        });
        Placeholders.Author<ArtisanReqDisplay>(display =>
        {
            display.artisanImages = Children<UnityEngine.UI.Image>(display, "artisan", 3); // blacksmith, alchemist, engineer
            display.artisanBGImages = Children<UnityEngine.UI.Image>(display, "artisanBG", 3);
            display.artisanLevelTxts = Children<TMPro.TextMeshProUGUI>(display, "artisanLevel", 3);
        });
        Placeholders.Author<GuildShopRewardsPane>(pane =>
        {
            for (int i = 0; i < 4; i++) pane.rewardItemsPanels.Add(Child<BRewardItemsPanel>(pane, "rewards" + (i + 1))); // one for each number of rewards in a pack
        });
        Placeholders.Author<RecipeDialog>(dialog => Placeholders.Child(dialog.usedByPrefab, "Image")); // the hero's icon
    }
}
