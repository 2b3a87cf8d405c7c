/*
 * Holds tuning values as static fields with built-in defaults, which Unity Remote Settings later
 * overwrite. InitRemoteValues only subscribes to the Completed event; each time the event fires,
 * the handler reads its keys with the same defaults as the fields. So a missing key restores the
 * default rather than keeping an earlier value. The ScriptableObject Instance lazily loads a
 * GameValues asset from Resources and is separate from the static fields.
 */
using UnityEngine;

public class GameValues : ScriptableObject
{
    /// <summary>
    /// Read remotely with GetInt, so remote overrides are whole seconds.
    /// </summary>
    public static float SecondChanceTime = 6.0f;
    
    /// <summary>
    /// Both thresholds must be met before an interstitial is allowed; see Player.ShouldShowVideoAd.
    /// </summary>
    public static int MinimalVideoAdGameplays = 1;
    public static int MinimalVideoAdSeconds = 60;
    
    /// <summary>
    /// False by default, so banners stay off until remote settings turn them on.
    /// </summary>
    public static bool ShowBanners;
    /// <summary>
    /// Number of HideBanner calls that only hide before the next call destroys and reloads the
    /// banners.
    /// </summary>
    public static int BannerDestroyRate = 3;
    
    public static string UpsellTerm = "MORE_GAMES";
    public static string UpsellLink = "https://play.google.com/store/apps/developer?id=Brivetra";
    public static float UpsellChance = 0.5f;
    public static bool ShowUpsell;
    public static bool ShowShareButton = true;
    
    public static int RatingGameplays = 10;
    
    public static string NewsMessage = string.Empty;

    public static float GlobalPriceMultiplier = 1;
    
    /// <summary>
    /// Probabilities from 0 to 1, compared against a uniform roll; 1 always prefers AdMob when it
    /// has an ad, and 0 prefers it only on a roll of exactly 0.
    /// </summary>
    public static float AdMobRewardChance = 1;
    public static float AdMobInterstitialChance = 1;
    public static float AdMobBannerChance = 1;
    
    public static int TutorialScore = 200;
    public static int TutorialSteps = 3;
    public static int TutorialLayerScore = 500;
    public static int EasyLevelLayers = 4;
    
    private static GameValues instance = null;

    public static GameValues Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed asset as false, so in that case the asset
            // is loaded again.
            if(instance) return instance;
            instance = Resources.Load<GameValues>("GameValues");

            return instance;
        }
    }
    
    public static void InitRemoteValues()
    {
        RemoteSettings.Completed += RemoteSettingsUpdateCompleted;
    }
	
	/// <summary>
	/// The parameters are ignored: values are read again whether or not the server answered or
	/// anything changed.
	/// </summary>
	private static void RemoteSettingsUpdateCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
	{
        SecondChanceTime = RemoteSettings.GetInt("SecondChanceTime", 6);

        MinimalVideoAdGameplays = RemoteSettings.GetInt("MinimalVideoAdGameplays", 1);
        MinimalVideoAdSeconds = RemoteSettings.GetInt("MinimalVideoAdSeconds", 60);

        ShowBanners = RemoteSettings.GetBool("ShowBanners", false);
        BannerDestroyRate = RemoteSettings.GetInt("BannerDestroyRate", 3);

        ShowUpsell = RemoteSettings.GetBool("ShowUpsell", false);
        UpsellTerm = RemoteSettings.GetString("UpsellTerm", "MORE_GAMES");
		UpsellLink = RemoteSettings.GetString("UpsellLink", "https://play.google.com/store/apps/developer?id=Brivetra");
		UpsellChance = RemoteSettings.GetFloat("UpsellChance", 0.5f);
		ShowShareButton = RemoteSettings.GetBool("ShowShareButton", true);

		RatingGameplays = RemoteSettings.GetInt("RatingGameplays", 10);
        
		NewsMessage = RemoteSettings.GetString("NewsMessage", string.Empty);

        GlobalPriceMultiplier = RemoteSettings.GetFloat("GlobalPriceMultiplier", 1.0f);

        AdMobRewardChance = RemoteSettings.GetFloat("AdMobRewardChance", 1.0f);
        AdMobInterstitialChance = RemoteSettings.GetFloat("AdMobInterstitialChance", 1.0f);
        AdMobBannerChance = RemoteSettings.GetFloat("AdMobBannerChance", 1.0f);
        
        TutorialScore = RemoteSettings.GetInt("TutorialScore", 200);
        TutorialSteps = RemoteSettings.GetInt("TutorialSteps", 3);
        
        EasyLevelLayers = RemoteSettings.GetInt("EasyLevelLayers", 4);
	}
}
