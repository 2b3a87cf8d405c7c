/*
 * Puts AdMob and Unity Ads behind one object that the game uses for rewarded videos, interstitials
 * and banners. The constructor initializes both SDKs, hooks the AdMob rewarded-video events and
 * starts loading one rewarded video and one interstitial. Each Show method rolls a random number
 * against a remotely tuned AdMob chance. When the roll wins, AdMob has an ad loaded and the game
 * runs outside the editor, AdMob shows it; otherwise the method falls back to a Unity Ads
 * placement. Outcomes are reported to Player for ad pacing, and callers poll InRewardVideo and
 * Rewarded while a rewarded video runs.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;
using ShowResult = UnityEngine.Monetization.ShowResult;

public class AdManager
{
    public Action OnInterstitialAdDoneCallBack;
    
    public const string gameID = "YOUR_UNITY_GAME_ID";
    
    /// <summary>
    /// Set false when an AdMob banner request starts and true in OnBannerLoaded; ShowBanner reuses
    /// an existing AdMob banner only once this is true.
    /// </summary>
    private bool m_BannerLoaded;
    /// <summary>
    /// Counts HideBanner calls since the last teardown; when it equals
    /// GameValues.BannerDestroyRate, the banners are destroyed and reloaded instead of hidden.
    /// </summary>
    private int m_BannerHideCount;
    
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    private BannerView bannerView;
    /// <summary>
    /// Raised when either network starts a rewarded video, and lowered by the finish, close or
    /// load-failure handlers.
    /// </summary>
    public bool InRewardVideo = false;
    /// <summary>
    /// Cleared when a rewarded video is shown and set only when a network reports that the reward
    /// was earned.
    /// </summary>
    public bool Rewarded = false;
    
    public AdManager()
    {
        // Advertisement serves the banners and Monetization serves the video placements, both
        // under the same game ID; test mode follows Debug.isDebugBuild.
        Advertisement.Initialize(gameID, Debug.isDebugBuild);
        Monetization.Initialize(gameID, Debug.isDebugBuild);
        
        string appId = "YOUR_ADMOB_APP_ID";
        
        // Initialize the Mobile Ads SDK.
        MobileAds.Initialize(appId);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        // The handlers are attached once to the singleton, so every later load and show of the
        // rewarded video reports through them.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedFailedToLoad;
        
        // Preloading here lets the first ShowRewardVideo or ShowInterstitialAd normally use AdMob.
        RequestRewardBasedVideo();
        RequestInterstitial();
    }
    
    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
        
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public bool HasRewardVideo()
    {
        // True if either network has a rewarded video ready; it does not say which network
        // ShowRewardVideo will pick.
        return this.rewardBasedVideo.IsLoaded() || Monetization.IsReady("rewardedVideo");
    }
    
    public bool ShowRewardVideo()
    {
        // AdMob is used when the roll is at or below AdMobRewardChance, its video is loaded and
        // the game runs outside the editor; the default chance of 1 always passes the roll, while
        // 0.3 sends about 70 percent of shows to Unity Ads.
        if(UnityEngine.Random.Range(0.0f, 1.0f) <= GameValues.AdMobRewardChance && this.rewardBasedVideo.IsLoaded() && !Application.isEditor)
        {
            Rewarded = false;
            InRewardVideo = true;
            this.rewardBasedVideo.Show();
            GameAnalytics.TrackCustomEvent("ShowAd", new Dictionary<string, object>() { { "type", "rewardedVideo" }, { "ad_source", "admob" } });
            return true;
        }
        
        // A missing AdMob video is requested again so a later call may find it loaded; this call
        // still goes on to try Unity Ads.
        if(!this.rewardBasedVideo.IsLoaded())
        {
            RequestRewardBasedVideo();
        }
        
        if(Monetization.IsReady("rewardedVideo"))
        {
            // If the placement content is not a ShowAdPlacementContent, the cast yields null and
            // the method returns false.
            ShowAdPlacementContent ad = Monetization.GetPlacementContent("rewardedVideo") as ShowAdPlacementContent;
            if (ad != null) {
                ad.Show(RewardAdFinished);
                Rewarded = false;
                InRewardVideo = true;
                GameAnalytics.TrackCustomEvent("ShowAd", new Dictionary<string, object>() { { "type", "rewardedVideo" }, { "ad_source", "unity" } });
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Unity Ads result callback: any result clears InRewardVideo, but only Finished counts as a
    /// reward and updates Player's pacing.
    /// </summary>
    void RewardAdFinished(ShowResult result)
    {
        InRewardVideo = false;
        if(result == ShowResult.Finished)
        {
            Player.Instance.OnRewardVideoShown();
            Rewarded = true;
        }
    }

    /// <summary>
    /// An AdMob close ends the video whether or not it was rewarded, and the next video is loaded
    /// right away.
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        InRewardVideo = false;
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// AdMob counterpart of RewardAdFinished: it records the view in Player and sets Rewarded,
    /// while the close handler clears InRewardVideo.
    /// </summary>
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Player.Instance.OnRewardVideoShown();
        Rewarded = true;
    }

    /// <summary>
    /// Clears InRewardVideo so callers polling it are not left waiting; no retry is issued here,
    /// because ShowRewardVideo requests again.
    /// </summary>
    private void HandleRewardBasedFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        InRewardVideo = false;
    }
    
    /// <summary>
    /// Builds a fresh InterstitialAd on every call and attaches HandleOnAdClosed to it, because the
    /// handler on the replaced object goes with it.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // The previous ad is destroyed before a new one is made.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleOnAdClosed;
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public bool HasInterstitialAd()
    {
        // Needs an ad from either network and Player's pacing rule to pass: no purchase, and
        // enough games and seconds since the last ad.
        return (this.interstitial.IsLoaded() || Monetization.IsReady("video")) && Player.Instance.ShouldShowVideoAd();
    }
    
    public bool ShowInterstitialAd()
    {
        // Pacing gates both networks; when it fails, nothing is shown and the method returns
        // false.
        if(Player.Instance.ShouldShowVideoAd())
        {
            if(UnityEngine.Random.Range(0.0f, 1.0f) <= GameValues.AdMobInterstitialChance && this.interstitial.IsLoaded() && !Application.isEditor)
            {
                this.interstitial.Show();
    			GameAnalytics.TrackCustomEvent("ShowAd", new Dictionary<string, object>() { { "type", "interstitial" }, { "ad_source", "admob" } });
                return true;
            }
            
            if(!this.interstitial.IsLoaded())
            {
                RequestInterstitial();
            }

            // The Unity fallback uses whatever content the video placement returns; a null cast
            // makes the method return false.
            ShowAdPlacementContent ad = Monetization.GetPlacementContent("video") as ShowAdPlacementContent;
            if (ad != null) {
                ad.Show(InterstitialAdFinished);
    			GameAnalytics.TrackCustomEvent("ShowAd", new Dictionary<string, object>() { { "type", "interstitial" }, { "ad_source", "unity" } });
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Counts the interstitial for pacing on Finished or Skipped; only Failed leaves the counters
    /// untouched.
    /// </summary>
    void InterstitialAdFinished(ShowResult result)
    {
        if(result != ShowResult.Failed)
        {
            Player.Instance.OnInterstitialShown();
        }
    }

    /// <summary>
    /// Resets pacing in the same way as InterstitialAdFinished, then replaces the used AdMob ad
    /// with a new load.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Player.Instance.OnInterstitialShown();
        // Close is a final event, we can request new ad.
        RequestInterstitial();
    }
    
    // Banners
    private void RequestBanner()
    {
        // At most one AdMob banner exists; HideBanner nulls it when the banner should be rebuilt.
        if(bannerView != null)
        {
            return;
        }
            
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
    
        // Reset before loading, so ShowBanner does not call Show on a banner whose load has not
        // completed.
        m_BannerLoaded = false;
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Register for ad events.
        this.bannerView.OnAdLoaded += this.OnBannerLoaded;
        
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }
    
    private void OnBannerLoaded(object sender, EventArgs args)
    {
        m_BannerLoaded = true;
		GameAnalytics.TrackCustomEvent("ShowBanner", new Dictionary<string, object>() { { "type", "banner" }, { "ad_source", "admob" } });
    }

    // AdMob/Unity Banners
    public bool ShowBanner()
    {
        // Banners need the remote ShowBanners switch and a player who has never made a purchase.
        if(GameValues.ShowBanners && !Player.Instance.MadePurchase())
        {
            if(UnityEngine.Random.Range(0.0f, 1.0f) <= GameValues.AdMobBannerChance)
            {
                // The AdMob path runs when its banner is loaded or not yet created: a missing
                // banner is requested and reported as shown, a loaded one is shown again, and a
                // banner still loading falls through to Unity.
                if(m_BannerLoaded || bannerView == null)
                {
                    if(this.bannerView == null)
                    {
                        RequestBanner();
                    }
                    else
                    {
                        bannerView.Show();
                    }
                    return true;
                }
            }
            
            // Reached when the AdMob roll fails or its banner is still loading.
            if(Advertisement.IsReady("banner"))
            {
                Advertisement.Banner.Show("banner");
				GameAnalytics.TrackCustomEvent("ShowBanner", new Dictionary<string, object>() { { "type", "banner" }, { "ad_source", "unity" } });
                return true;
            }
        }
        
        return false;
    }
    
    public void HideBanner()
    {
        // With the default BannerDestroyRate of 3, the first three calls only hide while the count
        // goes from 0 to 3, and the fourth call destroys both banners and resets the count.
        if(m_BannerHideCount == GameValues.BannerDestroyRate)
        {
            // Hide(true) destroys the Unity banner, so it is loaded again at once for the next
            // ShowBanner.
            Advertisement.Banner.Hide(true);
            Advertisement.Banner.Load("banner");
            m_BannerHideCount = 0;
            
            // Clean up banner, load again on next ad
            if(this.bannerView != null)
            {
                this.bannerView.Destroy();
                // Nulling the banner makes the next ShowBanner take the RequestBanner path.
                this.bannerView = null;
            }
        }
        else
        {
            // Hide(false) keeps the Unity banner for reuse.
            Advertisement.Banner.Hide(false);
            if(this.bannerView != null)
            {
                this.bannerView.Hide();
            }
            m_BannerHideCount++;
        }
    }
}
