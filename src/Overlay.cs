/*
 * Fades an Image in to VisibleAlphaStrength or out to zero over FadeTime. Each call replaces the
 * running fade, so rapid Show and Hide calls never animate against each other.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class Overlay : MonoBehaviour
{
	public float		VisibleAlphaStrength = 0.5f;
	public float		FadeTime = 0.5f;

	private Image		image;
	private Sequence	transitionSequence;
	
    void Awake()
    {
        image			        = GetComponent<Image>();
        // Non-recyclable sequences are not returned to DOTween's pool, so this reference can still
        // be checked safely after the sequence ends.
        transitionSequence      = DOTween.Sequence().SetRecyclable(false);
    }

    #region Public Interface

    public void Show()
    {
        // The image is enabled before fading in, and Hide disables it only after its fade
        // completes.
        image.enabled		= true;

		if (transitionSequence.IsActive())
			transitionSequence.Kill();

		transitionSequence	= DOTween.Sequence().SetRecyclable(false);
		transitionSequence.Append(image.DOFade(VisibleAlphaStrength, FadeTime));
    }

    public void Hide()
	{
		if (transitionSequence.IsActive())
			transitionSequence.Kill();

        transitionSequence      = DOTween.Sequence().SetRecyclable(false);
		transitionSequence.Append(image.DOFade(0.0f, FadeTime));
		transitionSequence.AppendCallback(()=>image.enabled = false);
	}

    #endregion
}
