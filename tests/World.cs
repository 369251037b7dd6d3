using System;
using System.IO;
using System.Linq;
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

    protected static T The<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    protected static Ship Ship(string name)
    {
        return GameObject.Find(name).GetComponent<Ship>();
    }

    /// <summary>The world point of tile (x, y) of a ship at (sx, -17), as a command's words.</summary>
    protected static string At(float sx, int x, int y)
    {
        return (sx + 16 * (x - 2)) + " " + (-17 + 16 * (y - 2));
    }

    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0f; !condition(); t += Host.c_frame)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame(Host.c_frame);
        }
    }

    protected static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Splash, Start, the intro held through, then the Game scene.</summary>
    protected static void ToGame()
    {
        Host.Start();
        Do("tap Start", "wait 1", "hold 0 0", "wait 1", "release", "wait 1.5");
    }

    /// <summary>The Game scene with the help closed and the enemy arrived.</summary>
    protected static ShipBattle ToBattle()
    {
        ToGame();
        Do("tap HelpClose");
        WaitFor(() => ShipBattle.Get.m_state == ShipBattle.State.Battle, 10f);
        return ShipBattle.Get;
    }
}
