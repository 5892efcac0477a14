using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AI.Scripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game as the example joins it, in a world and a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Host.Reset();
        Host.Out = TextWriter.Null;
        Host.Scenes.Clear();
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception"));
        Host.Reset();
    }

    /// <summary>Loads a floor of the house and runs its first frame, as a new run of the game would reach it.</summary>
    protected static void StartHouse(int floor = 1)
    {
        Host.Reset();
        Host.LoadScene(floor);
        Host.Step();
    }

    protected static T Find<T>(string name = null) where T : UnityEngine.Object =>
        UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault(o => name == null || o.name == name);

    protected static Cultist Cultist(string name = "Cultist") => Find<Cultist>(name);
    protected static Transform Player => Find<PlayerMover>().transform;
    protected static PlayerInventory Inventory => Find<PlayerInventory>();
    protected static GameSaveData Data => GameSaveManager.Instance.Data;

    protected static void Place(Vector3 position, float yaw = 0f)
    {
        Player.position = position;
        Player.rotation = Quaternion.Euler(0, yaw, 0);
    }

    protected static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    protected static string State(Cultist cultist) =>
        Get<CultistState>(cultist.States, "_currentState")?.GetType().Name.Replace("CultistState", "");

    protected static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.2f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");
}
