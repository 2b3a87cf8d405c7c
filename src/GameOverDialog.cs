/*
 * Shows the end-of-run score and offers a limited-time second chance through a rewarded ad.
 * OpenDialog stores the run's stats and resets every widget. OnDialogOpened starts the countdown
 * bar and schedules the high-score celebration. A click on the second-chance button pauses the
 * countdown and hands off to the ad manager, and Update polls the ad manager while m_WaitForReward
 * is set and routes to success or failure. The dialog closes through either restart or reward, and
 * OnDialogClosed uses m_GameOver to end the run or continue it.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class GameOverDialog : Dialog
{
    [Header("Game Over")]

    public Button SecondChanceButton;

    public Image SecondChanceBar;

    public Button RestartButton;

    public Image LoadingIndicator;

    public TextMeshProUGUI ScoreCountText;

    public Button ShareButton;

    public AudioClip HighScorePopSound;

    public ParticleSystem HighscoreParticles;

    public RectTransform HighscoreBadge;

    public RectTransform DailyHighscoreBadge;

    public RectTransform SessionHighscoreBadge;

    /// <summary>
    /// Countdown that shrinks the bar and then shrinks the button away; it is kept so it can be
    /// paused during an ad and killed on reopen, retry or close.
    /// </summary>
    private Sequence m_SecondChanceBarSequence;

    private GameplayStats m_GameStats;

    /// <summary>
    /// Chooses what OnDialogClosed does: true ends the run and false resumes it. OnRestartClick
    /// sets it to true and OnRewardSuccess sets it to false.
    /// </summary>
    private bool m_GameOver;

    /// <summary>
    /// True only while a rewarded ad started by OnSecondChanceClick is still playing; Update polls
    /// the ad manager until the ad ends.
    /// </summary>
    private bool m_WaitForReward;

    public void Update()
    {
        if(m_WaitForReward)
        {
            // Spins the indicator one full turn per second, independent of frame rate.
            LoadingIndicator.transform.Rotate(0.0f, 0.0f, -360.0f * Time.deltaTime);

            // The flag is cleared before the outcome is handled, so success or failure runs on
            // exactly one frame.
            if(!Base.AdManager.InRewardVideo)
            {
                m_WaitForReward = false;

                if(Base.AdManager.Rewarded)
                {
                    OnRewardSuccess();
                }
                else
                {
                    OnRewardFailed();
                }
            }
        }
    }

    public void OpenDialog(GameplayStats stats)
    {
        m_GameStats = stats;

        ScoreCountText.text = m_GameStats.Score.ToString();

        // The offer appears only when an ad is ready and this run hasn't already used its second
        // chance.
        SecondChanceButton.gameObject.SetActive(Base.AdManager.HasRewardVideo() && !m_GameStats.SecondChance);
        SecondChanceButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Restores the bar to the full 600-unit width the countdown shrinks from, because an
        // earlier countdown can leave it at zero.
        SecondChanceBar.rectTransform.sizeDelta = new Vector2(600.0f, SecondChanceBar.rectTransform.sizeDelta.y);

        HighscoreBadge.gameObject.SetActive(false);
        DailyHighscoreBadge.gameObject.SetActive(false);
        SessionHighscoreBadge.gameObject.SetActive(false);

        ShareButton.gameObject.SetActive(false);

        RestartButton.gameObject.SetActive(true);
        LoadingIndicator.gameObject.SetActive(false);

        // A countdown left over from an earlier opening is stopped here; the new one starts only
        // in OnDialogOpened.
        if(m_SecondChanceBarSequence != null && m_SecondChanceBarSequence.IsActive())
        {
            m_SecondChanceBarSequence.Kill();
        }

        Base.AdManager.HideBanner();
        
        base.OpenDialog();
    }

    /// <summary>
    /// Restarts the countdown from a full bar instead of resuming it, so a failed ad gives the
    /// whole window again.
    /// </summary>
    private void ResetSecondChanceTimer()
    {
        SecondChanceBar.rectTransform.sizeDelta = new Vector2(600.0f, SecondChanceBar.rectTransform.sizeDelta.y);

        if(m_SecondChanceBarSequence != null && m_SecondChanceBarSequence.IsActive())
        {
            m_SecondChanceBarSequence.Kill();
        }

        m_SecondChanceBarSequence = DOTween.Sequence();

        // Not recyclable, so the stored reference keeps pointing at this sequence after it
        // completes or is killed, rather than at a pooled tween that DOTween hands out again.
        m_SecondChanceBarSequence.SetRecyclable(false);
        // Bar width falls linearly from 600 to 0 over GameValues.SecondChanceTime seconds. Then
        // the button shrinks out over 0.3 s and OnSecondChanceEnd hides it.
        m_SecondChanceBarSequence.Append(SecondChanceBar.rectTransform.DOSizeDelta(new Vector2(0, SecondChanceBar.rectTransform.sizeDelta.y), GameValues.SecondChanceTime).SetEase(Ease.Linear));
        m_SecondChanceBarSequence.Append(SecondChanceButton.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
        m_SecondChanceBarSequence.AppendCallback(OnSecondChanceEnd);

    }

    public override void OnDialogOpened()
    {
        ResetSecondChanceTimer();

        // Draws attention to the offer: after 1 s the button pulses to 1.1 scale and back twice,
        // at 0.25 s per step, taking 2 s in all.
        DOTween.Sequence()
            .AppendInterval(1.0f)
            .Append(SecondChanceButton.transform.DOScale(1.1f, 0.25f))
            .Append(SecondChanceButton.transform.DOScale(1.0f, 0.25f))
            .Append(SecondChanceButton.transform.DOScale(1.1f, 0.25f))
            .Append(SecondChanceButton.transform.DOScale(1.0f, 0.25f));

        // Celebrates if the score beats any of the three records: all-time, daily or session.
        if(m_GameStats.Score > Player.Instance.GetPlayerData().HighScore 
            || m_GameStats.Score > Player.Instance.GetPlayerData().DailyHighScore
            || m_GameStats.Score > Player.Instance.SessionHighScore)
        {
            Sequence sequence = DOTween.Sequence();

            sequence.AppendInterval(0.2f);
            sequence.AppendCallback(HighScorePop);

            // The share button starts at zero scale and pops in after the badge. The timing is a
            // 0.2 s wait, the badge, a 0.4 s wait and then 0.3 s of growth, so it is fully shown
            // about 0.9 s after opening.
            if (GameValues.ShowShareButton)
            {
                ShareButton.gameObject.SetActive(true);
                ShareButton.transform.localScale = new Vector3();

                sequence.AppendInterval(0.4f);
                sequence.Append(ShareButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            }
        }
    }

    /// <summary>
    /// Shows only the highest-ranking record beaten. For example, a score of 120 against an
    /// all-time 150 and a daily 100 gets the daily badge. The last branch covers the session
    /// record, which is the remaining case OnDialogOpened checked before scheduling this call.
    /// </summary>
    private void HighScorePop()
    {
        AudioManager.Instance.EffectsSource.PlayOneShot(HighScorePopSound);
        HighscoreParticles.Play();

        if (m_GameStats.Score > Player.Instance.GetPlayerData().HighScore)
        {
            HighscoreBadge.gameObject.SetActive(true);
            HighscoreBadge.localScale = new Vector3();
            HighscoreBadge.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        }
        else if (m_GameStats.Score > Player.Instance.GetPlayerData().DailyHighScore)
        {
            DailyHighscoreBadge.gameObject.SetActive(true);
            DailyHighscoreBadge.localScale = new Vector3();
            DailyHighscoreBadge.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            SessionHighscoreBadge.gameObject.SetActive(true);
            SessionHighscoreBadge.localScale = new Vector3();
            SessionHighscoreBadge.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        }
    }

    private void OnSecondChanceEnd()
    {
        SecondChanceButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pausing the countdown instead of killing it keeps the button from timing out during the ad.
    /// Both buttons are hidden so the player can't restart or retry while the ad loads.
    /// </summary>
    public void OnSecondChanceClick()
    {
        if(m_SecondChanceBarSequence.IsActive())
        {
            m_SecondChanceBarSequence.Pause();
        }

        SecondChanceButton.gameObject.SetActive(false);
        RestartButton.gameObject.SetActive(false);
        LoadingIndicator.gameObject.SetActive(true);

        // If the ad can't start, failure is handled at once instead of waiting for Update.
        if (Base.AdManager.ShowRewardVideo())
        {
            m_WaitForReward = true;
        }
        else
        {
            OnRewardFailed();
        }
    }

    /// <summary>
    /// Brings back both choices and a fresh full countdown; the second-chance button returns only
    /// if another ad is available.
    /// </summary>
    private void OnRewardFailed()
    {
        SecondChanceButton.gameObject.SetActive(Base.AdManager.HasRewardVideo());
        RestartButton.gameObject.SetActive(true);
        LoadingIndicator.gameObject.SetActive(false);

        ResetSecondChanceTimer();
    }

    private void OnRewardSuccess()
    {
        m_GameOver = false;

        // Closes after a 0.5 s pause; m_GameOver is already false, so OnDialogClosed resumes the
        // run.
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(CloseDialog);
    }

    public void OnRestartClick()
    {
        m_GameOver = true;
        CloseDialog();
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();

        // Stops the countdown so it doesn't keep running while the dialog is closed.
        if (m_SecondChanceBarSequence != null && m_SecondChanceBarSequence.IsActive())
        {
            m_SecondChanceBarSequence.Kill();
        }

        if (m_GameOver)
        {
            Game.Instance.GameOver(m_GameStats);
        }
        else
        {
            Game.Instance.SecondChance();
        }
    }

    public void ShareHighScore()
    {
        // Logs the share in analytics, then shares a localized subject and body followed by a
        // store link built from the app's identifier.
        GameAnalytics.TrackCustomEvent("Shared", new System.Collections.Generic.Dictionary<string, object> { { "type", "highscore" } });
        Game.Instance.Share(I2.Loc.LocalizationManager.GetTranslation("SHARE_SCORE_SUBJECT"), I2.Loc.LocalizationManager.GetTranslation("SHARE_SCORE_CONTENT") + "\n" + "https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
