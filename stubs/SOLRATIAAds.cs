// Stand-in for the SOLRATIAAds ad service: no ad is fetched or shown. A rewarded ad is always
// ready, and showing one calls the reward callback as a video watched to its end would.
using System;

public class SOLRATIAAds
{
    public static SOLRATIAAds Instance { get; } = new SOLRATIAAds();

    public bool IsRewardedAdReady()
    {
        return true;
    }

    public void ShowRewaredVideo(Action onRewarded)
    {
        onRewarded();
    }
}
