using System;
using System.IO;
using System.Linq;
using EduUtils.Interface;
using UnityEngine;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Captures what the game prints and starts each test with an empty world, unpaid.</summary>
public abstract class World : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected World()
    {
        Console.SetOut(output);
        MainInterface.ownsGame = false;
        Engine.Reset();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        MainInterface.ownsGame = false;
    }

    protected string Output => output.ToString();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static GameObject Named(string name) => GameObject.Find(name);

    protected static int Lives(Component hud) => hud.transform.Cast<Transform>().Count(life => life.gameObject.activeSelf);

    /// <summary>Lets the movie that die() chose play and checks which it was and that Interface follows.</summary>
    protected void AssertMovieThenMenu(string movie)
    {
        Host.Wait(2);
        Assert.Contains("movie " + movie, Output);
        Assert.EndsWith("scene Interface", Output.TrimEnd());
    }
}
