using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
    [Fact]
    public void J22_GameplayAndAdsReachAnalytics()
    {
        string log = LogFrom(() => Play("press MM_TransitionHandler.NewGame", "wait 6", "press SP_TransitionHandler.AskQuit", "press SP_TransitionHandler.ExitToMainMenu"));
        Assert.Contains("analytics: EnterScreen_SinglePlayer", log);
        Assert.Contains("analytics: level_start", log);
        Assert.Contains("analytics: ShowInterstitialAd", log);
        Assert.Contains("analytics: CloseInterstitialAd", log);
        Assert.Contains("analytics: GameplayScore score=0 PlayTime=", log);
        Assert.Equal("MainMenu", Game.Scene.Name);
    }
}
