/// <summary>
/// Reward timer for video coins, saved under its own key.
/// </summary>
public class WatchForCoinsController : RewardTimer
{
    protected override string NextRewardKey => "NextWatchForCoins";
}
