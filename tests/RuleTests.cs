/*
 * Checks the game's rules against a freshly started scene and a standalone multi-key map. Each
 * RuleTests case sets fields on the running managers and drives them either through command lines
 * or by calling them directly. It then asserts on saved prefs, label text, pool order and which
 * pooled children are active. MultiKeyDictionaryTests needs no scene.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void TheBestScoreIsWrittenOnlyWhenBeaten()
    {
        // A stored best of 100 must survive a score of 50 and be replaced by 150, which also
        // appears in the best label.
        PlayerPrefs.SetFloat("HighScore", 100);
        Game.score = 50;
        Game.SetScore();
        Assert.Equal(100, PlayerPrefs.GetFloat("HighScore"));
        Game.score = 150;
        Game.SetScore();
        Assert.Equal(150, PlayerPrefs.GetFloat("HighScore"));
        Assert.Contains(">150<", Game.bestTxt.text);
    }

    [Fact]
    public void RewardTimersAreDueAtFirstLaunchAndKeepTheirOwnTime()
    {
        Assert.True(Game.dailyRewardController.TimeUntilReward <= TimeSpan.Zero);
        Game.dailyRewardController.SetNextRewardTime(1, 2, 3);
        // The bounds allow the 3723 seconds of 1, 2 and 3 read as hours, minutes and seconds to
        // have run down slightly before the check.
        Assert.InRange(Game.dailyRewardController.TimeUntilReward.TotalSeconds, 3700, 3723);
        Assert.True(Game.watchforCoins.TimeUntilReward <= TimeSpan.Zero);
        Run("run 0.02");
        // After 0.02 of run time the label must show one hour and one or two minutes left.
        Assert.Matches("01:0[12]:[0-5][0-9]", Game.dailyRewardTxt.text);
        Game.dailyRewardController.SetNextRewardTime(0, 0, 0);
        Assert.True(Game.dailyRewardController.TimeUntilReward <= TimeSpan.Zero);
    }

    [Fact]
    public void AnAdIsRequestedAtMostEveryTenSeconds()
    {
        // With the interval at zero, only the request spacing is left in play: about 5.1 seconds
        // in, no video is loaded, and about 11.1 seconds in, one is.
        Game.watchforCoins.rewardIntervalMinutes = 0;
        Run("run 0.1", "click watch", "run 5");
        Assert.False(WatchForCoins.instance.rewardBasedVideo.IsLoaded());
        Run("run 6");
        Assert.True(WatchForCoins.instance.rewardBasedVideo.IsLoaded());
    }

    [Fact]
    public void ThePoolHandsOutItsHeadAndKeepsItQueued()
    {
        int count = Roads.coinsQueue.Count;
        GameObject head = Roads.coinsQueue.Peek();
        // The head is returned and activated, then found at the tail with the count unchanged, so
        // it is moved rather than removed.
        Assert.Same(head, Roads.GetFromPool(Roads.coinsQueue));
        Assert.True(head.activeSelf);
        Assert.Equal(count, Roads.coinsQueue.Count);
        Assert.Same(head, Roads.coinsQueue.Last());
    }

    [Theory]
    [InlineData("Land", 6)]
    [InlineData("Bridge", 2)]
    public void TheStyleChangesAfterTheLimitAndObstaclesStandOnlyOnNormalGround(string style, int standing)
    {
        ClearObstacles();
        Roads.currentPlane = new[] { style };
        // A limit of zero forces the given style onto the first piece; six obstacles are
        // requested, yet only six stand on Land and two on Bridge.
        Roads.roadLimit = 0;
        Roads.minObstacles = Roads.maxObstacles = 6;
        Roads.SpawnPistas(1, false);
        Assert.Equal(style, Roads.currentPlanePlaying);
        Assert.StartsWith(style + "Road", Roads.pistaInstance.name);
        Assert.Equal(standing, Active(Roads.obstaclesParent).Length);
        Assert.All(Active(Roads.obstaclesParent), obstacle => Assert.Equal(0.5f, obstacle.transform.position.y, 3));
    }

    [Theory]
    [InlineData(true, 6)]
    [InlineData(false, 12)]
    public void ObstaclesStopWhenEverySpawnIsUsed(bool started, int standing)
    {
        ClearObstacles();
        Roads.currentPlanePlaying = "Land";
        Roads.roadLimit = 1000;
        Roads.minObstacles = Roads.maxObstacles = 8;
        // Running on a worker with a five-second wait turns a spawn loop that never ends into a
        // failure instead of a hang.
        Assert.True(Task.Run(() => Roads.SpawnPistas(2, started)).Wait(5000));
        Assert.Equal(standing, Active(Roads.obstaclesParent).Length);
    }

    [Fact]
    public void PooledPiecesGetCoinsAgain()
    {
        Roads.coinFrequency = 1;
        Roads.minMonedas = Roads.maxMonedas = 40;
        Roads.currentPlane = new[] { "Land" };
        Roads.roadLimit = 1000;
        // Forty coins are requested for every piece, but the last placed piece must end with
        // exactly five active coins within 18.7 of its z.
        Roads.SpawnPistas(9, false);
        float z = Roads.pistaInstance.transform.position.z;
        Assert.Equal(5, Active(Roads.coinsParent).Count(coin => Math.Abs(coin.transform.position.z - z) < 18.7f));
    }
}

public class MultiKeyDictionaryTests
{
    [Fact]
    public void ReadingAMissingKeyAddsAnEmptyMapButContainsKeyNeverAdds()
    {
        var map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a"));
        // Reading "a" through the indexer creates the inner map that the assignment fills, while
        // the earlier ContainsKey calls added nothing.
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a", 2));
        Assert.Empty(map["b"]);
        Assert.True(map.ContainsKey("b"));
    }
}
