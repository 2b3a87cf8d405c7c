/*
 * Swings a ball by looping a rotation tween on its rope attachment between +Range and -Range
 * degrees about Z, and redraws the rope line from attachment to ball every frame.
 */
using UnityEngine;

using DG.Tweening;

public class BallSwinger : MonoBehaviour
{

	public Transform RopeAttachment;
	public Transform Ball;
	public LineRenderer LineRenderer;

	public float Range;
	public float Speed;

	void Start ()
	{
		RopeAttachment.localRotation = Quaternion.Euler(0.0f, 0.0f, Range);

		// SetLoops(-1) repeats the two tweens forever, and each takes Speed seconds, so a full
		// swing lasts twice Speed.
		Sequence ballSeq = DOTween.Sequence().SetLoops(-1);
		ballSeq.Append(RopeAttachment.DORotate(new Vector3(0.0f, 0.0f, -Range), Speed).SetEase(Ease.InOutSine));
		ballSeq.Append(RopeAttachment.DORotate(new Vector3(0.0f, 0.0f, Range), Speed).SetEase(Ease.InOutSine));

	}

	void Update()
	{
		LineRenderer.SetPosition(0, RopeAttachment.position);
		LineRenderer.SetPosition(1, Ball.position);
	}
	

}
