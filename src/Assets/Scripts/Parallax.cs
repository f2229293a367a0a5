/*
 * Scrolls this background layer along x at speedPercent of the player's speed. Each LateUpdate it
 * measures the player's actual x speed, stops the layer when that is below 0.5 units per second,
 * and jumps back to startingPoint whenever Player.isRestarting increases.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {

    public float speedPercent;
    private int restart;
    private int storedRestart;
    GameObject Player;
    private float playerSpeed;
    public float startingPoint = -40;
    private float currentPos;
    private float storedPos = -12;
    float mainSpeed;


    // Use this for initialization
    void Start () {
        Player = GameObject.Find("Player");
        GetComponent<Transform>().position = new Vector3(startingPoint, GetComponent<Transform>().position.y, GetComponent<Transform>().position.z);
    }

    void LateUpdate()
    {
        restart = Player.GetComponent<Player>().isRestarting;
        playerSpeed = Player.GetComponent<Player>().playerSpeed;

        currentPos = Player.GetComponent<Transform>().position.x;
        // Units per second from the change since the previous frame; storedPos starts at -12.
        mainSpeed = (currentPos - storedPos) / Time.deltaTime;
        storedPos = currentPos;


        if (mainSpeed < .5)
        {
            playerSpeed = 0;
        }

        // storedRestart keeps the last count seen, so each increase resets the layer once.
        if (restart > storedRestart)
        {
            storedRestart = restart;   

            GetComponent<Transform>().position = new Vector3(startingPoint, GetComponent<Transform>().position.y, GetComponent<Transform>().position.z);

            

        }

        transform.Translate(Vector2.right * Time.deltaTime * (playerSpeed * speedPercent));

    }
}
