using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, loads the start screen and runs
/// frames at a fixed step while it reads commands from standard input, until quit, the end of the
/// input or Application.Quit.
/// </summary>
public static class Program {
    public static void Main() {
        Scenes.Register();
        Application.LoadLevel("StartSurface");
        Engine.Frame();
        Engine.Frame();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
            if (!Commands.Run(line)) break;
        }
    }
}
