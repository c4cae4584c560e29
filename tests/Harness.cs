// Starts the game as the host does, in a fresh data folder, and plays host commands, keeping
// what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Harness(string prefs = null)
    {
        Directory.CreateDirectory(Data);
        if (prefs != null) File.WriteAllText(Path.Combine(Data, "playerprefs.json"), prefs);
        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        Environment.SetEnvironmentVariable("DEVICE_ID", "1234");
        UnityEngine.Random.InitState(7);
        Engine.Reset();
        GSM.instance = null;
        GSM.CONFIG = null;
        Console.SetOut(output);
        HostProgram.Start();
    }

    /// <summary>Plays the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var c in commands) HostProgram.Run(c);
        return output.ToString();
    }

    public string Screen() { return Run("screen"); }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(Data, true);
    }
}
