/*
 * Holds the audio on/off setting. Start reads it from audioPrefs.dat if the file exists and
 * otherwise keeps true. SaveAudio flips the value and writes it, so each call toggles audio.
 */
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class gameSettings : MonoBehaviour
{

    public bool currentAudio = true;

    string audioPath = "/audioPrefs.dat";

    void Start()
    {
        if (File.Exists(Application.persistentDataPath + audioPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder(typeof(audioPreference));
            FileStream file = File.Open(Application.persistentDataPath + audioPath, FileMode.Open);
            audioPreference data = (audioPreference)bf.Deserialize(file);
            file.Close();
            currentAudio = data.audio;
        }
    }

    public void SaveAudio()
    {
        // The value is flipped before writing, so the file always holds the setting now in use.
        currentAudio = !currentAudio;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + audioPath);
        audioPreference data = new audioPreference();
        data.audio = currentAudio;
        bf.Serialize(file, data);
        file.Close();
        Debug.Log("Audio: " + currentAudio);
    }

}
