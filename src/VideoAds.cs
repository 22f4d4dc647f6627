using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos for the video prompt: a video watched to its end pays the 10 coins that the
/// prompt promises.
/// </summary>
public class VideoAds : MonoBehaviour
{
    const int rewardCoins = 10;

    CoinManager coinManager;
    CommunicationManager communicationManager;

    void Awake()
    {
        coinManager = FindObjectOfType<CoinManager>();
        communicationManager = FindObjectOfType<CommunicationManager>();
    }

    public bool HasAd()
    {
        return Advertisement.IsReady();
    }

    public void ShowAd()
    {
        Advertisement.Show(new ShowOptions { resultCallback = AdFinished });
    }

    void AdFinished(ShowResult result)
    {
        // A skipped or failed video pays nothing.
        if (result == ShowResult.Finished)
        {
            coinManager.GotCoins(rewardCoins);
            communicationManager.StartCoroutine(communicationManager.VideoRewardCom());
        }
    }
}
