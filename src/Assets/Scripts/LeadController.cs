/*
 * Hides the leaderboard tip by clearing its sprite and disabling its button and raycasts, and
 * clears Source, which LeaderboardTip checks to tell which object showed the tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeadController : MonoBehaviour {
    public string Source;

    public void Hide()
    { 
            GameObject.Find("lead_tip_image").GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
            GameObject.Find("lead_button").GetComponent<Button>().interactable = false;
            GameObject.Find("lead_button").GetComponent<Image>().raycastTarget = false;
            GameObject.Find("lead_tip").GetComponent<LeadController>().Source = null;
    }
}
