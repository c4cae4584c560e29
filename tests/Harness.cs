// Starts the game as the host does, in a fresh data folder, and plays host commands, keeping
// what the game printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    static Dictionary<FieldInfo, object> statics;

    /// <summary>The game's static fields as a new app has them: taken once, put back before each start.</summary>
    static void ResetStatics()
    {
        var fields = typeof(GameStatic).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (statics == null) { statics = fields.ToDictionary(f => f, f => Copy(f.GetValue(null))); return; }
        foreach (var pair in statics) pair.Key.SetValue(null, Copy(pair.Value));
    }

    static object Copy(object v)
    {
        if (v is IList list && !(v is Array)) { var c = (IList)Activator.CreateInstance(v.GetType()); foreach (var x in list) c.Add(x); return c; }
        return v;
    }

    public Harness(string prefs = null, string backend = null)
    {
        ResetStatics();
        Directory.CreateDirectory(Data);
        if (prefs != null) File.WriteAllText(Path.Combine(Data, "playerprefs.json"), prefs);
        string seed = null;
        if (backend != null) File.WriteAllText(seed = Path.Combine(Data, "backend.json"), backend);
        Environment.SetEnvironmentVariable("BACKEND_DATA", seed);
        GameSparks.Platforms.Backend.Reset();

        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        Environment.SetEnvironmentVariable("DEVICE_ID", "1234");
        UnityEngine.Random.InitState(7);
        Engine.Reset();
        Console.SetOut(output);
        HostProgram.Start();
        Started = Run();
    }

    /// <summary>What the game printed while it started.</summary>
    public readonly string Started;

    /// <summary>Plays the commands and returns what was printed since the last call.</summary>
    public string Run(params string[] commands)
    {
        foreach (var c in commands) HostProgram.Run(c);
        string said = output.ToString();
        output.GetStringBuilder().Clear();
        return said;
    }

    public string Screen() { return Run("screen"); }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(Data, true);
    }
}
