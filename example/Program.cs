// Starts the game as a player does: scene 0, then typed commands from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-prefs.json"));
        Scenes.Register();
        Engine.LoadScene(Scenes.Preloader);
        Host.Run(Console.In, Console.Out);
    }
}
