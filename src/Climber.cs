/*
 * Drives the player character through an Idle, Aim, Shoot and Climb cycle. Pointer presses and
 * releases arrive as InputHandler callbacks: a press starts aiming, and the release fires the
 * hook. A second press latches the hook and starts climbing, unless an obstacle blocked it; a
 * release while climbing drops the hook. Update moves the flying hook, pulls the body toward a
 * latched hook, and points the aimer at it. Obstacle reports blocking overlaps into a shared list,
 * and Hook calls back when the climber reaches it. GamePlay decides death and the second-chance
 * resurrection.
 */
using UnityEngine;
using System.Collections.Generic;

public class Climber : MonoBehaviour
{
	public static Climber Instance;

	public float Force;
	public float HookShootSpeed;

    [HideInInspector]
    public bool Resurrected;

    [HideInInspector]
    public bool Alive = true;

	[HideInInspector]
	public ClimbState CurrentClimbState;

	[Header("Linked Childs")]
	public Transform HookAimer;
	public Transform HookAimerAnchor;

	private Rigidbody m_RigidBody;
    private Collider m_Collider;
    private Animator m_Animator;
    private Vector3 m_ShootDirection;

    private List<Obstacle> m_HookObstacles = new List<Obstacle>();

    private InputHandler m_ClimberInputHandler;

	void Awake()
	{
		Instance = this;

		m_RigidBody = GetComponent<Rigidbody>();
        m_Collider = GetComponent<Collider>();
        m_Animator = GetComponent<Animator>();
    }
		
	void Start () 
	{
        m_ClimberInputHandler = GamePlay.Instance.ClimberInputHandler;
		m_ClimberInputHandler.OnInputDown = OnInputDown;
		m_ClimberInputHandler.OnInputUp = OnInputUp;

	}

	void Update()
	{
		// Aim only follows the finger while the pointer is still held.
		if (m_ClimberInputHandler.HasInput() && CurrentClimbState == ClimbState.Aim) 
		{ 

			OnAiming();

		}

		// The 0.1 dead zone keeps the last facing when horizontal speed is near zero; a negative X
		// scale mirrors the character to face left.
		if (m_RigidBody.velocity.x < -0.1f)
		{
			transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}

		if (m_RigidBody.velocity.x > 0.1f)
		{
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
			
		if (CurrentClimbState == ClimbState.Shoot)
		{
			// The hook keeps flying along the direction fixed in ShootHook at HookShootSpeed units
			// per second until a press, an Obstacle or a Hook trigger changes the state.
			Hook.Instance.transform.Translate(m_ShootDirection * HookShootSpeed * Time.deltaTime, Space.World);
		}

		if (CurrentClimbState == ClimbState.Climb)
		{
			// The pull is applied at the anchor rather than the centre of mass, so it also turns
			// the body.
			m_RigidBody.AddForceAtPosition(Vector3.Normalize(Hook.Instance.transform.position - HookAimer.transform.position) * Force * Time.deltaTime, HookAimerAnchor.transform.position);
		}

		if (CurrentClimbState == ClimbState.Shoot || CurrentClimbState == ClimbState.Climb)
		{
			Vector3 aimVector = Hook.Instance.transform.position - HookAimer.transform.position;
			float aimAngle = Mathf.Atan2(aimVector.y, aimVector.x) * Mathf.Rad2Deg;

			// Atan2 measures from +X while the aimer points along its local up, hence the 90
			// degree offset: a hook straight above gives 90, so rotation 0.
			HookAimer.transform.rotation = Quaternion.Euler(0.0f, 0.0f, aimAngle - 90.0f);
		}
			
		if (m_Animator)
		{
			m_Animator.SetFloat("VerticalVelocity", m_RigidBody.velocity.y);
			m_Animator.SetBool("Climbing", CurrentClimbState == ClimbState.Climb);
		}
	}

	public void Restart() 
	{
		CurrentClimbState = ClimbState.Idle;
		transform.position = new Vector3(0.0f, 0.0f, 5.4f);

		Alive = true;
	}


	void OnInputDown(Vector3 position)
	{
		// Every press calls StartGame; GamePlay ignores the call once a run is under way.
		GamePlay.Instance.StartGame();

		if (CurrentClimbState == ClimbState.Idle) 
		{			
			AimHook();
		} 
        
		// After AimHook the state is Aim, so a press from Idle never also reaches this branch.
		if (CurrentClimbState == ClimbState.Shoot) 
		{
			if (!HookObstructed())
			{
				CurrentClimbState = ClimbState.Climb;
                Tutorials.Instance.OnClimberClimbing();

                if (Resurrected)
                {
                    FinishResurrection();
                }
            } else
            {
                if (Hook.Instance.FailParticle != null)
                {
                    Hook.Instance.FailParticle.Play();
                }
                ResetHook();
            }
        }
	}
		
	void OnInputUp(Vector3 position)
	{
		if (CurrentClimbState == ClimbState.Aim)
		{
			ShootHook();
		} 

		if (CurrentClimbState == ClimbState.Climb)
		{
			ResetHook();
		    // Collision is switched back on here because Resurrect turns it off.
		    m_Collider.enabled = true;
        }
	}
		
	public bool HookObstructed()
	{
		// A non-empty list means the hook overlaps at least one obstacle it may not grab.
		return m_HookObstacles.Count != 0;
	}

	public void AimHook()
	{
        // The start position is reset so the aim offset counts from where the finger is now, not
        // where it first touched.
        m_ClimberInputHandler.SetStartPositionToCurrentPosition();
        CurrentClimbState = ClimbState.Aim;
		Hook.Instance.Show();
        Tutorials.Instance.OnClimberAiming();
        OnAiming();
    }

	void OnAiming()
	{
		// Dividing by dpi makes the aim drag in inches. One inch of horizontal drag gives 80
		// degrees, clamped to ±80. A device that reports no dpi (0) is taken as 160.
		float inchesPerPixel = 1f / (Screen.dpi > 0 ? Screen.dpi : 160f);

		float inputToAimRatio = inchesPerPixel * m_ClimberInputHandler.GetInputOffset().x;

		// At 160 dpi, dragging 80 pixels right is half an inch, which gives -40 degrees; 200
		// pixels would give -100, clamped to -80.
		HookAimer.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Clamp(-inputToAimRatio * 80.0f, -80.0f, 80.0f));
		Hook.Instance.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Clamp(-inputToAimRatio * 80.0f, -80.0f, 80.0f));
		Hook.Instance.transform.position = HookAimerAnchor.transform.position;
	}

	void ShootHook()
	{
		CurrentClimbState = ClimbState.Shoot;
		// OnAiming left the hook at the anchor, so the direction runs from the aimer through the
		// anchor.
		m_ShootDirection = Vector3.Normalize(Hook.Instance.transform.position - HookAimer.transform.position);
        Tutorials.Instance.OnClimberShooting();
	}

	void ResetHook()
	{
        // The list is cleared so overlaps from this shot cannot block the next grab.
        m_HookObstacles.Clear();
        
		CurrentClimbState = ClimbState.Idle;
		Hook.Instance.Hide();
        Tutorials.Instance.OnClimberReleasing();
	}
    
	public void AddHookObstacle(Obstacle obstacle)
	{
		m_HookObstacles.Add(obstacle);
	}

	public void RemoveHookObstacle(Obstacle obstacle)
	{
		// Remove takes out a single entry, so an obstacle added twice needs two exits to clear.
		if (m_HookObstacles.Contains(obstacle))
		{
			m_HookObstacles.Remove(obstacle);
		}
	}           
    
    public void RemoveHook()
    {
        if (CurrentClimbState == ClimbState.Shoot || CurrentClimbState == ClimbState.Climb)
        {
            ResetHook();
            // If the finger is still down, aiming starts again at once.
            if (m_ClimberInputHandler.HasInput())
            {
                AimHook();
            }
        }
    }

	public void KillClimber()
	{
        // A climbing climber cannot be killed, and the Alive check makes GameOver run only once
        // per death.
        if (Alive && CurrentClimbState != ClimbState.Climb)
        {
            ResetHook();
            Alive = false;
            GamePlay.Instance.GameOver();
        }
    }

    public void Resurrect(float height)
    {
        Resurrected = true;
        Alive = true;
        // Gravity, velocity and collision are all switched off so the climber hangs in place until
        // the next latch calls FinishResurrection.
        m_RigidBody.useGravity = false;
        m_RigidBody.velocity = new Vector3();
        m_Collider.enabled = false;
        // X is reset to 0 and the caller chooses the height.
        transform.position = new Vector3(0.0f, height, transform.position.z);
        if (m_Animator)
        {
            m_Animator.SetBool("Resurrecting", true);
        }
    }

    public void FinishResurrection()
    {
        Resurrected = false;
        m_RigidBody.useGravity = true;
        if (m_Animator)
        {
            m_Animator.SetBool("Resurrecting", false);
        }
    }

    public void OnHookReached()
    {
        // Reaching the hook goes straight into a new aim, with the pointer start reset to its
        // current position.
        AimHook();
        m_Collider.enabled = true;
    }

	public enum ClimbState
	{
		Idle,
		Aim,
		Shoot,
		Climb
	}

} 
