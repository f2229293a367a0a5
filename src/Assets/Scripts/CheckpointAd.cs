/*
 * Shows a rewarded video when one is ready; only a finished view makes the object named Player
 * restart through RestartWithTrue.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class CheckpointAd : MonoBehaviour
{
    public void ShowCheckpointAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Restart from the checkpoint.");
            GameObject.Find("Player").GetComponent<Player>().RestartWithTrue();
        }
    }
}
