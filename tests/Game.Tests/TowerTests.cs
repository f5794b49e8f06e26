using Secure;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TowerTests
{
    /// <summary>Drags a unit from the tower menu's unit list onto a defence slot of the floor shown, as the
    /// event system does with the pointer.</summary>
    static void DragIntoTower(Unit unit, int slot)
    {
        TowerMenuNew menu = Menus.Instance.towerMenu;
        UnitPane source = System.Array.Find(menu.towerUnitPanel.GetComponentsInChildren<UnitPane>(true), pane => pane.unit == unit);
        TowerDefencePane target = menu.GetComponentsInChildren<TowerDefencePane>(true)[slot];
        PointerEventData drag = new PointerEventData(EventSystem.current) { pointerDrag = source.gameObject };
        source.OnBeginDrag(drag);
        target.OnDrop(drag);
        source.OnEndDrag(drag);
    }

    [Fact]
    public void AHeroPlacedInTheTowerDefendsItsFirstFloor_AndTheNextStartLoadsIt()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        Battle.KeeperLevel(4);
        Menus.Instance.mainMenu.battleBtn.btn.onClick.Invoke();
        Menus.Instance.mainMenu.towerBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("TowerMenuNew"));
        GameStart.Run(30); // the unit list fills one pane a frame

        Hero fighter = PlayerProfile.Instance.GetHero(UnitCode.Fighter);
        DragIntoTower(fighter, 0);
        Assert.Equal(fighter, PlayerProfile.Instance.tower.GetHeroOnFloor(0));
        Menus.Instance.towerMenu.backBtn.onClick.Invoke();
        GameStart.Run(200);

        GameStart.ToMainMenu(device);
        Assert.Equal(UnitCode.Fighter, PlayerProfile.Instance.tower.GetHeroOnFloor(0).unitCode);
    }
}
