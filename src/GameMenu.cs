/*
 * Runs the main menu overlay: sound toggle, coin and score display, the rating, news and
 * leaderboard dialogs, and the optional upsell button or ad banner. SetGameMode and SetMenuMode
 * slide the side button groups and the score panel in opposite directions, and they show or hide
 * the leaderboard score cards. After each run, returning to the menu either repeats the aim
 * tutorial or offers the upsell or banner, depending on the player's high score. Display values
 * are polled from Player and GamePlay each frame rather than pushed.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class controls the behaviour of the game menu
/// </summary>
public class GameMenu : MonoBehaviour
{
	public static GameMenu Instance;
	public GameOverDialog     GameOverDialog;
	public Dialog             RatingDialog;
	public Dialog             NewsDialog;
	public GamePlayScoreCards GamePlayScoreCards;
	public TextMeshProUGUI    NewsText;
	public LeaderboardDialog  LeaderboardDialog;
	public Image              RankIndicator;
	public Localize           RankLocalizer;
	public Image              SoundIcon;
	public Sprite             SoundEnabledIcon;
	public Sprite             SoundDisabledIcon;
	public Image              CoinBarIcon;
	public TextMeshProUGUI    CoinBarCount;
	public RectTransform      LeftButtons;
	public RectTransform      RightButtons;
	public RectTransform      MoreGamesButton;
	public RectTransform      GameplayScoreRect;
	public TextMeshProUGUI    GameplayScoreText;

	[HideInInspector]
	public RectTransform CanvasRectTransform;

	void Awake()
	{
		// Set in Awake so that other scripts' Start methods can already reach the menu through
		// Instance.
		Instance				= this;
		CanvasRectTransform		= GetComponent<RectTransform>();
	}
	
	// Use this for initialization
	void Start ()
	{
		SoundIcon.sprite	= Player.Instance.GetPlayerData().SoundEnabled ? SoundEnabledIcon : SoundDisabledIcon;
		// The rank indicator starts at zero scale, so it stays invisible until ShowRankIndicator
		// pops it in.
		RankIndicator.transform.localScale = Vector3.zero;

		Tutorials.Instance.ShowAimTutorial();
		ShowNews();
	}

	// Update is called once per frame
	void Update()
	{
		// Coins are polled every frame, so the bar follows any change without needing an event.
		CoinBarCount.text = Player.Instance.GetCoins().ToString();

		if (GamePlay.Instance.IsPlaying())
			GameplayScoreText.text = GamePlay.Instance.GetGameStats().Score.ToString();
	}

	public void OnSoundClick()
	{
		Player.Instance.GetPlayerData().SoundEnabled = !Player.Instance.GetPlayerData().SoundEnabled;
		
		SoundIcon.sprite	= Player.Instance.GetPlayerData().SoundEnabled ? SoundEnabledIcon : SoundDisabledIcon;
		// The saved flag, the icon and the global AudioListener volume are updated together, so
		// the three stay in step.
		AudioListener.volume = Player.Instance.GetPlayerData().SoundEnabled ? 1.0f : 0.0f;
	}

	public void OnAchievementClick()
	{
		GameAnalytics.TrackCustomEvent("OpenAchievements");
	}

	public void OnLeaderboardClick()
	{
		LeaderboardDialog.OpenDialog();
		GameAnalytics.TrackCustomEvent("OpenLeaderboards");
	}

	public void SetGameMode()
	{
		// Slides both button groups 300 units outward while the score panel slides in to x 0;
		// SetMenuMode runs the same moves in reverse.
		LeftButtons.DOAnchorPosX(-300, 0.3f).SetEase(Ease.InSine);
		RightButtons.DOAnchorPosX(300, 0.3f).SetEase(Ease.InSine);
		RankIndicator.transform.DOScale(0.0f, 0.3f);

		GameplayScoreRect.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutBack);
		GamePlayScoreCards.ShowCards();

		if (MoreGamesButton.gameObject.activeSelf)
		{
			// Reverses the upsell button's entry animation: it narrows back to the 170 by 170
			// square, then shrinks to nothing, and is deactivated only once the sequence
			// completes.
			DOTween.Sequence()
				.Append(MoreGamesButton.DOSizeDelta(new Vector2(170, 170), 0.15f).SetEase(Ease.InSine))
				.Append(MoreGamesButton.DOScale(0, 0.15f).SetEase(Ease.InSine))
				.AppendCallback(()=>MoreGamesButton.gameObject.SetActive(false));
		}
	}

	public void SetMenuMode()
	{
		LeftButtons.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutBack);
		RightButtons.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutBack);

		// The score panel is parked at x -325, off to the left, while the menu is shown.
		GameplayScoreRect.DOAnchorPosX(-325, 0.3f).SetEase(Ease.InSine);
		GamePlayScoreCards.HideCards();

		// Players who have not yet reached the tutorial score see the aim tutorial again instead
		// of an upsell or banner.
		if (Player.Instance.GetPlayerData().HighScore >= GameValues.TutorialScore)
		{
			ShowUpsellOrBanner();
		}
		else
		{
			Tutorials.Instance.ShowAimTutorial();
		}
	}

	public void OnRatingClick()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
		GameAnalytics.TrackCustomEvent("RatingResult", new Dictionary<string, object>(){ {"accepted", true}});

		// Both rating answers set RatingShown, so accepting and declining leave the same saved
		// state.
		Player.Instance.GetPlayerData().RatingShown = true;
		RatingDialog.CloseDialog();
	}

	public void OnRatingDenied()
	{
		GameAnalytics.TrackCustomEvent("RatingResult", new Dictionary<string, object>(){ {"accepted", false}});

		Player.Instance.GetPlayerData().RatingShown = true;
		RatingDialog.CloseDialog();
	}

	public void ShowUpsellOrBanner()
	{
		// When upsells are enabled, the upsell button appears with probability UpsellChance; for
		// example, 0.25 gives it on about one menu return in four. Otherwise a banner is shown if
		// banners are enabled, and if neither is enabled nothing appears.
		if (GameValues.ShowUpsell && Random.Range(0.0f, 1.0f) <= GameValues.UpsellChance)
		{
			ShowUpsellButton();
		}
		else if (GameValues.ShowBanners)
		{
			Base.AdManager.ShowBanner();
		}
	}

	public void ShowUpsellButton()
	{
		if (GameValues.ShowUpsell)
		{
			MoreGamesButton.gameObject.SetActive(true);

			// The button is reset to the collapsed, zero-scale state before animating, so each
			// showing starts from the same pose.
			MoreGamesButton.sizeDelta	= new Vector2(170, 170);
			MoreGamesButton.localScale	= Vector3.zero;

			var label = MoreGamesButton.GetComponentInChildren<Localize>();
			// If UpsellTerm is a known localization term, it is used. Otherwise the Localize
			// component is disabled, so it cannot overwrite the text, and the raw term string is
			// shown instead.
			if (LocalizationManager.GetTermData(GameValues.UpsellTerm) != null)
			{
				label.Term				= GameValues.UpsellTerm;
			}
			else
			{
				label.enabled			= false;
				MoreGamesButton.GetComponentInChildren<TextMeshProUGUI>().text	= GameValues.UpsellTerm;
			}

			// Waits 0.5 s, pops to full scale, widens from 170 to 620 to reveal the label, then
			// pulses twice to 1.05 scale to draw attention.
			DOTween.Sequence()
					.AppendInterval(0.5f)
					.Append(MoreGamesButton.DOScale(1.0f, 0.30f).SetEase(Ease.OutBack))
					.AppendInterval(0.1f)
					.Append(MoreGamesButton.DOSizeDelta(new Vector2(620, 170), 0.4f).SetEase(Ease.InOutSine))
					.AppendInterval(0.5f)
					.Append(MoreGamesButton.transform.DOScale(1.05f, 0.25f)).Append(MoreGamesButton.transform.DOScale(1.0f, 0.25f))
					.Append(MoreGamesButton.transform.DOScale(1.05f, 0.25f)).Append(MoreGamesButton.transform.DOScale(1.0f, 0.25f));
		}
	}

	public void OnUpsellClick()
	{
		Application.OpenURL(GameValues.UpsellLink);
		GameAnalytics.TrackCustomEvent("OpenUpsell", new Dictionary<string, object>(){ {"content", GameValues.UpsellTerm}});
	}

	public bool ShowNews()
	{
		// A news message is shown only if it is non-empty and differs from the one last seen. It
		// is recorded as seen before the dialog opens, so each distinct message appears once.
		// Returns whether the dialog opened.
		if (GameValues.NewsMessage != string.Empty && Player.Instance.GetPlayerData().LastSeenNewsMessage != GameValues.NewsMessage)
		{
			NewsText.text = GameValues.NewsMessage;
			Player.Instance.GetPlayerData().LastSeenNewsMessage = GameValues.NewsMessage;
		
			NewsDialog.OpenDialog();
			GameAnalytics.TrackCustomEvent("OpenNews");
			return true;
		}

		return false;
	}

	public void ShowRankIndicator()
	{
		// Sets the localizer's own current term again, which re-applies the translation before the
		// indicator appears.
		RankLocalizer.SetTerm(RankLocalizer.Term);
		// Pops the indicator in over 0.3 s, holds it for 4 s, then shrinks it away.
		DOTween.Sequence()
				.Append(RankIndicator.transform.DOScale(1.0f, 0.30f).SetEase(Ease.OutBack))
				.AppendInterval(4.0f)
				.Append(RankIndicator.transform.DOScale(0.0f, 0.30f));
	}
}
