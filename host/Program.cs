// The start: plays the engine's part. It registers the scenes that the game loads by name, each with the objects
// that scene's code looks up, points the analytics host the game posts to at the collector on this machine, loads
// TitleScene and runs frames until Application.Quit or the frame count given.
using System;
using Renromex.Chat;
using Renromex.Chat.Test;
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
        UnityEngine.Networking.UnityWebRequest.localServers["analytics.example"] = Servers.AnalyticsCollector.Receive;
        AuthorPrefabs();
        ProfileScreens.Author();
        BattleScreens.Author();
        SceneManager.Register("TitleScene", () =>
        {
            Placeholders.Create<InitialLoader>("InitialLoader");
            Placeholders.Create<TitleMenu>("TitleMenu");
        });
        SceneManager.Register("MenusScene", () =>
        {
            DataAsset data = Resources.Load<DataAsset>("DataAsset");
            Placeholders.Create<Menus>("Menus");
            Placeholders.Create<GameController>("GameController", null, controller =>
            {
                controller.dataAsset = data;
                controller.chatControllerPrefab = ChatPrefab();
            });
        });
        SceneManager.Register("NewBattle", () =>
        {
            Placeholders.Create<BGameControllerView>("BGameControllerView");
        });
        SceneManager.LoadScene("TitleScene");
    }

    /// <summary>What the scenes' and prefabs' inspectors hold beyond blanks: the lists the code indexes, one entry
    /// per slot, currency or type; the main menu's locks and the sign-in buttons; and what they leave empty (nothing
    /// selected before a battle spawns its units).</summary>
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
        Placeholders.Author<MainMenuMob>(menu =>
        {
            menu.artisansBtn.featureUnlockType = FeatureUnlockType.Crafting; // each button locked by the feature of the menu it opens
            menu.questsBtn.featureUnlockType = FeatureUnlockType.Quests;
            menu.feastHallBtn.featureUnlockType = FeatureUnlockType.FeastHall;
            menu.heroicMissionsBtn.featureUnlockType = FeatureUnlockType.HeroicMissions;
            menu.towerBtn.featureUnlockType = FeatureUnlockType.Tower;
        });
        Placeholders.Author<LoginPromptDialog>(dialog => dialog.loginBtn.gameObject.AddComponent<ManageAccountsButton>()); // the sign-in button opens the account panel
        Placeholders.Author<OptionsMenu>(menu =>
        {
            foreach (GameObject button in new[] { menu.LogIn, menu.iVePlayedBeforeButton }) // the options' sign-in buttons
            {
                button.AddComponent<UnityEngine.UI.Button>();
                button.AddComponent<ManageAccountsButton>();
            }
        });
        Placeholders.Author<BRewardItemsPanel>(panel =>
        {
            panel.itemPrefab = Resources.Load<BBaseLootItem>("Prefabs/LootItem"); // a prefab, not one of the panel's children
        });
    }

    /// <summary>A blank child of a prefab or scene object, which fills what it is asked for (the screens' authoring).</summary>
    internal static T Child<T>(Component parent, string name) where T : Component
    {
        return Placeholders.Child(parent.gameObject, name).GetComponent<T>();
    }

    internal static T[] Children<T>(Component parent, string name, int count) where T : Component
    {
        var children = new T[count];
        for (int i = 0; i < count; i++) children[i] = Child<T>(parent, name + i);
        return children;
    }

    internal static GameObject Child(Component parent, string name)
    {
        return Placeholders.Child(parent.gameObject, name);
    }

    /// <summary>The guild chat prefab: its connection names the chat stand-in, the project's mock chat server.</summary>
    static GameObject ChatPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("GuildChat");
        prefab.AddComponent<ConnectionManager>().connection = new Connection { factoryName = typeof(MockServerFactory).Name };
        return prefab;
    }
}
