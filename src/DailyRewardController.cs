/// <summary>
/// Reward timer with its own saved key and a reward value range.
/// </summary>
public class DailyRewardController : RewardTimer
{
    public float minRewardValue;
    public float maxRewardValue;

    protected override string NextRewardKey => "NextDailyReward";
}
