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

    /// <summary>The guild chat prefab: its connection names the chat stand-in, the project's mock chat server.</summary>
    static GameObject ChatPrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("GuildChat");
        prefab.AddComponent<ConnectionManager>().connection = new Connection { factoryName = typeof(MockServerFactory).Name };
        return prefab;
    }
}
