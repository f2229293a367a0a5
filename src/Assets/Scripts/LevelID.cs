/*
 * Holds a level number and a best time as plain fields for other scripts.
 */
using UnityEngine;

public class LevelID : MonoBehaviour {

    public int level;
    public float bestTime;
}
