// Stands in for the Heyzap ads SDK (namespace Heyzap): a plain stand-in with no ad network. A fetched
// ad is available on the next frame; showing it reports the states a real ad would go through.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>
        /// Logs the start (there is no ad network to sign in to); a new session has no ad ready, and
        /// the SDK fetches interstitials by itself, as no flag turns that off.
        /// </summary>
        public static void Start(string publisherId, int flags)
        {
            Debug.Log("Heyzap: started for " + publisherId + " (flags " + flags + ")");
            HZIncentivizedAd.Clear();
            HZInterstitialAd.Clear();
            HZInterstitialAd.Fetch();
        }
    }

    /// <summary>
    /// One kind of ad: its single ready ad and the listener told of its states. Each kind keeps its
    /// own state, since the statics belong to HZAd of that kind.
    /// </summary>
    public abstract class HZAd<T>
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;
        private static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>
        /// The ad arrives on the next frame, as one from the network would.
        /// </summary>
        public static void Fetch()
        {
            GameObject request = new GameObject("HeyzapFetch");
            Object.DontDestroyOnLoad(request);
            request.AddComponent<Arrival>();
        }

        internal static void Clear()
        {
            available = false;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        /// <summary>
        /// Uses up the ready ad and reports each state in turn, or "failed" when none is ready.
        /// </summary>
        protected static void Play(params string[] states)
        {
            if (!available)
            {
                Report("failed");
                return;
            }
            available = false;
            foreach (string state in states)
            {
                Report(state);
            }
        }

        private class Arrival : MonoBehaviour
        {
            private void Start()
            {
                available = true;
                Report("available");
                Destroy(gameObject);
            }
        }

        private static void Report(string state)
        {
            Debug.Log("Heyzap: " + typeof(T).Name + " " + state);
            if (listener != null)
            {
                listener(state, "default");
            }
        }
    }

    public class HZInterstitialAd : HZAd<HZInterstitialAd>
    {
        /// <summary>
        /// The SDK fetches the next interstitial by itself.
        /// </summary>
        public static void Show()
        {
            Play("show", "hide");
            Fetch();
        }
    }

    public class HZIncentivizedAd : HZAd<HZIncentivizedAd>
    {
        /// <summary>
        /// Set by the host: the viewer quits the next videos before their end.
        /// </summary>
        public static bool ViewerQuits;

        public static void Show()
        {
            Play("show", ViewerQuits ? "incentivized_result_incomplete" : "incentivized_result_complete", "hide");
        }
    }
}
