using System.Linq;
using Secure;
using UnityEngine;
using Xunit;

public class PotionTests
{
    [Fact]
    public void APotionEquippedInThePartyMenuIsDrunkInTheFight_AndLeavesTheInventory_AHealRestoresItsShareOfMaxHP()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(5);
        PotionInventory potions = PlayerProfile.Instance.potionInventory;
        potions.IncreasePotionQty(PotionType.Heal, Rarity.Common, 1);

        PartyMenu party = Menus.Instance.partyMenu;
        party.Open(GameMode.Adventure, 1, Difficulty.Normal);
        party.equippedPotionsPanel.potionSlotButtons[0].btn.onClick.Invoke();
        PotionRowPanel heal = Menus.Instance.selectPotionMenu.potionRowPanels.Find(row => row.potionType == PotionType.Heal);
        PotionButton common = System.Array.Find(heal.potionButtonContainer.GetComponentsInChildren<PotionButton>(true), b => b.rarity == Rarity.Common);
        common.btn.onClick.Invoke();
        Menus.Instance.potionOptionsDialog.equipBtn.onClick.Invoke();
        Menus.Instance.selectPotionMenu.backBtn.onClick.Invoke();
        Assert.Equal(PotionType.Heal, potions.GetEquippedPotion(0).potionType);

        party.playBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        GameStart.RunUntil(() => Object.FindObjectOfType<BGameControllerView>() != null, 600, "the battle scene");
        BGameControllerView battle = Object.FindObjectOfType<BGameControllerView>();
        GameStart.RunUntil(() => battle.state == BGameState.Playing && battle.uiController.hud.btnSoulSkills.Count > 0, 600, "the battle");
        BUISoulSkillButton potion = battle.uiController.hud.btnSoulSkills.Find(b => b.skill.owner.unitCode == UnitCode.PotionUser);
        Assert.Equal(1, potions.GetPotionQty(PotionType.Heal, Rarity.Common));
        BUnitModel hero = battle.playerTeam.units.First(unit => !unit.unitModel.hiddenUnit).unitModel;
        hero.hp = 1; // wounded

        potion.btn.onClick.Invoke();
        GameStart.RunUntil(() => potion.skill.owner.usedSoulSkillCount > 0, 300, "the potion drunk");
        Assert.Equal(0, potions.GetPotionQty(PotionType.Heal, Rarity.Common));
        Assert.Equal(1 + Mathf.CeilToInt(hero.maxHP * 0.2f), hero.hp); // the common heal: a fifth of max HP
        Battle.Fight();
        Assert.Equal(0, potions.GetPotionQty(PotionType.Heal, Rarity.Common));
    }
}
