// Stand-in for the AdMob plug-in (GoogleMobileAds.Api), plain: ads load at once; on the frame after
// it is shown a reward video rewards and closes, an interstitial closes; banners show and hide; each
// show prints.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        bool m_Loaded;

        /// <summary>
        /// Loading succeeds at once and OnAdFailedToLoad is never raised in this stub. The real
        /// plug-in fetches ads over the network and raises that event when loading fails.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId) { m_Loaded = true; }
        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Console.WriteLine("Ad: reward video shown");
            UnityEngine.Engine.NextFrame(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        bool m_Loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { m_Loaded = true; }
        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Console.WriteLine("Ad: interstitial shown");
            UnityEngine.Engine.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("Ad: banner shown");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { Console.WriteLine("Ad: banner shown"); }
        public void Hide() { Console.WriteLine("Ad: banner hidden"); }
        public void Destroy() { }
    }
}
