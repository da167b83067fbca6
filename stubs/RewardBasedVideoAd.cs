// Stands in for the ad service's rewarded video: it loads at once when asked, shows once per load,
// and then reports the reward set for its ad unit.
using System;

public class RewardBasedVideoAd
{
    public int rewardAmount = 50;
    public event Action<int> OnAdRewarded;
    bool loaded;

    public void LoadAd()
    {
        loaded = true;
    }

    public bool IsLoaded()
    {
        return loaded;
    }

    public void Show()
    {
        if (loaded)
        {
            loaded = false;
            OnAdRewarded?.Invoke(rewardAmount);
        }
    }
}
