/*
 * Static wrapper around the PlayFab client API. Login signs in with the Android device id and, on
 * success, posts any stored scores and starts SyncAllData, which fills static fields with the
 * server time, player profile data and the item catalog. GetServerTime, Synced, ItemCatalog and
 * the catalog lookups return meaningful data only after their request has answered. Failed
 * requests go to OnPlayFabError. Score, event, purchase and name calls do not wait for the result,
 * and several are skipped while logged out.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Events;

public class PlayFabManager
{
	/// <summary>
	/// GetRandomName joins one entry from this array and one from m_LastNames with no separator, so
	/// Heroic and Owl give HeroicOwl.
	/// </summary>
	static string[] m_FirstNames = { "Heroic", "Stinky", "Merciless", "Underdog", "Pretentious", "Enchanted", "Mistaken", "Crystal", "Gnarly", "Undercover",
	"Glorious", "Immortal", "Fragrant", "Old", "Tough", "Young", "Pretty", "Handsome", "Holy", "Cursed", "Poisoned", "Poor", "Rich", "Dirty", "Clean",
	"Selfish", "Scary", "Friendly", "Evil", "Singing", "Jolly", "Brutal", "Powerfull", "Mighty", "Spotless", "Funny", "Silly", "Angry", "Giant",
	"Small", "Strong", "Weak", "fast", "slow", "Mountain", "Forrest", "Swamp", "Dessert", "Eternal" };
	static string[] m_LastNames = { "Spider", "Owl", "Bear", "Wolf", "Knight", "Hero", "Archer", "Bully", "Wizard", "Mage", "Princess", "King", "Prince",
	"Queen", "Beggar", "Dog", "Cat", "Viking", "Chieftain", "Ninja", "Pirate", "Giant", "Thief", "Assasin", "Bandid", "Peasant", "Farmer", "Alchemist",
	"Shopkeeper", "Maid", "Skeleton", "Undead", "Zombie", "Ghost", "Shaman", "Priest", "Warlock", "Mummy", "Witch", "Toad", "Troll", "Gnome", "Bard",
	"Wanderer", "Explorer", "Rat", "Joker", "Sheep", "Ranger", "Chef", "Dancer", "Survivor" };

	/// <summary>
	/// Invoked with true after a successful login and false after a failed one. It is not raised
	/// when Login is called while already logged in.
	/// </summary>
	public static Action<bool> OnLogin;
	public static Action OnDataSynced;

	/// <summary>
	/// Only ProcessData sets this, once the combined player info arrives. GetServerTime also
	/// requires it before it trusts the synced clock.
	/// </summary>
	static bool m_Synced = false;
	public static bool Synced { get { return m_Synced; } }

	public static PlayFab.Json.JsonObject GlobalData;
	public static List<CatalogItem> ItemCatalog;

	public static string PlayFabId;
	static GetPlayerCombinedInfoResultPayload m_CombinedInfo;

	static DateTime m_SyncedServerTime; // holds the server time when GetTime was requested
	static float m_RealTimeSinceStartOnSync; // Time.realtimeSinceStartup at the moment the server time was fetched. necesseary to calculate current server time as time passes

    public static void OnPlayFabError(PlayFabError error)
    {
		ShowConnectionError();
    }

	static void ShowConnectionError()
	{
	}

	#region LOGIN / SYNC
	public static void Login()
	{
		// Once the client is logged in, further calls do nothing.
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			var request = new LoginWithAndroidDeviceIDRequest
			{
				AndroidDevice = SystemInfo.deviceModel,
				AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
				CreateAccount = true
			};
			// With CreateAccount set, the first login from a new device id creates the account,
			// and OnLoginSuccess sees this through NewlyCreated.
			PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
		}
	}

	static void OnLoginSuccess(LoginResult result)
	{
		// Listeners run before PlayFabId is assigned below, so during this call they still see the
		// previous value.
		if (OnLogin != null)
		{
			OnLogin(true);
		}

		// A fresh account gets a random display name and receives the locally stored high score.
		if (result.NewlyCreated)
		{
			UpdateDisplayName(GetRandomName());
			if (Player.Instance.GetPlayerData().HighScore > 0)
			{
				PostScore(Player.Instance.GetPlayerData().HighScore);
			}
		}

		// post session score when loging in
		if (Player.Instance.SessionHighScore > 0)
		{
			PostScore(Player.Instance.SessionHighScore);
		}

		PlayFabId = result.PlayFabId;

		SyncAllData();
	}

	static void OnLoginFailure(PlayFabError error)
	{
		if (OnLogin != null)
		{
			OnLogin(false);
		}

		OnPlayFabError(error);
	}

	/// <summary>
	/// The three requests run in parallel and may answer in any order. Only SyncCombinedData sets
	/// Synced, so the time and the catalog can land before or after OnDataSynced fires.
	/// </summary>
	public static void SyncAllData()
	{
		SyncServerTime();
		SyncCombinedData();
		SyncItemCatalog();
	}

	static void SyncCombinedData()
	{
		// The profile is requested because ProcessData checks its display name.
		GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest
		{
			InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
			{
				GetTitleData = false,
				GetUserVirtualCurrency = false,
				GetUserReadOnlyData = false,
				GetUserData = true,
				GetUserInventory = false,
				GetPlayerProfile = true,
				GetPlayerStatistics = true,
			}
		};
		PlayFabClientAPI.GetPlayerCombinedInfo(request, ProcessData, OnPlayFabError);
	}

	static void ProcessData(GetPlayerCombinedInfoResult result)
	{
		m_CombinedInfo = result.InfoResultPayload;
		// A missing payload leaves Synced false and does not raise OnDataSynced.
		if (m_CombinedInfo == null)
		{
			Debug.Log("No Payload!");
			return;
		}

		// An account still without a display name gets a random one on every sync until an update
		// succeeds.
		if (string.IsNullOrEmpty(m_CombinedInfo.PlayerProfile.DisplayName))
		{
			UpdateDisplayName(GetRandomName());
		}

		m_Synced = true;

		if(OnDataSynced != null)
        {
			OnDataSynced();
        }
	}

	static void SyncServerTime()
	{
		PlayFabClientAPI.GetTime(new GetTimeRequest(), (GetTimeResult result) =>
		{
			m_SyncedServerTime = result.Time;
			m_RealTimeSinceStartOnSync = Time.realtimeSinceStartup;
		}, (PlayFabError error) =>
		{
			OnPlayFabError(error);
		});
	}

	public static DateTime GetServerTime()
	{
		// The synced clock is used only after both the combined data and the time request have
		// answered. Until then the device's UTC clock is returned.
		if (m_Synced && m_SyncedServerTime != default(DateTime))
		{
			// The real time elapsed since the time sync is added to the server timestamp. For
			// example, if the sync happened at 100 s with 12:00:00, a call at 130.5 s returns
			// 12:00:30.5. Time.timeScale does not affect this value.
			float delta = Time.realtimeSinceStartup - m_RealTimeSinceStartOnSync;
			return m_SyncedServerTime.AddSeconds(delta);
		}
		else
		{
			return System.DateTime.UtcNow;
		}
	}

	static void SyncItemCatalog()
	{
		PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), (GetCatalogItemsResult result) =>
		{
			// GetCatalogItem, GetItemPrice and PurchaseItem read this list, so it must be filled
			// before they are called.
			ItemCatalog = result.Catalog;
		}, (PlayFabError error) =>
		{
			OnPlayFabError(error);
		});
	}
	#endregion

	#region CloudScripts		
	public static void ExecuteCloudScript(string function, Dictionary<string, object> parameters)
    {
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
		{
			FunctionName = function,
			FunctionParameter = parameters,
		};
		PlayFabClientAPI.ExecuteCloudScript(request, CloudScriptResult, OnPlayFabError);
	}

	static void CloudScriptResult(ExecuteCloudScriptResult result)
	{
		// Errors inside the script arrive in the Error field of a successful result, separately
		// from request failures, which go to OnPlayFabError.
		if (result.Error != null)
		{
			ShowConnectionError();
		}
	}
	#endregion

	#region Item Purchasing
	/// <summary>
	/// Returns the catalog item based on the Id
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	public static CatalogItem GetCatalogItem(string itemId)
    {
        // Linear search of the synced catalog. Returns null when no item has this id.
        foreach(CatalogItem c in ItemCatalog)
        {
			if(c.ItemId == itemId)
				return c;
        }
		return null;
    }

	/// <summary>
	/// returns the asking price of the item with passed in itemid
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	public static int GetItemPrice(string itemId)
    {
        foreach (CatalogItem c in ItemCatalog)
        {
			// Reads the price under the same currency code that PurchaseItem sends and truncates
			// it to int. An unknown id yields 0.
			if (c.ItemId == itemId)
				return (int)c.VirtualCurrencyPrices["CN"];
		}
		return 0;
	}

	public static void PurchaseItem(string itemId)
    {
		PurchaseItemRequest request = new PurchaseItemRequest()
		{
			ItemId = itemId,
			Price = GetItemPrice(itemId),
			VirtualCurrency = "CN"
		};
		// No success callback is attached, so only failures are reported.
		PlayFabClientAPI.PurchaseItem(request, null, OnPlayFabError);
	}
	#endregion

	public static void SetDisplayName(string name)
    {
		UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest
		{
			DisplayName = name
		};
		PlayFabClientAPI.UpdateUserTitleDisplayName(request, null, OnPlayFabError);
	}

	public static void SendEvent(string eventName, Dictionary<string, object> parameters)
    {
		// Events sent while logged out are dropped, not queued.
		if(PlayFabClientAPI.IsClientLoggedIn())
        {
			WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest
			{
				Body = parameters,
				EventName = eventName
			};

			PlayFabClientAPI.WritePlayerEvent(request, null, OnPlayFabError);
		}
    }

	public static void PostScore(int score, Action<UpdatePlayerStatisticsResult> callback = null)
	{
		if (PlayFabClientAPI.IsClientLoggedIn())
		{
			List<StatisticUpdate> statistics = new List<StatisticUpdate>();
			// The same score goes to both statistics in one request. The optional callback
			// receives the server's result.
			statistics.Add(new StatisticUpdate { StatisticName = "All Time Highscores", Value = score });
			statistics.Add(new StatisticUpdate { StatisticName = "Daily Highscores", Value = score });
			
			PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
            {
				Statistics = statistics
			},
			callback, OnPlayFabError);
		}
	}

	/// <summary>
	/// resultName receives the name the server accepted, which differs from name after a retry.
	/// </summary>
	public static void UpdateDisplayName(string name, Action<string> resultName = null)
	{
		PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest()
		{
			DisplayName = name
		},
		(result) =>
        {
			if(resultName != null)
            {
				resultName(result.DisplayName);
            }
        },
		(error) =>
        {
			// A taken name triggers a retry with a new random name, passing resultName along. The
			// error still reaches OnPlayFabError. Retries continue until a free name is accepted
			// or a different error occurs.
			if (error.Error == PlayFabErrorCode.NameNotAvailable || error.Error == PlayFabErrorCode.UsernameNotAvailable)
            {
				UpdateDisplayName(GetRandomName(), resultName);
            }
			OnPlayFabError(error);
        },
		null, null);
	}

	public static string GetRandomName()
    {
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length - 1.
		string name = m_FirstNames[UnityEngine.Random.Range(0, m_FirstNames.Length)];
		name += m_LastNames[UnityEngine.Random.Range(0, m_LastNames.Length)];
		return name;
	}
}
