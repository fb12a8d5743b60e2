using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's one world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, with what the game prints captured.
/// </summary>
public abstract class World : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();

    protected World()
    {
        Console.SetOut(printed);
        Engine.Reset();
        Scenes.RegisterPrefabs();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    protected string Take()
    {
        string text = printed.ToString();
        printed.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// A new world, run at timeScale through the loader with the bundled config to scene 1; returns its AdController once its first ads are loaded.
    /// </summary>
    protected AdController Load(float timeScale = 10)
    {
        Engine.Reset();
        Time.timeScale = timeScale;
        Scenes.Load(null);
        // The listeners' first requests load on the frame after their Start.
        Engine.Step();
        Engine.Step();
        return GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>();
    }

    /// <summary>
    /// Runs the engine for seconds of game time.
    /// </summary>
    protected static void Run(float seconds)
    {
        Engine.RunFor(seconds / Time.timeScale);
    }

    protected static void RunUntil(Func<bool> condition)
    {
        for (int i = 0; i < 3000 && !condition(); i++)
        {
            Engine.RunFor(0.005f);
        }
    }
}
