// What the prefabs of the campaign map, tower and battle screens hold in their inspectors beyond blanks.
using System;
using System.Linq;
using UnityEngine;
using static Host;

public static class BattleScreens
{
    public static void Author()
    {
        Placeholders.Author<BGameControllerView>(battle => battle.state = BGameState.Startup); // the scene's setting: an online battle syncs its first turn from it
        Placeholders.Author<BTeamView>(team =>
        {
            team.selectedAllyUnit.gameObject.SetActive(false);
            team.selectedEnemyUnit.gameObject.SetActive(false);
            team.selectedAllyUnit = team.selectedEnemyUnit = null;
        });
        Placeholders.Author<BUIHUD>(hud =>
        {
            hud.speedImages.Add(Child<UnityEngine.UI.Image>(hud, "speed1"));
            hud.speedImages.Add(Child<UnityEngine.UI.Image>(hud, "speed2"));
            hud.btnPotionButtonPrefab = Resources.Load<BUISoulSkillPotionButton>("Prefabs/btnPotionButton").transform;
            for (int i = 0; i < 3; i++) // a node for each round of a best of three
            {
                hud.p1WinNodes.Add(Child<BPvPWinNodeUI>(hud, "p1Round" + i));
                hud.p2WinNodes.Add(Child<BPvPWinNodeUI>(hud, "p2Round" + i));
            }
        });
        Placeholders.Author<BHitTextFloatManagerView>(hitText =>
        {
            foreach (HitTextFloatType type in Enum.GetValues(typeof(HitTextFloatType)))
                hitText.theme.Add(new BFloatingHitTextTheme { type = type, showLargeNumber = true, numberColor = Color.white, damageTypeColor = Color.white });
        });
        Placeholders.Author<MapPanel>(panel =>
        {
            panel.mapPrefabNames.Add("EventMap"); // index 0: an event campaign's map; then one per campaign id
            for (int id = 1; id <= DataAsset.Instance.def.campaigns.Max(c => c.id); id++) panel.mapPrefabNames.Add("CampaignMap" + id);
            foreach (string name in panel.mapPrefabNames) ((GameObject)Resources.Load("MenusMobile/Maps/" + name)).GetComponent<Map>(); // each map prefab holds a Map
            panel.mapIconPrefab.GetComponent<MapIcon>(); // a stage's icon
        });
        Placeholders.Author<Map>(map =>
        {
            int positions = DataAsset.Instance.def.campaigns.Max(c => c.adventures.Count); // as many as the largest campaign has adventures
            for (int i = 0; i < positions; i++) map.advPositions.Add(Child<UnityEngine.UI.Image>(map, "adventure" + i).gameObject);
        });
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
        Placeholders.Author<HeroBattleMenu>(menu =>
        {
            menu.partyPanels = new HeroBattlePartyPanel[3]; // a party for each round of the best of three
            for (int i = 0; i < menu.partyPanels.Length; i++) menu.partyPanels[i] = Child<HeroBattlePartyPanel>(menu, "party" + (i + 1));
        });
        Placeholders.Author<HeroBattlePartyPanel>(panel =>
        {
            panel.slots = new HeroBattlePartyPane[4];
            for (int i = 0; i < panel.slots.Length; i++) panel.slots[i] = Child<HeroBattlePartyPane>(panel, "slot" + i);
            panel.formations = new GameObject[3]; // one per formation
            for (int i = 0; i < panel.formations.Length; i++) panel.formations[i] = Child(panel, ((Formation)i).ToString());
        });
    }
}
