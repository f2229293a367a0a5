/*
 * Keeps the last ad served in a binary file under persistentDataPath. SaveAdServed overwrites the
 * file and updates currentAdServed. Load reads the file back only if it exists, passing
 * adsPreference's type to a SaveDataBinder; otherwise currentAdServed is left unchanged.
 */
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class adsSettings : MonoBehaviour
{

    public string currentAdServed;

    /// <summary>
    /// Starts with a slash because it is joined to persistentDataPath by plain string
    /// concatenation.
    /// </summary>
    string adsPath = "/adsPrefs.dat";

    public void SaveAdServed(string adServed)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + adsPath);
        adsPreference data = new adsPreference();
        data.adServed = adServed;
        bf.Serialize(file, data);
        file.Close();
        currentAdServed = adServed;
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + adsPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(adsPreference));
            FileStream file = File.Open(Application.persistentDataPath + adsPath, FileMode.Open);
            adsPreference data = (adsPreference)bf.Deserialize(file);
            file.Close();
            currentAdServed = data.adServed;
            Debug.Log("Last ad served: " + currentAdServed);
        }
    }

}
