// Stand-in for the rewarded-video ad publisher (ADPublisher): ads not rebuilt; no ad is ever ready.
using System;

public static class ADPublisher
{
    public static bool IsReady { get { return false; } }

    // No ad to show: answers "not watched".
    public static void ShowRewardedAD(Action<bool> onFinished)
    {
        if (onFinished != null)
            onFinished(false);
    }
}
