// Stand-in for the rewarded-video ad service, which is not rebuilt: a video counts as watched at
// once, and the game is told so with the type that UIManager.waitForVideoComplete stored.
using UnityEngine;

public static class RewardedVideo
{
    public static void Show(UIManager manager)
    {
        manager.watchVideo(PlayerPrefs.GetInt("watchVideoType"));
    }
}
