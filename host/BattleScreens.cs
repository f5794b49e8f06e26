// What the prefabs of the tower and battle screens hold in their inspectors beyond blanks.
using UnityEngine;

public static class BattleScreens
{
    public static void Author()
    {
        Placeholders.Author<TowerMenuNew>(menu =>
        {
            for (int i = 0; i < 6; i++) menu.defencePanesPositions.Add(Child(menu, "defence" + i)); // a floor's two columns of three
        });
        Placeholders.Author<TowerUnitPanel2>(panel =>
        {
            panel.tabToggles = new UnityEngine.UI.Toggle[3]; // heroes, monsters, defences: one per unit type
            for (int i = 0; i < panel.tabToggles.Length; i++)
            {
                panel.tabToggles[i] = Child<UnityEngine.UI.Toggle>(panel, "tab" + (UnitType)i);
                panel.contents.Add(Child(panel, "content" + (UnitType)i));
            }
        });
        Placeholders.Author<FloorNavPanel>(panel =>
        {
            panel.floorBtns = new TowerNavButton[DataAsset.Instance.def.formulas.gameConstants.maxTowerFloors];
            for (int i = 0; i < panel.floorBtns.Length; i++) panel.floorBtns[i] = Child<TowerNavButton>(panel, "floor" + i);
        });
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        return Placeholders.Create<T>(name, parent.transform);
    }

    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
