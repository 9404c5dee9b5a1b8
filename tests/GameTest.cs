using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Analytics;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh process state: the scripts' and stand-ins' static fields back to
/// their initial values, saves in a new temporary folder, the console captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    static readonly Dictionary<FieldInfo, object> initial = new[] { typeof(Globals), typeof(AnalyticsHelper), typeof(FlappyGenerate),
            typeof(Flurry), typeof(NPBinding), typeof(Billing), typeof(Engine), typeof(Input), typeof(Application), typeof(GUI), typeof(UICamera) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

    protected GameTest()
    {
        // Values are restored; lists, services and other objects are made anew.
        foreach (var (field, value) in initial)
            field.SetValue(null, value == null || value is string || value.GetType().IsValueType ? value
                : value is Array array ? Array.CreateInstance(array.GetType().GetElementType(), 0)
                : Activator.CreateInstance(value.GetType(), true));
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Program.Register();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected string Log => output.ToString();

    protected static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);

    protected static T Find<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);

    /// <summary>Loads a scene of the start and runs its first frames.</summary>
    protected static void Load(string level, float seconds = 0.1f)
    {
        Application.LoadLevel(level);
        Engine.Run(seconds);
    }

    /// <summary>Sends a tap's message to the scene's active objects, as the start does.</summary>
    protected static void Tap(string message, float seconds = 0.1f)
    {
        Program.Tap(message);
        Engine.Run(seconds);
    }
}
