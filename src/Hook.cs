/*
 * Draws the rope from the hook to the climber's anchor each frame. It tells the climber to aim
 * again once a climbing climber gets within ReleaseDistance of the hook, and Show and Hide toggle
 * the hook model and rope.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
    public static Hook Instance;

    public GameObject HookModel;
    public float ReleaseDistance;
    public ParticleSystem FailParticle;

    private LineRenderer m_Rope;

	public void Awake()
	{
        Instance = this;
        m_Rope = GetComponent<LineRenderer>();
	}

	public void Update()
	{
		m_Rope.SetPosition(0, transform.position);
		m_Rope.SetPosition(1, Climber.Instance.HookAimerAnchor.transform.position);

        // The release fires when the anchor plus ReleaseDistance rises above the hook's height,
        // and only in the Climb state.
        if (Climber.Instance.HookAimerAnchor.transform.position.y + ReleaseDistance > transform.position.y && Climber.Instance.CurrentClimbState == Climber.ClimbState.Climb)
        {
            Climber.Instance.OnHookReached();
        }

	}

	public void RemoveRope()
	{
		m_Rope.SetPosition(0, transform.position);
		// Putting both ends at the hook collapses the rope to a point.
		m_Rope.SetPosition(1, transform.position);
	}

	void OnTriggerEnter(Collider other)
	{
		// The climber is matched by object name, not by reference.
		if (other.name == Climber.Instance.name)
		{
			Climber.Instance.AimHook();
		}
	}

	public void Hide()
	{
		RemoveRope();

		HookModel.SetActive(false);
		m_Rope.enabled = false;
	}

	public void Show()
	{
		HookModel.SetActive(true);
		m_Rope.enabled = true;
	}
	
}
