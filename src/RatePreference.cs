/*
 * Serializable record holding the single integer counter that RatePref writes and reads.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
class ratePreference
{
    public int rate;
}
