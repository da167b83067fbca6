/*
 * Connects a rewarded video to the coin count. WatchVideo shows an ad only when one is loaded, and
 * the reward event adds the amount to GameManager's coins, saves them and displays the gain.
 */
using UnityEngine;

/// <summary>
/// Asks the ad service for a rewarded video and pays its reward in coins.
/// </summary>
public class WatchForCoins : MonoBehaviour
{
    public static WatchForCoins instance;

    public RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {
        instance = this;
        rewardBasedVideo = new RewardBasedVideoAd();
        // The handler is subscribed once, so each shown ad pays exactly once.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
    }

    public void RequestRewardBaseVideo()
    {
        rewardBasedVideo.LoadAd();
    }

    public void WatchVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    void HandleRewardBasedVideoRewarded(int amount)
    {
        GameManager.instance.monedas += amount;
        PlayerPrefs.SetInt("Monedas", GameManager.instance.monedas);
        GameManager.instance.earnedCoinsTxt.gameObject.SetActive(true);
        GameManager.instance.earnedCoinsTxt.text = "+" + amount;
    }
}
