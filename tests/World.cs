using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a clean world with empty PlayerPrefs, and fails if a script threw.
/// </summary>
public abstract class World : IDisposable
{
    protected World()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "shipbattle-tests");
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    public virtual void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
    }

    /// <summary>An object whose components wake when it is activated, as a saved scene's do.</summary>
    protected static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    /// <summary>Splash, Start, the intro held through, then the Game scene.</summary>
    protected static void ToGame()
    {
        Host.Start();
        Do("tap Start", "wait 1", "hold 0 0", "wait 1", "release", "wait 1.5");
    }
}
