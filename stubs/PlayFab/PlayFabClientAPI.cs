// Stand-in for the game's PlayFab server, doing the work the game shows: accounts by Android device
// id, display names, statistics kept at their highest value, leaderboards, server time and events.
// The state is kept in a JSON file named by CLIMB_PLAYFAB_DATA (default playfab.json), so runs with
// other device ids share it; CLIMB_PLAYFAB_OFFLINE=1 makes every call fail as with no connection.
// Callbacks run on the main thread on a later frame, never inside the call. Not PlayFab's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId { get; set; }
            public string DeviceId { get; set; }
            public string DisplayName { get; set; }
        }

        class State
        {
            public List<Account> Accounts { get; set; } = new List<Account>();
            public Dictionary<string, Dictionary<string, int>> Statistics { get; set; } = new Dictionary<string, Dictionary<string, int>>();
            public List<string> Events { get; set; } = new List<string>();
        }

        class ServerError : Exception
        {
            public readonly PlayFabErrorCode Code;
            public ServerError(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        static string s_PlayFabId;

        static string DataFile
        {
            get { return Environment.GetEnvironmentVariable("CLIMB_PLAYFAB_DATA") is string s && s != "" ? s : "playfab.json"; }
        }

        /// <summary>
        /// customData and extraHeaders are ignored throughout this stub, and results carry no
        /// CustomData. The SDK hands customData back on each result.
        /// </summary>
        static void Call<TResult>(Func<State, TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, bool needsLogin = true)
        {
            Engine.NextFrame(() =>
            {
                TResult result;
                try
                {
                    if (Environment.GetEnvironmentVariable("CLIMB_PLAYFAB_OFFLINE") == "1")
                        throw new ServerError(PlayFabErrorCode.ConnectionError, "Cannot reach the server");
                    if (needsLogin && s_PlayFabId == null)
                        throw new ServerError(PlayFabErrorCode.NotAuthenticated, "Not logged in");
                    State state = File.Exists(DataFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(DataFile)) : new State();
                    result = work(state);
                    File.WriteAllText(DataFile, JsonSerializer.Serialize(state));
                }
                catch (ServerError e)
                {
                    Debug.Log("PlayFab: " + e.Code + ": " + e.Message);
                    errorCallback?.Invoke(new PlayFabError { Error = e.Code });
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }

        public static bool IsClientLoggedIn() { return s_PlayFabId != null; }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state =>
            {
                Account account = state.Accounts.FirstOrDefault(a => a.DeviceId == request.AndroidDeviceId);
                bool created = account == null;
                if (created)
                {
                    if (request.CreateAccount != true) throw new ServerError(PlayFabErrorCode.AccountNotFound, "No account for this device");
                    account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), DeviceId = request.AndroidDeviceId };
                    state.Accounts.Add(account);
                }
                s_PlayFabId = account.PlayFabId;
                return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
            }, resultCallback, errorCallback, false);
        }

        static Account Me(State state) { return state.Accounts.First(a => a.PlayFabId == s_PlayFabId); }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state => new GetPlayerCombinedInfoResult
            {
                InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                {
                    PlayerProfile = new PlayerProfileModel { DisplayName = Me(state).DisplayName ?? string.Empty }
                }
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The time comes from this machine's clock, not from a server.
            Call(state => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The catalog is always empty here. PlayFab returns the title's configured catalog.
            Call(state => new GetCatalogItemsResult { Catalog = new List<CatalogItem>() }, resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Every call reports a script error here, because Error is always set. PlayFab sets
            // Error only when the cloud script actually fails.
            Call(state => new ExecuteCloudScriptResult { Error = new ScriptExecutionError() }, resultCallback, errorCallback);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Every purchase fails with ItemNotFound, whatever the item or price. PlayFab charges
            // the virtual currency and grants the item when the request matches the catalog.
            Call<PurchaseItemResult>(state => throw new ServerError(PlayFabErrorCode.ItemNotFound, "The catalog has no item " + request.ItemId), resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state =>
            {
                if (state.Accounts.Any(a => a.DisplayName == request.DisplayName && a.PlayFabId != s_PlayFabId))
                    throw new ServerError(PlayFabErrorCode.NameNotAvailable, "Name not available");
                Me(state).DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
            }, resultCallback, errorCallback);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state =>
            {
                state.Events.Add(s_PlayFabId + " " + request.EventName);
                return new WriteEventResponse();
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state =>
            {
                foreach (StatisticUpdate update in request.Statistics)
                {
                    if (!state.Statistics.TryGetValue(update.StatisticName, out var values))
                        state.Statistics[update.StatisticName] = values = new Dictionary<string, int>();
                    // The highest value is always kept. PlayFab applies each statistic's
                    // configured aggregation method, which is Last by default, so a lower score
                    // would replace a higher one there.
                    values[s_PlayFabId] = Math.Max(values.TryGetValue(s_PlayFabId, out int old) ? old : int.MinValue, update.Value);
                }
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>Everyone with a value, high to low, with 0-based positions.</summary>
        static List<PlayerLeaderboardEntry> Ranking(State state, string statistic)
        {
            state.Statistics.TryGetValue(statistic ?? string.Empty, out var values);
            return (values ?? new Dictionary<string, int>()).OrderByDescending(v => v.Value)
                .Select((v, i) => new PlayerLeaderboardEntry { PlayFabId = v.Key, StatValue = v.Value, Position = i, DisplayName = state.Accounts.FirstOrDefault(a => a.PlayFabId == v.Key)?.DisplayName })
                .ToList();
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state => new GetLeaderboardResult
            {
                Leaderboard = Ranking(state, request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList()
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(state =>
            {
                List<PlayerLeaderboardEntry> ranking = Ranking(state, request.StatisticName);
                int index = ranking.FindIndex(e => e.PlayFabId == s_PlayFabId);
                if (index < 0)
                {
                    index = ranking.Count;
                    ranking.Add(new PlayerLeaderboardEntry { PlayFabId = s_PlayFabId, DisplayName = Me(state).DisplayName, Position = index });
                }
                int count = request.MaxResultsCount ?? 10;
                int start = Math.Max(0, Math.Min(index - count / 2, ranking.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(count).ToList() };
            }, resultCallback, errorCallback);
        }
    }
}
