// Test helpers: each test starts a fresh player with its own prefs file behind the setup check
// (scene 1 loaded directly), then acts through the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
    protected readonly StringWriter screen = new StringWriter();

    protected GameTest()
    {
        Start();
    }

    /// <summary>(Re)starts the player on the same prefs file at the root scene and lets it reach the menu,
    /// with the same random draws on every run.</summary>
    protected void Start()
    {
        Engine.Reset(prefs);
        UnityEngine.Random.InitState(0);
        Scenes.Register();
        Engine.LoadScene(Scenes.Root);
        Engine.Run(1f);
    }

    /// <summary>Runs host commands, one a line.</summary>
    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Command(command, screen);
    }

    /// <summary>What the text screen shows now.</summary>
    protected string Screen()
    {
        StringWriter output = new StringWriter();
        Host.Print(output);
        return output.ToString();
    }

    /// <summary>Goes from the menu into level 1's race and waits for the countdown to end.</summary>
    protected void StartRace(string level = "1")
    {
        Do("click PlayButton", "click Level" + level, "wait 6");
    }

    /// <summary>The first live object of that name, active or not.</summary>
    protected static GameObject Named(string name)
    {
        return Engine.Objects().First(go => go.name == name);
    }

    protected static RaceyTrackExtension Gameplay { get { return GameRoot.Game.Gameplay; } }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        File.Delete(prefs);
    }
}
