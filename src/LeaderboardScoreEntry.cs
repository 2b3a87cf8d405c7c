/*
 * Holds one leaderboard row's text fields, images and the colours LeaderboardDialog applies when
 * it fills the row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeaderboardScoreEntry : MonoBehaviour
{
    public TextMeshProUGUI Position;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Score;
    public Image Background;
    public Image Cup;

    public Color FirstPlaceColor;
    public Color SecondPlaceColor;
    public Color ThirdPlaceColor;

    public Color NormalColor;
    public Color PlayerColor;
}
