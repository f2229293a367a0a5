/*
 * Moves the object from y = -Screen.height back to its place in 0.5.
 */
using UnityEngine;

public class deathCanvas_animation : MonoBehaviour
{
    public void Animate()
    {
        iTween.MoveFrom(gameObject, iTween.Hash("y", -Screen.height, "easeType", "easeOut", "time", 0.5));
    }
}
