/*
 * Tints this sprite a fixed pink when an active object named water_color_activator exists in the
 * scene at start.
 */
using UnityEngine;

public class Water_color : MonoBehaviour
{
    void Start ()
    {
        if (GameObject.Find("water_color_activator") != null) {
            gameObject.GetComponent<SpriteRenderer>().color = new Color32(245, 134, 192, 255);
        }
    }
}
