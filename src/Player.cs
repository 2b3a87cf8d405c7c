/*
 * Keeps the player's persistent profile and the ad pacing state. The constructor sets the static
 * Instance and loads PlayerData from a binary file. It creates a fresh profile with a random A/B
 * value when the file is missing or fails to deserialize, resets the daily high score on a new
 * day, and upgrades old versions before saving. Game-over, ad and purchase events update profile
 * counters, while the games and time since the last ad live only in memory and feed
 * ShouldShowVideoAd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PlayFab.ClientModels;
using UnityEngine;

public class Player
{
	/// <summary>
	/// Set by the constructor, so the most recently built Player is the one that static callers
	/// see.
	/// </summary>
	public static Player Instance;
	
	/// <summary>
	/// Kept only in memory and not saved with the profile.
	/// </summary>
	public int SessionHighScore;
	
	/// <summary>
	/// Time of the last ad, or of construction; ShouldShowVideoAd measures elapsed seconds from it.
	/// </summary>
	private DateTime m_TimeSinceLastAd;
	/// <summary>
	/// Only interstitials reset this count; rewarded videos update the time but not the count.
	/// </summary>
	private int m_GamePlaysSinceLastAd;
	
	PlayerData m_PlayerData;
	
	public Player()
	{
		Instance = this;
		Load();
		// Because the clock starts at construction, a fresh session waits MinimalVideoAdSeconds
		// (60 by default) before any interstitial.
		m_TimeSinceLastAd = DateTime.Now;
	}
	
	public void Load()
	{
		if(File.Exists(Application.persistentDataPath + "/PlayerProfile.sav"))
		{
			FileStream file = new FileStream(Application.persistentDataPath + "/PlayerProfile.sav", FileMode.Open);
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				m_PlayerData = (PlayerData)bf.Deserialize(file);
			}
			catch(SerializationException e)
			{
				// On failure m_PlayerData stays null and the check below creates a new profile,
				// which overwrites the file when PatchPlayerData saves.
				GameAnalytics.TrackCustomEvent("load_profile_failed", new Dictionary<string, object>() { { "message", e.Message } });
			}
			file.Close();
		}
		else
		{
			m_PlayerData = new PlayerData();
			// Drawn once per new profile and saved, so a player keeps the same value across
			// sessions.
			m_PlayerData.ABRandom = UnityEngine.Random.Range(0.0f, 1.0f);
		}
		
		if(m_PlayerData == null)
		{
			m_PlayerData = new PlayerData();
			m_PlayerData.ABRandom = UnityEngine.Random.Range(0.0f, 1.0f);
		}
		
		if(m_PlayerData.DailyHighScoreDay != DateTime.Now.DayOfYear)
		{
			m_PlayerData.DailyHighScoreDay = DateTime.Now.DayOfYear;
			m_PlayerData.DailyHighScore = 0;
		}

		// PatchPlayerData also saves, so every load writes the profile back.
		PatchPlayerData();
	}
	
	public void Save()
	{
		FileStream file = new FileStream(Application.persistentDataPath + "/PlayerProfile.sav", FileMode.Create);
		BinaryFormatter bf = new BinaryFormatter();
		try
		{
			bf.Serialize(file, m_PlayerData);
		}
		catch(SerializationException e)
		{
			GameAnalytics.TrackCustomEvent("save_profile_failed", new Dictionary<string, object>() { { "message", e.Message } });
		}
		file.Close();
	}
	
	public void SendNewPlayerEvent()
	{
		GameAnalytics.TrackCustomEvent("NewPlayer", new Dictionary<string, object>() {
			{ "ab_random", m_PlayerData.ABRandom },
			{ "installer_name", Application.installerName },
			{ "platform", Application.platform },
			{ "system_language", Application.systemLanguage },
			{ "game_version", Application.version },
			{ "genuine", Application.genuineCheckAvailable ? Application.genuine : true },
			{ "device", SystemInfo.deviceModel },
			{ "operating_system", SystemInfo.operatingSystem }
		});
	}
	
	public PlayerData GetPlayerData()
	{
		return m_PlayerData;
	}
	
    public void OnGameOver(GameplayStats stats)
    {
        m_PlayerData.GamesPlayed++;
        m_GamePlaysSinceLastAd++;
        if(stats.Score > m_PlayerData.HighScore)
        {
            m_PlayerData.HighScore = stats.Score;
        }

        if(stats.Score > SessionHighScore)
        {
            SessionHighScore = stats.Score;
        }

		// Repeats Load's day check, so a session running past midnight starts a new daily high
		// score before the comparison.
		if(m_PlayerData.DailyHighScoreDay != DateTime.Now.DayOfYear)
		{
			m_PlayerData.DailyHighScoreDay = DateTime.Now.DayOfYear;
			m_PlayerData.DailyHighScore = 0;
		}
		if(stats.Score > m_PlayerData.DailyHighScore)
		{
            m_PlayerData.DailyHighScore = stats.Score;
        }
    }

	public void UpdateVirtualCurrencies(Dictionary<string, int> userVirtualCurrency, Dictionary<string, VirtualCurrencyRechargeTime> userVirtualCurrencyRechargeTimes)
	{
	}
	
	public void UpdateInventory(List<ItemInstance> userInventory)
	{
	}
	
    public bool ShouldShowVideoAd()
    {
        // With the defaults of 1 game and 60 seconds, the check passes after one game over once 60
        // seconds have passed since construction or the last ad; any purchase turns interstitials
        // off.
        return !m_PlayerData.MadePurchase && m_GamePlaysSinceLastAd >= GameValues.MinimalVideoAdGameplays && (DateTime.Now - m_TimeSinceLastAd).TotalSeconds >= GameValues.MinimalVideoAdSeconds;
    }
    
    public void OnInterstitialShown()
    {
        m_GamePlaysSinceLastAd = 0;
        m_TimeSinceLastAd = DateTime.Now;
        m_PlayerData.InterstitialsShown++;
    }
    
    public void OnRewardVideoShown()
    {
        m_TimeSinceLastAd = DateTime.Now;
        m_PlayerData.RewardVideosShown++;
    }
    
	public void AddCoins(int amount)
	{
		this.GetPlayerData().Coins += amount;
    }
	
	public int GetCoins()
	{
		return this.GetPlayerData().Coins;
	}
	
	/// <summary>
	/// Refuses rather than going negative: with 50 coins, RemoveCoins(80) returns false and leaves
	/// 50.
	/// </summary>
	public bool RemoveCoins(int amount)
	{
		if(this.GetPlayerData().Coins >= amount)
		{
			this.GetPlayerData().Coins -= amount;
			return true;
		}
		
		return false;
    }
	
	/// <summary>
	/// Linear search by key; null means the item was never stored.
	/// </summary>
	public InventoryItemState GetInventoryItemState(string itemKey)
	{
		foreach(InventoryItemState state in m_PlayerData.ItemInventory)
		{
			if(state.ItemKey == itemKey)
			{
				return state;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Get-or-create: a key is added only when not found, so repeated calls return the same state
	/// object.
	/// </summary>
	public InventoryItemState SaveNewInventoryItemState(string itemKey)
	{
		InventoryItemState state = this.GetInventoryItemState(itemKey);
		if(state == null)
		{
			state = new InventoryItemState(itemKey);
			m_PlayerData.ItemInventory.Add(state);
		}
		
		return state;
    }
	
    public void PatchPlayerData()
    {
		// A version-0 profile gets an empty Purchases list and becomes version 1.
		if(this.GetPlayerData().Version == 0)
        {
            this.GetPlayerData().Purchases = new List<string>();
            this.GetPlayerData().Version = this.GetPlayerData().Version + 1;
        }

		this.Save();
	}
	
	public void SetMadePurchase()
	{
		m_PlayerData.MadePurchase = true;
		// Saved at once so the purchase flag survives an abrupt exit.
		Save();
	}
	
	public bool MadePurchase()
	{
		return m_PlayerData.MadePurchase;
	}
}
