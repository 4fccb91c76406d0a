// Stand-in for the AdBuddiz ad plugin: an ad shown is printed; a rewarded video is ready and
// watched to the end unless a test says otherwise.
using System;

public static class AdBuddizBinding
{
    public static void ShowAd() { Console.WriteLine("ad shown"); }

    public static class RewardedVideo
    {
        /// <summary>Set by a test: a video ready to show, and a video watched to the end.</summary>
        public static bool ready = true, watchedToEnd = true;

        public static bool IsReadyToShow() { return ready; }

        public static void Show()
        {
            Console.WriteLine("rewarded video shown");
            AdBuddizRewardedVideoManager.Finish(watchedToEnd);
        }

        public static void Fetch() { }
    }
}

public static class AdBuddizRewardedVideoManager
{
    public static event Action didComplete, didNotComplete;

    internal static void Finish(bool complete) { (complete ? didComplete : didNotComplete)?.Invoke(); }

    internal static void Clear() { didComplete = didNotComplete = null; }
}
