/*
 * Shows a shared leaderboard tip at this object's position and drops it 0.8 units with a bounce.
 * Source on the lead_tip LeadController records which object showed it, so tapping the same object
 * again does nothing until LeadController.Hide clears Source.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class LeaderboardTip : MonoBehaviour {

    GameObject Lead;
    void Start()
    {
        Lead = GameObject.Find("lead_tip");
    }

    public void ShowLeaderboardTip()
    {
        if (Lead.GetComponent<LeadController>().Source != this.gameObject.name || Lead.GetComponent<LeadController>().Source == null)
        {
            StartCoroutine(Animate());
        }
    }

    IEnumerator Animate()
    {
        GameObject.Find("lead_tip_image").GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        GameObject.Find("lead_button").GetComponent<Button>().interactable = true;
        GameObject.Find("lead_button").GetComponent<Image>().raycastTarget = true;
        Lead.GetComponent<LeadController>().Source = this.gameObject.name;
        try {
            // Stops any earlier drop tween named LeadTip before the tip is moved, so only one drop
            // runs at a time.
            iTween.StopByName("LeadTip");
        } catch {
            Debug.Log("Animation not stopped because not found.");
        }
        Lead.GetComponent<Transform>().position = this.gameObject.GetComponent<Transform>().position;
        // Waits briefly after placing the tip before starting the new named tween.
        yield return new WaitForSeconds(0.01f);
        iTween.MoveBy(Lead, iTween.Hash("name", "LeadTip", "y", -0.8, "easeType", "easeOutBounce", "loopType", "none", "time", 1));

    }
}
