// Stand-in for the PlayFab client SDK's request and result models, with only the members the
// game uses. Part of the PlayFab stand-in (see PlayFabClientAPI.cs).
using System;
using System.Collections.Generic;

namespace PlayFab
{
    /// <summary>
    /// These codes are numbered from 0 in the order listed. The SDK gives its error codes fixed
    /// numbers, so casting one of these to int gives a different value than the SDK would.
    /// </summary>
    public enum PlayFabErrorCode { ConnectionError, NotAuthenticated, AccountNotFound, NameNotAvailable, UsernameNotAvailable, ItemNotFound }

    /// <summary>
    /// This stub keeps only the code. The SDK's error also carries a message, an HTTP status and
    /// per-field details.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
    }
}

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object> { }
}

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest { public string AndroidDevice, AndroidDeviceId; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

    public class GetPlayerCombinedInfoRequestParams { public bool GetTitleData, GetUserVirtualCurrency, GetUserReadOnlyData, GetUserData, GetUserInventory, GetPlayerProfile, GetPlayerStatistics; }
    public class GetPlayerCombinedInfoRequest { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class PlayerProfileModel { public string DisplayName; }
    public class GetPlayerCombinedInfoResultPayload { public PlayerProfileModel PlayerProfile; }
    public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }

    public class GetCatalogItemsRequest { }
    public class CatalogItem { public string ItemId; public Dictionary<string, uint> VirtualCurrencyPrices; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }

    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
    public class ScriptExecutionError { }
    public class ExecuteCloudScriptResult { public ScriptExecutionError Error; }

    public class PurchaseItemRequest { public string ItemId, VirtualCurrency; public int Price; }
    public class PurchaseItemResult { }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

    public class WriteClientPlayerEventRequest { public Dictionary<string, object> Body; public string EventName; }
    public class WriteEventResponse { }

    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }

    public class VirtualCurrencyRechargeTime { }
    public class ItemInstance { }
}
