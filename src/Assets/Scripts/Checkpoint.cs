/*
 * When a Player enters the trigger, it stores the checkpoint's position, the run's elapsed time
 * and the coin count on that Player.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        Player player = other.gameObject.GetComponent<Player>();
        if (player != null)
        {
            player.CheckpointBase = transform.position;
            player.CheckpointTime = player.elapsedTime;
            player.CheckpointCoins = player.count;
            Debug.Log("Checkpoint reached at " + player.CheckpointTime);
        }
    }
}
