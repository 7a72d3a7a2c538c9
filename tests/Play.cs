using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts clean: no objects, saved settings cleared, the game's statics as it sets them.
/// It then plays through the scenes the start builds, with the start's commands.
/// </summary>
public abstract class Play : IDisposable {
    static bool registered;
    static Dictionary<FieldInfo, object> statics;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play() {
        if (!registered) Scenes.Register();
        registered = true;
        PlayerPrefs.DeleteAll();
        Restart();
        Console.SetOut(log);
    }

    /// <summary>As a new start of the program: saved settings stay, all else starts over.</summary>
    protected static void Restart() {
        Engine.Reset();
        if (statics == null) {
            // The game's statics as its initializers set them, taken before any test plays.
            statics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameData).Assembly.GetTypes()) {
                if (t.IsGenericTypeDefinition) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
                }
            }
        }
        foreach (var s in statics) s.Key.SetValue(null, s.Value);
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
