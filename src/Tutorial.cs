/*
 * Shows two timed tutorial panels as the player passes two horizontal ranges, pausing play while
 * each is on screen. Update watches Player's x position. runTutorial freezes time, blocks the
 * player and the pause button, fades the panel in, holds it, fades it out and restores everything.
 * The waits use CoroutineUtil.WaitForRealSeconds, which counts unscaled time, so they still
 * advance while Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    private GameObject Player;
    private GameObject tutorialStep1;
    private GameObject tutorialStep2;
    private GameObject showStep;
    private GameObject pauseButton;
    private int tutorialStepDone;
    // Use this for initialization
    void Start ()
    {
        Player = GameObject.Find("Player");
        tutorialStep1 = GameObject.Find("tutorialStep1");
        pauseButton = GameObject.Find("pause_btn");
        tutorialStep2 = GameObject.Find("tutorialStep2");
        // GameObject.Find only locates active objects, so the panels are looked up before being
        // hidden.
        tutorialStep1.SetActive(false);
        tutorialStep2.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (Player.GetComponent<Transform>().position.x > 1f)
        {
            // The counter keeps a step from restarting while the player stays in its range: step 1
            // fires only while it is 0, and step 2 only while it is below 2.
            if (Player.GetComponent<Transform>().position.x <6f && tutorialStepDone< 1)
            {
                tutorialStepDone+=1;
                StartCoroutine(runTutorial(tutorialStep1));
            }
        }
        if (Player.GetComponent<Transform>().position.x > 30f)
        {
            if (Player.GetComponent<Transform>().position.x < 35f && tutorialStepDone < 2)
            {
                tutorialStepDone += 1;
                StartCoroutine(runTutorial(tutorialStep2));
            }
        }

    }

    IEnumerator runTutorial (GameObject showStep)
    {
        // With timeScale at 0, scaled time stops, which is why every wait below uses real seconds.
        Time.timeScale = 0;
        Player.GetComponent<Player>().GameisPaused = true;
        Player.GetComponent<Player>().stopPlayer = true;
        pauseButton.GetComponent<Button>().interactable = false;
        showStep.SetActive(true);
        StartCoroutine(OpeningFade(showStep));
        // OpeningFade runs alongside this hold; its eleven 0.05 s steps take about 0.55 s of the 4
        // s.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(4f));
        StartCoroutine(ClosingFade(showStep));
        // ClosingFade's eleven steps total about 0.55 s, so the panel is deactivated after 0.5 s,
        // just before its last step.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        showStep.SetActive(false);
        Time.timeScale = 1;
        Player.GetComponent<Player>().GameisPaused = false;
        Player.GetComponent<Player>().stopPlayer = false;
        pauseButton.GetComponent<Button>().interactable = true;
    }

    IEnumerator OpeningFade(GameObject step)
    {
        for (int i = 0; i <= 10; i++)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.05f));
            // Alpha moves in tenths, 0, 0.1 and so on up to 1.0, and back down in ClosingFade.
            float alphaIs = i / 10f;
            step.GetComponent<CanvasGroup>().alpha = alphaIs;
        }

    }

    IEnumerator ClosingFade(GameObject step)
    {
        for (int i = 10; i >= 0; i--)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.05f));
            float alphaIs = i / 10f;
            step.GetComponent<CanvasGroup>().alpha = alphaIs;
        }
    }

    
}

public static class CoroutineUtil
{
    /// <summary>
    /// Yields one frame at a time until the real-time clock has advanced by time seconds. A time of
    /// 0 or less ends at once.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
