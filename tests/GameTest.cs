/*
 * Gives every game test one starting world and helpers: the constructor resets the stubs' shared
 * statics, registers the scene and loads scene 0, and the helpers find objects by name, click
 * buttons, place prefabs on Bit and capture console output. Because those statics are shared,
 * parallel runs are switched off for the assembly; xunit builds a new instance per test, so the
 * reset runs before each one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from empty in-memory prefs, an unpaid store and a freshly loaded
/// scene 0, as the start builds it.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.UseFile(null);
        UnityPurchasing.storePays = false;
        // A fixed seed makes spawn positions and other random picks repeat from run to run.
        UnityEngine.Random.InitState(7);
        Application.quitting = false;
        Input.held.Clear();
        Input.touches = new Touch[0];
        GameScene.Register();
        Reload();
    }

    protected static void Reload()
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    protected static Manager Manager => UnityEngine.Object.FindObjectOfType<Manager>();
    protected static BitController Bit => UnityEngine.Object.FindObjectOfType<BitController>();
    protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static float Alpha(string name) => Find(name).GetComponent<Graphic>().color.a;
    protected static Camera Camera => Camera.main;

    protected static void Click(string name)
    {
        // The bool Click returns is dropped, so clicking a disabled, non-interactable or hidden
        // button does nothing and only the following frame runs.
        Find(name).GetComponent<Button>().Click();
        Engine.Frame();
    }

    protected static void StartGame()
    {
        Click("Start");
        // 1.05 s passes the game's one-second start delay with a small margin.
        Engine.Run(1.05f);
    }

    /// <summary>Puts a copy of a prefab where the engine would find it touching Bit.</summary>
    protected static GameObject PlaceOnBit(GameObject prefab, float dx = 0) =>
        UnityEngine.Object.Instantiate(prefab, Bit.transform.position + new Vector3(dx, 0, 0), Quaternion.identity);

    protected static GameObject EnemyPrefab => UnityEngine.Object.FindObjectOfType<EnemiesSpawner>().enemy;

    protected static string Logged(Action act)
    {
        var before = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally restores the console even when the action throws, so one failing test cannot
        // leave later output captured.
        try { act(); } finally { Console.SetOut(before); }
        return log.ToString();
    }
}
