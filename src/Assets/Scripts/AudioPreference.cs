/// <summary>
/// Binary-serialized audio on/off flag that gameSettings reads at Start and writes on each toggle.
/// </summary>
[System.Serializable]
class audioPreference
{
    public bool audio;
}
