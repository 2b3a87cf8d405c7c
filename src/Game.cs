/*
 * Scene-level controller for a round's lifecycle. Awake makes sure Base is initialized and
 * requests the leaderboard around the player. GameOver records stats, logs analytics, posts
 * positive scores, may show an interstitial and then restarts, which can open the rating dialog. A
 * posted score triggers a leaderboard refresh one second later, and each result updates the score
 * cards and, outside play, raises the rank indicator if the rank improved.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class Game : MonoBehaviour 
{
	public static Game Instance;
	
	/// <summary>
	/// Starts at int.MaxValue so that any rank found on the leaderboard counts as an improvement.
	/// </summary>
	[HideInInspector]
	public int PlayerRank = int.MaxValue;
	
	private List<PlayerLeaderboardEntry> m_LeaderboardList;

	private void Awake()
	{
		// Must run before anything reads Player.Instance or Base.AdManager.
		Base.Initialize();
		
		Instance = this;
		GetLeaderboardAroundPlayer();
	}

	public void StartGame()
	{
		GameMenu.Instance.SetGameMode();

		GameAnalytics.TrackCustomEvent("StartGame");
	}
	
	public void GameOver(GameplayStats stats)
	{
		Player.Instance.OnGameOver(stats);

		// time_spend is in whole seconds from the GameplayStats construction; for example, 95.7
		// seconds is logged as 95.
		GameAnalytics.TrackCustomEvent("GameOver", new Dictionary<string, object>() { { "score", stats.Score }, { "games_played", Player.Instance.GetPlayerData().GamesPlayed }, { "second_chance", stats.SecondChance }, { "time_spend", (int)((DateTime.Now - stats.StartTime).TotalSeconds) } });
		
		if(stats.Score > 0)
		{
			PlayFabManager.PostScore(stats.Score, OnScorePosted);
		}
		
		if(Base.AdManager.HasInterstitialAd())
		{
			Base.AdManager.ShowInterstitialAd();
			// The restart follows half a second after the show call; the result of
			// ShowInterstitialAd is not checked, so the delay also happens when no ad started.
			DOTween.Sequence().AppendInterval(0.5f).AppendCallback(RestartGame);
		}
		else
		{
			RestartGame();    
		}
	}
	
	public void RestartGame()
    {
        CheckRating();

        GameMenu.Instance.SetMenuMode();
        GamePlay.Instance.Restart();
		PlayFabManager.Login();
	}
	
	public void SecondChance()
	{
		Base.AdManager.ShowBanner();

		GamePlay.Instance.Continue();
	}
	
	/// <summary>
	/// Opens the rating dialog once GamesPlayed reaches RatingGameplays (10 by default) while
	/// RatingShown is false; RestartGame ignores the return value.
	/// </summary>
	private bool CheckRating()
	{
		if(!Player.Instance.GetPlayerData().RatingShown)
		{
			if(Player.Instance.GetPlayerData().GamesPlayed >= GameValues.RatingGameplays)
			{
				GameMenu.Instance.RatingDialog.OpenDialog();
				return true;
			}
		}
		
		return false;
	}

	public void Share(string subject, string body)
	{
		// Builds an ACTION_SEND text intent through the Android JNI bridge and starts it, wrapped
		// in a chooser, from Unity's current activity.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", jChooser);
	}
	
	private void OnScorePosted(UpdatePlayerStatisticsResult result)
	{
		// Refreshes the leaderboard one second after the score post succeeds, using a DOTween
		// sequence as the timer.
		DOTween.Sequence().AppendInterval(1.0f).AppendCallback(GetLeaderboardAroundPlayer);
	}
	
	private void GetLeaderboardAroundPlayer()
	{
		// Does nothing when not logged in; no retry is scheduled here.
		if(PlayFabClientAPI.IsClientLoggedIn())
		{
			var request = new GetLeaderboardAroundPlayerRequest
			{
				StatisticName = "Daily Highscores",
				MaxResultsCount = 50
			};
			PlayFabClientAPI.GetLeaderboardAroundPlayer(request, OnLeaderboardResult, PlayFabManager.OnPlayFabError);
		}
	}
	
	private void OnLeaderboardResult(GetLeaderboardAroundPlayerResult result)
	{
		m_LeaderboardList = result.Leaderboard;
		GameMenu.Instance.GamePlayScoreCards.SetLeaderboard(m_LeaderboardList);
		
		int newRank = PlayerRank;
		// Positions are zero-based, so the entry at position 0 becomes rank 1; the player's entry
		// is skipped when its StatValue is 0.
		foreach(PlayerLeaderboardEntry entry in m_LeaderboardList)
		{
			if(entry.PlayFabId == PlayFabManager.PlayFabId && entry.StatValue > 0)
			{
				newRank = entry.Position + 1;
				break;
			}
		}
		
		// The rank only improves: with PlayerRank 12 and the player's entry at position 4, newRank
		// is 5 and the indicator shows, while a worse rank or a result during play leaves
		// PlayerRank unchanged.
		if(newRank < PlayerRank && !GamePlay.Instance.IsPlaying())
		{
			PlayerRank = newRank;
			GameMenu.Instance.ShowRankIndicator();
		}
	}
}
