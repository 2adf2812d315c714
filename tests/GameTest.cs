// The tests' start: each test runs the game as the example player does, from a clean engine, clean
// static state and a fresh persistent data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: starts the game at the Menu and drives it through the example player.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly List<(FieldInfo field, object value)> initialStatics = Snapshot();

    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "dressup-test-" + Guid.NewGuid().ToString("N"));
    protected readonly string webFolder;

    protected GameTest()
    {
        EngineHost.Reset();
        foreach (var (field, value) in initialStatics)
        {
            if (field.IsInitOnly)
            {
                field.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(field.GetValue(null), null);
            }
            else
            {
                field.SetValue(null, value);
            }
        }
        webFolder = Path.Combine(dataFolder, "web");
        EngineHost.Quiet = true;
        EngineHost.PersistentDataPath = dataFolder;
        EngineHost.WebFolder = webFolder;
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// The static fields of the game, the stand-ins and the example player as they were before any run.
    /// </summary>
    static List<(FieldInfo, object)> Snapshot()
    {
        return new[] { typeof(Game).Assembly, typeof(EngineHost).Assembly, typeof(Player).Assembly }
            .SelectMany(a => a.GetTypes())
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.Name.Contains("<>") && f.DeclaringType.Name != nameof(EngineHost))
            .Select(f => (f, f.GetValue(null))).ToList();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
    }

    /// <summary>Starts the game (the Menu scene) as the example player does.</summary>
    protected void Start() { Player.Start(); }

    /// <summary>Runs the player's commands, one a line.</summary>
    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Run(command);
        }
    }

    protected static GameObject Find(string path) { return Player.Find(path); }

    protected static string TextAt(string path) { return Find(path).GetComponent<Text>().text; }

    protected static bool Printed(string line) { return EngineHost.Output.Any(o => o.Contains(line)); }

    protected static int CountPrinted(string line) { return EngineHost.Output.Count(o => o.Contains(line)); }

    /// <summary>Writes a file of the folder that stands in for the web, at the URL's host/path.</summary>
    protected void Web(string url, string content)
    {
        string path = Path.Combine(webFolder, url.Substring(url.IndexOf("//") + 2));
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
    }

    protected static void NoExceptions()
    {
        Assert.DoesNotContain(EngineHost.Output, o => o.StartsWith("[exception]"));
    }
}
