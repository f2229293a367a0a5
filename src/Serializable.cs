/*
 * Keeps the player's progress and inventory (unlocked level, coins, three power-up counts, and
 * per-level best times and stars) in one binary file under the persistent data folder. Save runs
 * after a level and SaveFromStore after a purchase or reward. Both first call Load to refresh the
 * cached *Loaded fields, build a new PlayerData from them, apply their changes and overwrite the
 * file. Load creates a default file when none exists and then reads it back. ShowPrize only
 * animates a prize banner; in the intro scene SaveFromStore also passes the new totals to
 * IntroEngine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Serializable : MonoBehaviour
{

    PlayerData data;
    GameObject EventSystem;


    public float[] timescoreLevel;
    public int[] starsLevel;
    public float[] timescoreLoaded;
    public int[] starsLoaded;
    int levelNumberLoaded;
    int coinsLoaded;
    int extraTimeLoaded;
    int blockTrapsLoaded;
    string ProductType;
    int invisibilityLoaded;


    string savePath = "/gameData.dat";

    void Start()
    {
        // SaveFromStore relies on this cached object, so Start must have run before it is called
        // in the intro scene.
        EventSystem = GameObject.Find("EventSystem");
    }

    public void Save(int levelNumber, float elapsedTime, int count, int starsOnWin)
    {
        Load();

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + savePath);

        PlayerData data = new PlayerData();

        Debug.Log("Save data is: " + data.timescoreLevel + " Timescore; " + data.starsLevel + " Stars Level; " + data.Coins + " Coins; " +
            levelNumber + " levelNumber; " + data.ExtraTime + " Extra Time;");

        // These are the arrays just read by Load, not copies, so the per-level updates below also
        // change timescoreLoaded and starsLoaded.
        data.timescoreLevel = timescoreLoaded;
        data.starsLevel = starsLoaded;
        data.Coins = coinsLoaded;
        data.ExtraTime = extraTimeLoaded;
        data.Invisibility = invisibilityLoaded;
        data.BlockTraps = blockTrapsLoaded;

        // Finishing the highest unlocked level unlocks the next one, while replaying an earlier
        // level keeps the stored level; e.g. with a stored 4, finishing 4 saves 5 and finishing 2
        // saves 4.
        if (levelNumber == levelNumberLoaded)
        {
            data.Level = levelNumber + 1;
        }
        if (levelNumber < levelNumberLoaded)
        {
            data.Level = levelNumberLoaded;
        }

        data.Coins = data.Coins + count;
        // levelNumber indexes arrays that hold 300 entries in a default file, so it must lie
        // between 0 and 299. A stored time of 0 means no time yet, so the first finish is always
        // kept. After that, only a shorter time replaces it: with a stored 42.5, a new 40.1 is
        // saved but 45 is not.
        if (elapsedTime < timescoreLoaded[levelNumber] || timescoreLoaded[levelNumber] == 0)
        {
            data.timescoreLevel[levelNumber] = elapsedTime;
            Debug.Log("Score saved as: " + elapsedTime);
        }
        // Stars only ever rise; a lower star count leaves the stored best in place.
        if (starsOnWin > starsLoaded[levelNumber])
        {
            data.starsLevel[levelNumber] = starsOnWin;
        }

        bf.Serialize(file, data);
        file.Close();

        Debug.Log("Data: file .dat updated.");

    }

    /// <summary>
    /// Slides prize_container down by 26% of the screen height over 0.8 s. The second tween starts
    /// 2.4 s after the call and moves it back up by the same amount, so the banner stays shown for
    /// about 1.6 s.
    /// </summary>
    public void ShowPrize(int coins)
    {

        GameObject.Find("prize_txt").GetComponent<Text>().text = coins + " COINS EARNED";
        iTween.MoveBy(GameObject.Find("prize_container"), iTween.Hash("y", -Screen.height * 0.26, "easeType", "easeOut", "loopType", "none", "time", 0.8));
        iTween.MoveBy(GameObject.Find("prize_container"), iTween.Hash("y", Screen.height * 0.26, "easeType", "easeIn", "loopType", "none", "time", 0.8, "delay", 2.4));

    }

    public void SaveFromStore(int count, int invisibility, int extraTime, int blockTraps)
    {
        // ProductType only records a label for the kind of change and is not read again in this
        // class. When no branch matches, e.g. a negative count with blockTraps 1, the previous
        // label stays.
        if (invisibility > 0)
        {
            ProductType = "ExtraInvisibility";
        }
        else if (invisibility == 0 && extraTime > 0 && count == 0)
        {
            ProductType = "ExtraTime";
        }
        else if (count > 0)
        {
            ProductType = "InAppCash";
        }//Purchases from the store console

        Load();

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + savePath);




        PlayerData data = new PlayerData();


        data.timescoreLevel = timescoreLoaded;
        data.Invisibility = invisibilityLoaded;
        data.starsLevel = starsLoaded;
        // The level is copied unchanged, because store changes never affect progress.
        data.Level = levelNumberLoaded;
        data.Coins = coinsLoaded;
        data.ExtraTime = extraTimeLoaded;
        data.BlockTraps = blockTrapsLoaded;


        // All four arguments are added as signed amounts, so spending passes a negative coin
        // count. E.g. 500 coins with count -200 and blockTraps 1 leaves 300 coins and one more
        // block-trap charge.
        data.Coins = data.Coins + count;
        data.Invisibility = data.Invisibility + invisibility;
        data.BlockTraps = data.BlockTraps + blockTraps;
        data.ExtraTime = data.ExtraTime + extraTime;



        bf.Serialize(file, data);
        file.Close();

        Debug.Log("SaveFromStore PASS: " + data.Coins + "Coins; " + data.Level + "Levels; " + data.ExtraTime + "Extratime; " + data.Invisibility + "Invisibility; ");
        // IntroEngine exists on EventSystem only in the intro scene, so only there does it receive
        // the new totals to refresh what can be bought.
        if (SceneManager.GetActiveScene().name == "intro")
        {
            EventSystem.GetComponent<IntroEngine>().checkAvailableProducts(data.Coins,data.BlockTraps,data.Invisibility,data.ExtraTime);
        }
    }





    /// <summary>
    /// Without a file, this writes defaults of level 1, three extra time, one invisibility, one
    /// block trap and zero coins, with zeroed 300-entry score arrays. It then calls itself to read
    /// that file back, so in both branches the cached fields come from disk.
    /// </summary>
    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + savePath))
        {

            Debug.Log("Data: file .dat found and loaded.");
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(PlayerData));
            FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open);
            PlayerData data = (PlayerData)bf.Deserialize(file);
            file.Close();
            levelNumberLoaded = data.Level;
            timescoreLoaded = data.timescoreLevel;
            starsLoaded = data.starsLevel;
            coinsLoaded = data.Coins;
            blockTrapsLoaded = data.BlockTraps;
            extraTimeLoaded = data.ExtraTime;
            invisibilityLoaded = data.Invisibility;
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + savePath);
            PlayerData data = new PlayerData();

            data.Level = 1;
            data.ExtraTime = 3;
            data.Invisibility = 1;
            data.BlockTraps = 1;
            data.Coins = 0;
            data.timescoreLevel[0] = 0;
            data.starsLevel[0] = 0;
            bf.Serialize(file, data);
            file.Close();

            Debug.Log("Data: file .dat not exist, created empty .dat.");
            Debug.Log("Data: reloading .dat just created");

            Load();

        }

    }


}

/// <summary>
/// Serialized save record; its arrays are sized 300 on construction, which bounds the level indices
/// of a freshly created save.
/// </summary>
[System.Serializable]
class PlayerData
{
    public int Level;
    public int Coins;
    public int ExtraTime;
    public int Invisibility;
    public int BlockTraps;
    public float[] timescoreLevel = new float[300];
    public int[] starsLevel = new int[300];



}
