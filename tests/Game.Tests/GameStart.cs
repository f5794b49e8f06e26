using System;
using System.IO;
using System.Reflection;
using Renromex.Framework.Utils;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the host does (TitleScene, then MenusScene) in a save folder of its own.</summary>
public static class GameStart
{
    public static string NewSaveFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A fresh start up to the main menu; saveFolder keeps what an earlier run saved.</summary>
    public static void ToMainMenu(string saveFolder = null)
    {
        EngineLoop.Reset();
        // a new start has no profile yet (a new profile takes the language of the one loaded before it)
        typeof(Secure.PlayerProfile).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // nor a session of a battle before it, nor a connection to the store
        typeof(SessionData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (FieldInfo field in typeof(Renromex.Framework.IAP.StoreController).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (!field.IsLiteral) field.SetValue(null, null);
        Application.persistentDataPath = saveFolder ?? NewSaveFolder();
        Host.Start();
        Assert.True(EngineLoop.RunUntil(() => GameController.Instance != null && GameController.Instance.startProcessed, 3000), "the main menu did not open");
    }

    /// <summary>Runs frames until the condition holds (or fails the test).</summary>
    public static void RunUntil(Func<bool> condition, int maxFrames = 3000, string what = "condition")
    {
        Assert.True(EngineLoop.RunUntil(condition, maxFrames), what + " not reached in " + maxFrames + " frames");
    }

    /// <summary>Runs the given number of frames.</summary>
    public static void Run(int frames) { EngineLoop.Run(frames); }

    /// <summary>Plays the tutorial through, as the debug panel's button does, so the screens answer a player past it.</summary>
    public static void PastTutorial()
    {
        BNewTutorialManager.Instance.CompleteAllTutorialStates();
    }
}
