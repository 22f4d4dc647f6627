using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start does: the same options, scenes and typed commands.
/// </summary>
static class Play
{
    /// <summary>Opens the start with these options, the output kept rather than printed.</summary>
    public static void Open(params string[] args)
    {
        Engine.Writer = null;
        Host.Open(args.Concat(new[] { "--seed", "7" }).ToArray());
    }

    /// <summary>Opens the game scene and waits until the fish has swum in and is ready.</summary>
    public static Gameplay Game(params string[] args)
    {
        Open(args.Concat(new[] { "--scene", "1" }).ToArray());
        Do("wait 5");
        Gameplay gameplay = Object.FindObjectOfType<Gameplay>();
        Assert.True(gameplay.ReadyToPlay);
        return gameplay;
    }

    /// <summary>A preferences file for --prefs holding these whole numbers, "key=value".</summary>
    public static string Prefs(params string[] ints)
    {
        string path = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllLines(path, ints.Select(i => "int\t" + i.Replace("=", "\t")));
        return path;
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Execute(command);
    }

    /// <summary>Brings a pickup or hazard into play at the place, as the spawner does in the fish's path.</summary>
    public static T Spawn<T>(T thing, Vector3 at) where T : Component
    {
        thing.gameObject.SetActive(true);
        thing.transform.position = at;
        thing.SendMessage("Spawn");
        return thing;
    }

    /// <summary>Taps in open water, one every 0.2 s.</summary>
    public static void Taps(int count)
    {
        for (int i = 0; i < count; i++)
            Do("tap 540 1500", "wait 0.2");
    }

    /// <summary>What the command printed.</summary>
    public static List<string> Printed(string command)
    {
        int from = Engine.Output.Count;
        Do(command);
        return Engine.Output.Skip(from).ToList();
    }

    /// <summary>The texts shown now, by object name.</summary>
    public static string Shown(string name)
    {
        string line = Printed("show").FirstOrDefault(l => l.StartsWith(name + ": "));
        return line == null ? null : line.Substring(name.Length + 2);
    }

    public static bool Logged(string text) { return Engine.Output.Any(l => l.Contains(text)); }

    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    public static PlayerFish Fish { get { return Find<Unlockables>().CurrentCharacter; } }
}
