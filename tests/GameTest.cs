/*
 * Base class for the game's tests, giving each test a world reset to a known start and helpers to
 * drive and read it. The constructor resets the engine, gives the host a new temporary data
 * folder, clears Purchaser's static store controller, stops test purchases from paying, fixes the
 * language and served config, and sends console output into log so tests can check the lines that
 * game code and service stubs write. The helpers find objects by name, read and write the binary
 * save, and advance frames through Host. Parallel runs are turned off because Console output and
 * Engine state are shared by the whole process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh: an empty world, a fresh persistentDataPath, the game's log captured.
public abstract class GameTest
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(dataPath);
        Host.Start(dataPath);
        // The field is static, so without this a store set up by an earlier test would carry into
        // the next one.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityPurchasing.testPurchasesPay = false;
        Application.systemLanguage = SystemLanguage.English;
        ConfigServer.config = "1";
        Console.SetOut(log);
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string TextOf(string name)
    {
        return Get<Text>(name).text;
    }

    protected static bool Interactable(string name)
    {
        return Get<Button>(name).interactable;
    }

    internal PlayerData Saved()
    {
        using (var file = File.OpenRead(dataPath + "/gameData.dat"))
        {
            // If the file holds another serialized type, the cast throws InvalidCastException.
            return (PlayerData)new BinaryFormatter().Deserialize(file);
        }
    }

    protected void WriteSave(int level, int coins, int extraTime = 3, params int[] stars)
    {
        var data = new PlayerData { Level = level, Coins = coins, ExtraTime = extraTime, Invisibility = 1, BlockTraps = 1 };
        // Stars are copied from index 1, so starsLevel[1] is level 1 and index 0 is left at 0;
        // WriteSave(5, 0, 3, 1, 1, 1, 1) gives levels 1 to 4 one star each.
        stars.CopyTo(data.starsLevel, 1);
        using (var file = File.Create(dataPath + "/gameData.dat"))
        {
            new BinaryFormatter().Serialize(file, data);
        }
    }

    // A level after its opening fade, the player running.
    protected static Player StartLevel(int level)
    {
        Host.Load("Level " + level);
        // 160 frames are enough for the opening canvas to go and control to start, as
        // LevelStartsFromTheSaveWithItsOpening checks.
        Host.Frames(160);
        return Get<Player>("Player");
    }

    // Reaches winner_base and slows to a stop; the win follows.
    protected static void Win(float elapsedTime = -1)
    {
        Host.RunTo("winner_base");
        if (elapsedTime >= 0)
        {
            // Set after reaching the base but before the closing frames, so the win is scored with
            // this time.
            Get<Player>("Player").elapsedTime = elapsedTime;
        }
        Host.Frames(70);
    }

    // The config fetch takes real time.
    protected static void WaitFor(Func<bool> done, int frames = 500)
    {
        // At most frames rounds, each one frame plus a 10 ms sleep, so the default waits about
        // five seconds of real time before giving up.
        for (int i = 0; i < frames && !done(); i++)
        {
            Host.Frames(1);
            Thread.Sleep(10);
        }
    }
}
