/*
 * Shows a rewarded video when one is ready; only a finished view calls SaveFromStore(60, 0, 0, 0)
 * on the same object's Serializable, while skipped or failed views do nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Advertising : MonoBehaviour
{
    public void ShowRewardedAd()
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
            Debug.Log("The ad was successfully shown.");
            gameObject.GetComponent<Serializable>().SaveFromStore(60, 0, 0, 0);
        }
    }
}
