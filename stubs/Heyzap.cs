// Stand-in for the Heyzap ads plug-in (namespace Heyzap), written from src/adController.cs.
// Only the members the game calls. No real ads: Fetch makes one rewarded video available,
// Show plays it to the end, an interstitial only logs.
// Host hook: HZIncentivizedAd.Reset() forgets the listener and any fetched video (fresh scene).

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
            UnityEngine.Debug.Log("Heyzap: started for publisher " + publisherId);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static AdDisplayListener listener;
        private static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Fetch()
        {
            available = true;
            Tell("available");
        }

        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            if (!available)
            {
                UnityEngine.Debug.Log("Heyzap: no rewarded video to show");
                return;
            }
            available = false;
            UnityEngine.Debug.Log("Heyzap: rewarded video shown");
            Tell("incentivized_result_complete");
        }

        public static void Reset()
        {
            listener = null;
            available = false;
        }

        private static void Tell(string state)
        {
            if (listener != null) listener(state, "");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            UnityEngine.Debug.Log("Heyzap: interstitial shown");
        }
    }
}
