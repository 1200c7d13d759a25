using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does (Scene.Build, then typed lines through Program.Execute), on
/// empty PlayerPrefs in a folder of its own and with the game's static fields as a new process
/// has them. Output collects every line the stand-ins report.
/// </summary>
public static class Game
{
    public static readonly List<string> Output = new List<string>();
    static Dictionary<FieldInfo, object> statics;

    /// <summary>
    /// A new start; again keeps the PlayerPrefs the one before saved, as a second start on a phone.
    /// </summary>
    public static void Start(Action before = null, bool again = false)
    {
        Host.Clear();
        if (statics == null)
        {
            Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Directory.CreateTempSubdirectory("prefs").FullName);
            Program.Prepare();
            statics = StaticFields().ToDictionary(f => f, f => Copy(f.GetValue(null)));
        }
        foreach (var pair in statics)
            pair.Key.SetValue(null, Copy(pair.Value));
        if (!again)
            PlayerPrefs.DeleteAll();
        before?.Invoke();
        Output.Clear();
        Host.Output = Output.Add;
        Scene.Build();
        Host.Run(1);
    }

    /// <summary>
    /// Types the lines into the start, one after another.
    /// </summary>
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
            Program.Execute(line);
    }

    public static bool Saw(string text)
    {
        return Output.Any(line => line.Contains(text));
    }

    public static T Find<T>(string name = null) where T : Component
    {
        return Scene.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).First(c => name == null || c.name == name);
    }

    static IEnumerable<FieldInfo> StaticFields()
    {
        return typeof(DataManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
    }

    static object Copy(object value)
    {
        if (value is Array array)
            return array.Clone();
        if (value is IList list && value.GetType().IsGenericType)
            return Activator.CreateInstance(value.GetType(), list);
        return value;
    }
}
