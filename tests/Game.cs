using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's objects and the game's statics are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a new run of the program would, and plays commands on it.</summary>
static class Game
{
    public static string folder;
    static readonly FieldInfo[] scoreFields = typeof(Score).GetFields(BindingFlags.Public | BindingFlags.Static);
    static readonly object[] launchScore = scoreFields.Select(f => f.GetValue(null)).ToArray();

    public static void Start(bool keepSave = false)
    {
        for (int i = 0; i < scoreFields.Length; i++)
            scoreFields[i].SetValue(null, launchScore[i]);
        if (!keepSave)
            folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "save");
        Host.Start(folder);
    }

    public static string Run(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
            screen = Host.Run(command);
        return screen;
    }

    /// <summary>Goes from the title to the scene through the game's own buttons.</summary>
    public static string To(string scene)
    {
        string screen = Run("tap StartGame", "wait 1");
        return scene == "Upgrade" ? screen : Run("tap " + scene + "Button", "wait 1");
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static PlayerData Saved()
    {
        return DataManager.BinaryDeserialize<PlayerData>(folder + "Data");
    }
}
