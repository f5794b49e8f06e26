// The start: plays the engine's part. It registers the scenes that the game loads by name, each with the objects
// that scene's code looks up, loads TitleScene and runs frames until Application.Quit or the frame count given.
using System;
using Renromex.Framework.Templates;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    public static int Main(string[] args)
    {
        int frames = 0;
        int at = Array.IndexOf(args, "--frames");
        if (at >= 0 && at + 1 < args.Length) frames = int.Parse(args[at + 1]);
        Start();
        EngineLoop.Run(frames);
        Application.Quit();
        Debug.Log("Host: ran " + EngineLoop.frameCount + " frames, active scene " + SceneManager.GetActiveScene().name);
        return 0;
    }

    /// <summary>Registers the scenes and loads the first one; the caller runs the frames.</summary>
    public static void Start()
    {
        AuthorPrefabs();
        SceneManager.Register("TitleScene", () =>
        {
            Placeholders.Create<InitialLoader>("InitialLoader");
            Placeholders.Create<TitleMenu>("TitleMenu");
        });
        SceneManager.Register("MenusScene", () =>
        {
            DataAsset data = Resources.Load<DataAsset>("DataAsset");
            // the tower menu's prefab is saved inactive: its unit panel, which asks Menus for the tower menu, wakes
            // when the menu first shows, once Menus holds it
            Resources.Load<TowerMenuNew>(MenuReferencesAsset.Instance.GetMenuString("TowerMenuNew")).gameObject.SetActive(false);
            Placeholders.Create<Menus>("Menus");
            Placeholders.Create<GameController>("GameController", null, controller => controller.dataAsset = data);
        });
        SceneManager.Register("NewBattle", () =>
        {
            Placeholders.Create<BGameControllerView>("BGameControllerView");
        });
        SceneManager.LoadScene("TitleScene");
    }

    /// <summary>What the scenes' and prefabs' inspectors hold beyond blanks: the lists the code indexes, one entry
    /// per slot, currency or type; and what they leave empty (nothing selected before a battle spawns its units).</summary>
    static void AuthorPrefabs()
    {
        Placeholders.Author<TopBar>(bar =>
        {
            foreach (CurrencyType currency in Enum.GetValues(typeof(CurrencyType)))
                bar.currencyPanes.Add(Child<CurrencyPane>(bar, currency.ToString()));
        });
        Placeholders.Author<PartyPanel>(panel =>
        {
            for (int i = 0; i < 4; i++) panel.partyPanesPlaceHolders.Add(Child(panel, "slot" + i));
            foreach (Formation formation in Enum.GetValues(typeof(Formation)))
                panel.formationButtons.Add(Child(panel, formation.ToString()));
        });
        Placeholders.Author<BBaseLootItem>(item =>
        {
            item.imgs = new UnityEngine.UI.Image[4]; // a skill scroll draws four layers
            for (int i = 0; i < item.imgs.Length; i++) item.imgs[i] = Child<UnityEngine.UI.Image>(item, "img" + i);
        });
        Placeholders.Author<EquippedPotionsPanel>(panel =>
        {
            for (int i = 0; i < PotionInventory.equippedSlots; i++) panel.potionSlotButtons.Add(Child<PotionButton>(panel, "slot" + i));
        });
        Placeholders.Author<BRewardItemsPanel>(panel =>
        {
            panel.itemPrefab = Resources.Load<BBaseLootItem>("Prefabs/LootItem"); // a prefab, not one of the panel's children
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
        });
        Placeholders.Author<BHitTextFloatManagerView>(hitText =>
        {
            foreach (HitTextFloatType type in Enum.GetValues(typeof(HitTextFloatType)))
                hitText.theme.Add(new BFloatingHitTextTheme { type = type, showLargeNumber = true, numberColor = Color.white, damageTypeColor = Color.white });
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
