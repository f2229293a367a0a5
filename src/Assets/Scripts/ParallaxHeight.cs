/*
 * Keeps this object at the camera's height plus 14.5, minus 70% of how far the camera has moved
 * from startingHeight, so it rises at 30% of the camera's rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParallaxHeight : MonoBehaviour {

    private float startingHeight;
    public float effector;

    // Use this for initialization
    void Start()
    {
        // effector scales the recorded start; with effector 1 the object starts exactly 14.5 above
        // the camera.
        startingHeight = (GameObject.Find("Main Camera").GetComponent<Transform>().position.y * effector);
    }

    void LateUpdate()
    {
        float now = GameObject.Find("Main Camera").GetComponent<Transform>().position.y - startingHeight;
        GetComponent<Transform>().position = new Vector3(GetComponent<Transform>().position.x, GameObject.Find("Main Camera").GetComponent<Transform>().position.y + 14.5f - (now * 0.7f), GetComponent<Transform>().position.z);

    }
}
