/*
 * Starts Unity Ads once at scene start, only if the platform supports it and it is not already
 * initialized, passing the configured test-mode flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds_2_0 : MonoBehaviour
{
    [SerializeField] private bool testMode = false;

    [SerializeField]
    private string
    androidGameId = "YOUR_ANDROID_GAME_ID",
    iosGameId = "YOUR_IOS_GAME_ID";

    // Use this for initialization
    void Start()
    {
        string gameId = androidGameId;

        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, testMode);
        }
    }
}
