/*
 * Keeps this object horizontally aligned with the object named Player each frame, leaving its own
 * height and depth unchanged.
 */
using UnityEngine;

public class SubFog : MonoBehaviour
{

    private GameObject Player;
    
    // Use this for initialization
    void Start()
    {
        Player = GameObject.Find("Player");
    }

    void Update()
    {
        transform.position = new Vector3(Player.transform.position.x, transform.position.y, transform.position.z);
    }

}
