/*
 * Drives one scripted session and logs its outcome. It opens the store, buys a time gem and
 * scrolls the level selection, then clears level 1 while real-time pauses let the config fetch
 * answer. On level 2 it dies at the saw after the checkpoint, restarts from the checkpoint and
 * returns to the menu to log lvl2's lock state and the coins.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Plays the game once through, as a player would: the game's own Debug.Log lines tell what happened.
// Usage: mono Example.exe [persistentDataPath]
public static class Program
{
    public static void Main(string[] args)
    {
        // Unless a folder is given, each run gets a new empty folder, so no save from an earlier
        // run is read.
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "runner-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Host.Start(dataPath);

        Host.Load("intro");
        Host.Click("store_up_btn");
        Host.Frames(30);
        Host.Click("button_star");
        Host.Click("store_up_btn");

        Host.Click("play_btn");
        var intro = GameObject.Find("EventSystem").GetComponent<IntroEngine>();
        for (int i = 0; i < 60; i++)
        {
            Host.Frames(1);
            intro.ifScrolling();
        }
        Host.Click("lvl1");
        Host.Frames(400);
        Host.RunTo("coin");
        Host.RunTo("GameCanvFader");
        Host.RunTo("winner_base");
        for (int i = 0; i < 200; i++)
        {
            Host.Frames(1);
            System.Threading.Thread.Sleep(10); // the config fetch takes real time
        }
        Debug.Log("Host: win screen shows the time " + GameObject.Find("finalTime").GetComponent<Text>().text);
        Host.Click("btn_nextlevel");
        Host.Frames(150);
        Host.RunTo("checkpoint");
        Host.RunTo("saw");
        Host.Collide(GameObject.Find("Player"), GameObject.Find("saw"));
        Host.Frames(80);
        Host.Click("checkpoint_restart_btn");
        Debug.Log("Host: the player is back at x " + GameObject.Find("Player").transform.position.x);
        Host.Frames(10);
        Host.Click("pause_btn");
        Host.Click("menu_btn");
        Host.Frames(2);

        Debug.Log("Host: back in the menu, lvl2 interactable: " + GameObject.Find("lvl2").GetComponent<Button>().interactable + ", coins: " + GameObject.Find("EarnedCoins").GetComponent<Text>().text);
    }
}
