/*
 * Animate calls the Player's TriggerPause and, only if this canvas is active, fades it in from
 * alpha 0 to 1 in 11 steps with a 0.02 wait between steps.
 */
using System.Collections;
using UnityEngine;

public class pauseCanvas_animation : MonoBehaviour
{
    public void Animate()
    {
        GameObject.Find("Player").GetComponent<Player>().TriggerPause();
        if (gameObject.activeSelf)
        {
            StartCoroutine(OpeningFade());
        }
    }

    IEnumerator OpeningFade()
    {
        for (int i = 0; i <= 10; i++)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = i / 10f;
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.02f));
        }
    }
}
