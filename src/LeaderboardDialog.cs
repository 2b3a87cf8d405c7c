/*
 * Displays a PlayFab leaderboard for either the daily or the all-time statistic, filling a fixed
 * pool of row objects. A load first fetches the top three, then up to twenty rows around the
 * player, and appends both into the pool. Rows are revealed only after the second request
 * succeeds. m_Loading blocks overlapping loads. Any error, or a client that isn't logged in,
 * clears the rows and shows the connection-error panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab;

public class LeaderboardDialog : Dialog
{
    public Button DailyButton;
    public Button AllTimeButton;

    public LeaderboardScoreEntry EntryPrefab;

    public Image LoadingIndicator;

    public GameObject ConnectionError;

    /// <summary>
    /// Statistic name sent with both requests; the load method of the chosen tab sets it.
    /// </summary>
    private string currentStatistic = "none";

    private List<LeaderboardScoreEntry> m_Entries = new List<LeaderboardScoreEntry>();

    /// <summary>
    /// Number of pool slots filled by the current load; AddEntry writes at this index and then
    /// advances it.
    /// </summary>
    private int m_EntryCount;

    private bool m_Loading;

    public override void Awake()
    {
        base.Awake();

        // The pool is the template row plus 25 clones under the same parent, giving 26 slots. That
        // is enough for 3 top rows plus at most 20 rows around the player.
        m_Entries.Add(EntryPrefab);

        int amount = 25;

        for(int i = 0; i < amount; i++)
        {
            m_Entries.Add(GameObject.Instantiate(EntryPrefab.gameObject, EntryPrefab.transform.parent).GetComponent<LeaderboardScoreEntry>());
        }
    }

    private void Update()
    {
        // Spins the indicator at 500 degrees per second, whether or not it is shown.
        LoadingIndicator.transform.Rotate(new Vector3(0.0f, 0.0f, -500.0f) * Time.deltaTime);
    }

    public override void OpenDialog()
    {
        base.OpenDialog();

        // A reopen while a request is in flight lets that load finish instead of starting a
        // second one into the same pool.
        if (!m_Loading)
        {
            ResetEntries();

            LoadDailyScores();
        }

        Base.AdManager.HideBanner();
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();

        Base.AdManager.ShowBanner();
    }

    /// <summary>
    /// Hides every row. Filled rows stay hidden until ShowEntries, so the top three never appear on
    /// their own.
    /// </summary>
    private void ResetEntries()
    {
        foreach (var item in m_Entries)
        {
            item.gameObject.SetActive(false);
        }

        m_EntryCount = 0;
    }

    private void ShowEntries()
    {
        m_Loading = false;

        LoadingIndicator.gameObject.SetActive(false);

        for (int i = 0; i < m_EntryCount; i++)
        {
            m_Entries[i].gameObject.SetActive(true);
        }
    }

    public void LoadDailyScores()
    {
        if(!m_Loading)
        {
            m_Loading = true;
            LoadingIndicator.gameObject.SetActive(true);
            ConnectionError.SetActive(false);

            // The active tab's button is disabled so only the other tab can start the next load.
            DailyButton.interactable = false;
            AllTimeButton.interactable = true;

            currentStatistic = "Daily Highscores";

            ResetEntries();

            LoadTop3();
        }
    }

    public void LoadAllTimeScores()
    {
        if (!m_Loading)
        {
            m_Loading = true;
            LoadingIndicator.gameObject.SetActive(true);
            ConnectionError.SetActive(false);

            DailyButton.interactable = true;
            AllTimeButton.interactable = false;

            currentStatistic = "All Time Highscores";
            
            ResetEntries();

            LoadTop3();
        }
    }

    private void LoadTop3()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            GetLeaderboardRequest request = new GetLeaderboardRequest();

            request.StartPosition = 0;
            request.MaxResultsCount = 3;
            request.StatisticName = currentStatistic;

            PlayFabClientAPI.GetLeaderboard(request, GetLeaderboardResult, OnError);
        }
        else
        {
            // Without a login, the error panel shows at once and a login is started for a later
            // attempt.
            OnError(null);
            PlayFabManager.Login();
        }
    }

    private void LoadPlayerScore()
    {
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest();

        request.MaxResultsCount = 20;
        request.StatisticName = currentStatistic;

        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, GetLeaderboardAroundPlayerResult, OnError);
    }

    private void GetLeaderboardResult(GetLeaderboardResult result)
    {
        foreach (var entry in result.Leaderboard)
        {
            AddEntry(entry);
        }

        // Chained so rows keep rank order: the top three first, then the player's neighbourhood.
        LoadPlayerScore();
    }

    private void GetLeaderboardAroundPlayerResult(GetLeaderboardAroundPlayerResult result)
    {
        foreach (var entry in result.Leaderboard)
        {
            // Positions 0 to 2 were already added by the top-three request, so they are skipped
            // here. For example, if the player is at position 4, any rows 0 to 2 returned around
            // them are dropped.
            if(entry.Position > 2)
                AddEntry(entry);
        }

        ShowEntries();
    }

    private void AddEntry(PlayerLeaderboardEntry entry)
    {
        // Positions are zero-based, so position 0 is shown as 1.
        m_Entries[m_EntryCount].Position.text = (entry.Position + 1).ToString();
        m_Entries[m_EntryCount].Name.text = entry.DisplayName ?? string.Empty;
        m_Entries[m_EntryCount].Score.text = entry.StatValue.ToString();

        // Colour and cup are set on every call because pool slots keep whatever an earlier load
        // gave them.
        if(entry.PlayFabId == PlayFabManager.PlayFabId)
        {
            m_Entries[m_EntryCount].Background.color = m_Entries[m_EntryCount].PlayerColor;
        }
        else
        {
            m_Entries[m_EntryCount].Background.color = m_Entries[m_EntryCount].NormalColor;
        }

        switch (entry.Position)
        {
            case 0:
                m_Entries[m_EntryCount].Cup.enabled = true;
                m_Entries[m_EntryCount].Cup.color = m_Entries[m_EntryCount].FirstPlaceColor;
                break;

            case 1:
                m_Entries[m_EntryCount].Cup.enabled = true;
                m_Entries[m_EntryCount].Cup.color = m_Entries[m_EntryCount].SecondPlaceColor;
                break;

            case 2:
                m_Entries[m_EntryCount].Cup.enabled = true;
                m_Entries[m_EntryCount].Cup.color = m_Entries[m_EntryCount].ThirdPlaceColor;
                break;

            default:
                m_Entries[m_EntryCount].Cup.enabled = false;
                break;
        }

        m_EntryCount++;
    }

    private void OnError(PlayFabError error)
    {
        // Clears the partly filled rows and ends the load so a tab can start another.
        ResetEntries();

        m_Loading = false;

        LoadingIndicator.gameObject.SetActive(false);
        ConnectionError.SetActive(true);
    }
}
