/*
 * Sizes a UI bar image to show progress out of MaxValue, either at once or with a tween. When the
 * value and the bar width both reach full, it raises OnComplete.
 */
using UnityEngine;

using DG.Tweening;
using TMPro;

public class ProgressBar : MonoBehaviour
{

    public UnityEngine.UI.Image ProgressBarImage;
    public TextMeshProUGUI ProgressText;

    public float MaxValue;

    public float AnimationTweenTime = 0.2f;

    public ProgressType Type;
    public ProgressBarAnimation Animation;

    public System.Action OnComplete;

    private float m_MaxWidth;
    private float m_Progress;

	void Awake()
    {
        // The starting width is the full-bar width; the bar shows the fraction of it.
        m_MaxWidth = GetComponent<RectTransform>().sizeDelta.x;
        m_Progress = 0.0f;
        UpdateBar(false);
	}
	
    public void SetProgress(float progress)
    {
        // Unlike Add and Reduce, this does not clamp the value.
        m_Progress = progress;
        UpdateBar(true);
    }

    public void AddProgress(float amount)
    {
        // The value is clamped at MaxValue; ReduceProgress clamps at 0.
        m_Progress = Mathf.Min(m_Progress + amount, MaxValue);
        UpdateBar(true);
    }

    public void ReduceProgress(float amount)
    {
        m_Progress = Mathf.Max(m_Progress - amount, 0.0f);
        UpdateBar(true);
    }

    public float GetFraction()
    {
        // For MaxValue 10 and progress 4 this gives 0.4, so the bar is 40% of the full width.
        return 1.0f / MaxValue * m_Progress;
    }

    Vector2 GetSizeDelta()
    {
        return new Vector2(m_MaxWidth * GetFraction(), ProgressBarImage.rectTransform.sizeDelta.y);
    }

    void UpdateBar(bool animated)
    {
        if (!animated || Animation == ProgressBarAnimation.Instant)
        {
            ProgressBarImage.rectTransform.sizeDelta = GetSizeDelta();
            TryOnComplete();
            return;
        }

        // In Tween mode, completion is checked only after the tween ends, when the width has
        // reached its target.
        if (Animation == ProgressBarAnimation.Tween)
        {
            Sequence capsuleTween = DOTween.Sequence();
            capsuleTween.Append(ProgressBarImage.rectTransform.DOSizeDelta(GetSizeDelta(), AnimationTweenTime));
            capsuleTween.AppendCallback(TryOnComplete);
        } 

    }

    void TryOnComplete()
    {
        // Both value and width must equal their maximums exactly, so OnComplete fires only on a
        // full bar after any tween has finished.
        if (m_Progress == MaxValue)
        {
            if (ProgressBarImage.rectTransform.sizeDelta.x == m_MaxWidth)
            {
                if (OnComplete != null)
                    OnComplete();
            }
        }
    }

    public enum ProgressType
    {
        Percentage,
        Steps
    }

    public enum ProgressBarAnimation
    {
        Instant,
        Tween      
    }

}
