/// <summary>
/// Binary-serialized record of the last ad served, written and read by adsSettings.
/// </summary>
[System.Serializable]
class adsPreference
{
    public string adServed;
}
