using UnityEngine;
using System;

/// <summary>
/// A reward that comes back after an interval. The next reward time is kept in PlayerPrefs under
/// each timer's own key, so a reward that was never set is due at once.
/// </summary>
public abstract class RewardTimer : MonoBehaviour
{
    public int rewardIntervalHours;
    public int rewardIntervalMinutes;
    public int rewardIntervalSeconds;

    protected abstract string NextRewardKey { get; }

    public TimeSpan TimeUntilReward
    {
        get
        {
            string saved = PlayerPrefs.GetString(NextRewardKey);
            if (saved == "")
            {
                return TimeSpan.Zero;
            }
            return DateTime.FromBinary(Convert.ToInt64(saved)) - DateTime.Now;
        }
    }

    public void SetNextRewardTime(int hours, int minutes, int seconds)
    {
        DateTime next = DateTime.Now + new TimeSpan(hours, minutes, seconds);
        PlayerPrefs.SetString(NextRewardKey, next.ToBinary().ToString());
    }
}
