using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and empty PlayerPrefs, with the game's two scenes
/// registered as the example registers them.
/// </summary>
public abstract class GameTest
{
    static GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "heli-tests-" + Guid.NewGuid());
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    protected GameTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        MSound.volume = MMusic.volume = 1;
        UnityEngine.Random.InitState(1);
    }

    protected static BaseProfile Profile => MApplication.instance.profile;

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    protected static bool Printed(string line) => Host.Lines.Contains(line);

    protected static void Menu()
    {
        Application.LoadLevel(0);
        Host.Frame();
    }

    /// <summary>Loads the level scene as a level button does; a quiet level spawns no enemies.</summary>
    protected static void Level(int level, bool quiet = false)
    {
        LevelsInfo.LoadLevel(level);
        LevelManagerScript.Instance.enabled = !quiet;
        Host.Frame();
    }

    protected static GameObject Sprite(string name, float width, float height, Vector3 position)
    {
        var go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
        go.transform.position = position;
        return go;
    }
}
