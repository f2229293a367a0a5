/*
 * Keeps a running counter in a binary file under the app's persistent data folder. SavePref calls
 * LoadPref first so rateIs holds the stored value, then rewrites the file with that value plus
 * one. LoadPref reads the file through a binder that admits only ratePreference, or, when the file
 * is absent, writes a zero record and reads it back.
 */
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class RatePref : MonoBehaviour
{

    public int rateIs = 0;

    string ratePath = "/ratePrefs.dat";

    public void SavePref()
    {
        LoadPref();
        // SAVE!
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + ratePath);
        ratePreference data = new ratePreference();
        // Because the increment follows the load, each call raises the stored count by exactly
        // one, e.g. a stored 2 is written back as 3.
        rateIs++;
        data.rate = rateIs;
        bf.Serialize(file, data);
        file.Close();
    }

    public void LoadPref()
    {
        if (File.Exists(Application.persistentDataPath + ratePath))
        {
            Debug.Log("Reading rate.dat");
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(ratePreference));
            FileStream file = File.Open(Application.persistentDataPath + ratePath, FileMode.Open);
            ratePreference data = (ratePreference)bf.Deserialize(file);
            file.Close();
            rateIs = data.rate;
            Debug.Log("rateIs = " + rateIs);
        }
        else
        {
            Debug.Log("Creating rate.dat");
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + ratePath);
            ratePreference data = new ratePreference();
            
            data.rate = 0;
            bf.Serialize(file, data);
            file.Close();
            // This second call finds the file just written, so rateIs is always set from disk.
            LoadPref();
        }
    }

}
