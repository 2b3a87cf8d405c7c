/*
 * Pins one leaderboard entry to the height it represents in the world and slides it vertically as
 * the camera moves. Once the current run's score passes the entry, the card plays a sound and
 * recolors. SetEntry must run before Show, and Show resets the card for each new run.
 */
using UnityEngine;
using TMPro;
using PlayFab.ClientModels;

public class ScoreCard : MonoBehaviour
{
	public TextMeshProUGUI NameText;
	public Color HigherColor, LowerColor, YouColor;
	public I2.Loc.LocalizedString YouTranslation;
	public AudioClip TriggerAudio;
	
	private PlayerLeaderboardEntry m_Entry;
	private RectTransform m_RectTransform, m_ParentRect;
	private Camera m_Camera;
	private Vector3 m_WorldPoint;
	private UnityEngine.UI.Image m_Image;

	private bool m_Triggered;

	void Awake()
	{
		m_RectTransform	= GetComponent<RectTransform>();
		m_ParentRect	= transform.parent.GetComponent<RectTransform>();
		m_Camera		= Camera.main;
		m_Image			= GetComponent<UnityEngine.UI.Image>();
	}

	void LateUpdate()
	{
		if (m_Entry != null)
		{
			// The entry's world point is projected to the screen and then into the parent's local
			// space. Only the vertical position is followed, because the anchored x is forced back
			// to 0.
			Vector3 screenPoint = m_Camera.WorldToScreenPoint(m_WorldPoint);
			Vector2 localPoint;

			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, screenPoint, m_Camera, out localPoint))
			{
				m_RectTransform.localPosition			= localPoint;
				m_RectTransform.anchoredPosition		= new Vector2(0, m_RectTransform.anchoredPosition.y);
			}

			// Triggers at most once per Show: the first frame the live score exceeds this entry's
			// value.
			if (!m_Triggered && m_Entry.StatValue < GamePlay.Instance.GetGameStats().Score)
			{
				m_Triggered							= true;
				m_Image.color						= LowerColor;
				AudioManager.Instance.EffectsSource.PlayOneShot(TriggerAudio);
			}
		}
	}

	public void SetEntry(PlayerLeaderboardEntry entry)
	{
		m_Entry				= entry;
		// The local player's own entry shows the translated YouTranslation text instead of a
		// display name.
		NameText.text		= m_Entry.PlayFabId == PlayFabManager.PlayFabId ? YouTranslation.ToString() : m_Entry.DisplayName;
		// Scores map to world height at 0.1 units per point; for example, 120 becomes y 12.
		m_WorldPoint		= new Vector3(0, m_Entry.StatValue * 0.1f, 5.4f);
	}

	public void Show()
	{
		m_Image.color		= m_Entry.PlayFabId == PlayFabManager.PlayFabId ? YouColor : HigherColor;
		m_Triggered			= false;

		// An entry with a zero value is hidden again right after being shown.
		if (m_Entry.StatValue == 0)
			gameObject.SetActive(false);
	}
}
