/*
 * Keeps a pool of 30 score cards that mark leaderboard scores during play. SetLeaderboard fills
 * cards from a leaderboard list, and ShowCards or HideCards toggle them. m_Showing starts true, so
 * the HideCards call in Start really deactivates the freshly cloned pool.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;

public class GamePlayScoreCards : MonoBehaviour
{
	public ScoreCard ScoreCardTemplate;

	private List<ScoreCard> m_ScoreCards = new List<ScoreCard>();
	private List<PlayerLeaderboardEntry> m_Leaderboard;

	private int m_UsedCardsCount;
	private bool m_Showing = true;

	// Use this for initialization
	void Start ()
	{
		for (int i=0; i<30; i++)
		{
			ScoreCard card = Instantiate(ScoreCardTemplate.gameObject, transform).GetComponent<ScoreCard>();
			m_ScoreCards.Add(card);
		}

		HideCards();
		ScoreCardTemplate.gameObject.SetActive(false);
	}
	
	public void HideCards()
	{
		if (m_Showing)
		{
			for (int i=0; i<m_ScoreCards.Count; i++)
				m_ScoreCards[i].gameObject.SetActive(false);

			m_Showing = false;
		}
	}

	public void ShowCards()
	{
		// Cards appear only after a leaderboard has been set; only the first m_UsedCardsCount
		// cards are used.
		if (!m_Showing && m_Leaderboard != null)
		{
			for (int i=0; i<m_UsedCardsCount; i++)
			{
				m_ScoreCards[i].gameObject.SetActive(true);
				m_ScoreCards[i].Show();
			}

			m_Showing = true;
		}
	}

	public void SetLeaderboard(List<PlayerLeaderboardEntry> leaderboard)
	{
		HideCards();

		m_Leaderboard		= leaderboard;
		m_UsedCardsCount	= 0;

		int lastShownValue	= int.MaxValue;
		for (int i=0; i<m_Leaderboard.Count; i++)
		{
			// Thins out nearby scores: an entry is kept only if it is more than 15 below the last
			// kept value, except the local player's entry, which is always kept. For example, 100,
			// 90 and 80 keep 100 and 80.
			if (lastShownValue - m_Leaderboard[i].StatValue > 15 || m_Leaderboard[i].PlayFabId == PlayFabManager.PlayFabId)
			{
				m_ScoreCards[m_UsedCardsCount].SetEntry(m_Leaderboard[i]);
				lastShownValue	= m_Leaderboard[i].StatValue;
				m_UsedCardsCount++;

				if (m_UsedCardsCount == m_ScoreCards.Count)		// can't show more then our template offers
					break;
			}
		}

		// If a run is already in progress, the new cards appear at once instead of waiting for the
		// next SetGameMode.
		if (GamePlay.Instance.IsPlaying())
			ShowCards();
	}
}
