using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts clean: no objects, saved settings cleared, the game's statics as it sets them.
/// It then plays through the scenes the start builds, with the start's commands.
/// </summary>
public abstract class Play : IDisposable {
    static bool registered;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play() {
        if (!registered) Scenes.Register();
        registered = true;
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        foreach (Type t in typeof(GameData).Assembly.GetTypes()) {
            if (!t.IsGenericTypeDefinition) t.TypeInitializer?.Invoke(null, null);
        }
        Console.SetOut(log);
    }

    public void Dispose() { Console.SetOut(console); }

    protected static void Load(string scene) {
        Application.LoadLevel(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static void Do(params string[] commands) {
        foreach (string c in commands) Commands.Run(c);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
}
