/*
 * Stores a list of floats inside a UserData record in a binary file and reads it back when the
 * component starts, logging the first ten entries.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;


public class SaveLoad : MonoBehaviour
{
    public List<float> myArrayList = new List<float>();

    // Use this for initialization
    void Start()
    {
        Load();
        // The loop expects the list to hold at least ten entries, which only a loaded file can
        // supply because the field starts empty.
        for (int p = 0; p < 10; p++)
        {
            Debug.Log(myArrayList[p] + " on pos " + p);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "Test.dat");

        UserData data = new UserData();
        // The record refers to the same list object as the component, so writing entry 0 also
        // changes myArrayList itself.
        data.myArrayList = myArrayList;
        data.myArrayList[0] = 1950f;
        bf.Serialize(file, data);

        file.Close();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "Test.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Both the record type and List<float> must be admitted, because the stored list's
            // type name is also resolved through the binder.
            bf.Binder = new SaveDataBinder(typeof(UserData), typeof(List<float>));
            FileStream file = File.Open(Application.persistentDataPath + "Test.dat", FileMode.Open);
            UserData data = (UserData)bf.Deserialize(file);

            file.Close();
            myArrayList = data.myArrayList;
        }

    }
}

[System.Serializable]
class UserData
{
    public List<float> myArrayList = new List<float>();
}
