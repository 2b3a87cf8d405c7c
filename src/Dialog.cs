/*
 * Base for pop-up dialogs. Opening activates the object and scales it up from zero while showing
 * the overlay and playing a sound. Closing scales it down and then deactivates it through
 * OnDialogClosed. The opened flag makes repeated open or close calls do nothing.
 */
using UnityEngine;

using DG.Tweening;

public class Dialog : MonoBehaviour
{

	public Overlay Overlay;

	public AudioClip OpenSound;
	public AudioClip CloseSound;

	private bool opened;

	public virtual void Awake()
	{
		// A dialog already active in the scene counts as open, so OpenDialog will not animate it.
		opened = gameObject.activeSelf;
	}

	public virtual void OpenDialog()
	{
		if (opened)
			return;

		opened = true;

		gameObject.SetActive(true);

		// The scale starts at zero so the OutBack tween pops the dialog in from nothing.
		transform.localScale = new Vector3();
		Sequence openSeq = DOTween.Sequence();
		openSeq.Append(transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
		openSeq.AppendCallback(OnDialogOpened);

		if (Overlay)
		{
			this.Overlay.Show();
		}

		if (OpenSound)
		{
			GetAudioSource().PlayOneShot(OpenSound);
		}
	}

	public virtual void OnDialogOpened()
	{

	}

	public virtual void CloseDialog()
	{
		if (!opened)
			return;

		opened = false;

		Sequence closeSeq = DOTween.Sequence();
		closeSeq.Append(transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
		// A dialog reopened before the shrink ends stays open.
		closeSeq.AppendCallback(() => { if (!opened) OnDialogClosed(); });

		if (Overlay)
		{
			this.Overlay.Hide();
		}

		if (CloseSound)
		{
			GetAudioSource().PlayOneShot(CloseSound);
		}
	}

	/// <summary>
	/// Subclasses that override this must still deactivate the object themselves or call the base.
	/// </summary>
	public virtual void OnDialogClosed()
	{
		gameObject.SetActive(false);	
	}

	public AudioSource GetAudioSource()
	{
		// Without an AudioManager this returns null.
		if (AudioManager.Instance)
			return AudioManager.Instance.EffectsSource;

		return null;
	}


}
