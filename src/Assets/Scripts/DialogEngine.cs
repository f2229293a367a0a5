/*
 * Holds one public flag, dialogIsActive, set in editor or code.
 */
using UnityEngine;

public class DialogEngine : MonoBehaviour
{
    public bool dialogIsActive;
}
