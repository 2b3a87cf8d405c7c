/*
 * Spins a coin pickup and handles its collection. When the live climber touches it, the coin is
 * moved under the game menu and played as a tween sequence: it grows, jumps toward the coin bar
 * icon, and scales to its end size. At the end it hides its model, adds its Value to the player
 * and pulses the icon. The object is destroyed 0.6 seconds after that.
 */
using UnityEngine;

using DG.Tweening;

public class CoinFloater : MonoBehaviour
{

    public int Value = 1;

    public Transform ModelTransform;
    public float ModelRotationSpeed;

    public float CollectEndScaleMultiply;
    public float CollectMidScaleMultiply;

    public float CollectMidPosZ;

    public float CollectModelRotationSpeed;
    public ParticleSystem CollectParticle;
    public AudioSource CollectAudioSource;
    public ParticleSystem FlyParticle;
    public TrailRenderer Trail;

    private Collider m_Collider;

    private bool m_Collected;

    void Awake() {
        m_Collider = GetComponent<Collider>();
    }

    void Update()
    {
        if (!m_Collected)
        {
            ModelTransform.Rotate(Vector3.up, ModelRotationSpeed * Time.deltaTime);
        } else
        {
            ModelTransform.Rotate(Vector3.up, CollectModelRotationSpeed * Time.deltaTime);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only a live climber collects; the dead climber passes through coins.
        if (other.transform == Climber.Instance.transform && Climber.Instance.Alive)
        {
            Collect();
        }
    }

    public void Collect()
    {
        // Turning the collider off stops a second trigger from collecting the same coin again.
        if (m_Collider)
        {
            m_Collider.enabled = false;
        }

        m_Collected = true;

        // After re-parenting, the local jump below is measured in the game menu's space.
        transform.parent = GameMenu.Instance.transform;

        Vector3 tempPos = transform.position;
        tempPos.z = CollectMidPosZ;
        transform.position = tempPos;

        // The target is the coin bar icon's position in the canvas's local space, with Z set to
        // the same depth as the coin.
        Vector3 endPos = GameMenu.Instance.CanvasRectTransform.InverseTransformPoint(GameMenu.Instance.CoinBarIcon.transform.position);
        endPos.z = CollectMidPosZ;

        float startScale = transform.localScale.x;

        CollectParticle.Play();
        CollectAudioSource.Play();

        // Timing: 0.3 s grow, 0.1 s pause, then the fly particle starts and the 0.5 s jump runs
        // alongside it from 0.4 s. A 0.4 s scale follows, and EndCollect fires at about 1.3 s.
        DG.Tweening.Sequence coinSeq = DOTween.Sequence();
        coinSeq.Append(transform.DOScale(startScale * CollectMidScaleMultiply, 0.3f).SetEase(Ease.OutBack));
        coinSeq.AppendInterval(0.1f);
        coinSeq.AppendCallback(() => { FlyParticle.Play(); });
        coinSeq.Join(transform.DOLocalJump(endPos, 0.3f, 1, 0.5f).SetEase(Ease.InSine));
        coinSeq.Append(transform.DOScale(startScale * CollectEndScaleMultiply, 0.4f).SetEase(Ease.InSine));
        coinSeq.AppendCallback(EndCollect);

        Trail.enabled = true;
    }

    void EndCollect()
    {
        ModelTransform.gameObject.SetActive(false);
        FlyParticle.Stop();

        // The object lasts another 0.6 s after the model is hidden before it is destroyed.
        Sequence destroySeq = DOTween.Sequence();
        destroySeq.AppendInterval(0.6f);
        destroySeq.AppendCallback(() => { Destroy(gameObject); });

        Player.Instance.AddCoins(Value);

        Sequence coinBarSeq = DOTween.Sequence();
        // The icon pulses to 1.3 and back to 1 over 0.2 s in total.
        coinBarSeq.Append(GameMenu.Instance.CoinBarIcon.transform.DOScale(1.3f, 0.1f).SetEase(Ease.InSine));
        coinBarSeq.Append(GameMenu.Instance.CoinBarIcon.transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine));
    }

}
