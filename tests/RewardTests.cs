/*
 * Checks the two rewarded-video paths: the ad controller passes the level, and RetryCountView runs
 * its action only when the SDK's video is set to finish. RetryCountView stops time while it is
 * open and restores it when it closes.
 */
using UnityEngine;
using Xunit;

public class RewardTests
{
    [Fact]
    public void TheAdControllersRewardedAdPlaysOneVideoAndPassesTheLevel()
    {
        Play.NewData();
        Play.Start();
        var log = Play.Log(() =>
        {
            Play.Get<DraroNorAdController>().PlayRewardedAd();
            EngineHost.Run(5);
        });
        // Exactly one PlayRewardAd line is written for one call.
        Assert.Single(log.Split('\n'), line => line.Contains("PlayRewardAd"));
        Assert.Equal(1, Play.Data.level);
    }

    [Fact]
    public void TheRetryViewsRewardRunsTheActionOnAFinishedVideoAndCloses()
    {
        Play.NewData();
        Play.Start();
        int rewarded = 0;
        RetryCountView.Show(() => rewarded++);
        Assert.Equal(0f, Time.timeScale);

        Play.Get<SDK>().video = SDK.Video_.fail;
        Play.Tap("Reward");
        Assert.Equal(0, rewarded);
        // After a failed video the view stays open and the action does not run.
        Assert.True(RetryCountView.IsOpening());

        Play.Get<SDK>().video = SDK.Video_.Finish;
        Play.Tap("Reward");
        // One frame runs before the view's object is looked for.
        EngineHost.Frame();
        Assert.Equal(1, rewarded);
        Assert.False(RetryCountView.IsOpening());
        Assert.Null(GameObject.Find("RetryCountView(Clone)"));
        Assert.Equal(1f, Time.timeScale);
    }
}
