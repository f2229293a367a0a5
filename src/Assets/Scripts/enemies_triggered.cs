using UnityEngine;

public class enemies_triggered : MonoBehaviour
{
    // How far the trap moves once the player triggers it.
    public float x;
    public float y;
    public float time = 1;

    public void startAnimation()
    {
        if (GameObject.Find("Player").GetComponent<Player>().trapsArePaused == false)
        {
            iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "easeType", "easeInBack", "loopType", "none", "time", time));
        }
    }
}
