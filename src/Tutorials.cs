/*
 * Steps new players through aiming, shooting and climbing as a small state machine driven by the
 * climber's events. The flow runs aiming → shooting → waiting → climbing, and then back to
 * shooting for up to GameValues.TutorialSteps rounds. Prompts freeze the game through
 * Time.timeScale, and the matching player action restores it. Releasing at the wrong moment
 * abandons the climbing steps and restarts from the aim prompt.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// This class controls and executes tutorials step by step
/// </summary>
public class Tutorials : MonoBehaviour
{
	public static Tutorials Instance;

	public GameObject AimTutorial;
	public GameObject ShootTutorial;
	public GameObject ClimbTutorial;

	private bool m_InTutorialSteps;
	private int m_StepCount;

	private tutorialSteps m_CurrentStep;
	private enum tutorialSteps
	{
		none,
		aiming,
		shooting,
		waiting,
		climbing
	}

	void Awake()
	{
		Instance = this;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_InTutorialSteps && m_CurrentStep == tutorialSteps.waiting)
		{
			float dist = Vector3.Distance(Hook.Instance.transform.position, Climber.Instance.transform.position);

			// Once the hook is more than 4.5 units from the climber and nothing blocks it, the
			// climb prompt appears and time stops until OnClimberClimbing resumes it.
			if (dist > 4.5f && !Climber.Instance.HookObstructed())
			{
				ClimbTutorial.SetActive(true);
				Time.timeScale = 0;
			}
		}
	}

	public void ShowAimTutorial(bool freezeTime = false)
	{
		AimTutorial.SetActive(true);
		m_CurrentStep = tutorialSteps.aiming;

		if (freezeTime)
			Time.timeScale = 0.0f;
	}

	public void OnClimberAiming()
	{
		// m_StepCount survives ResetTutorials; only RestartTutorials sets it back to zero.
		if (m_CurrentStep == tutorialSteps.climbing)
		{
			ClimbTutorial.SetActive(false);
			m_StepCount++;

			// When fewer rounds than TutorialSteps are done, the game freezes and the player is
			// sent back to the shooting step for another round.
			if (m_StepCount < GameValues.TutorialSteps)
			{
				m_CurrentStep = tutorialSteps.shooting;
				AimTutorial.SetActive(true);
				Time.timeScale = 0;
			}
			else
			{
				m_InTutorialSteps = false;
				ResetTutorials();
			}
		}

		if (m_CurrentStep == tutorialSteps.aiming)
		{
			AimTutorial.SetActive(false);
			ShootTutorial.SetActive(true);
			m_CurrentStep = tutorialSteps.shooting;
		}
	}

	public void OnClimberShooting()
	{
		if (m_CurrentStep == tutorialSteps.shooting)
		{
			AimTutorial.SetActive(false);
			ShootTutorial.SetActive(false);
			Time.timeScale = 1;

			// The waiting and climbing steps are entered only while the high score is below
			// TutorialScore; otherwise the tutorial ends after the shot.
			if (Player.Instance.GetPlayerData().HighScore < GameValues.TutorialScore)
			{
				m_InTutorialSteps	= true; 
				m_CurrentStep		= tutorialSteps.waiting;
			}
		}
	}

	public void OnClimberClimbing()
	{
		if (m_CurrentStep == tutorialSteps.waiting)
		{
			Time.timeScale		= 1;
			m_CurrentStep		= tutorialSteps.climbing;
		}
	}

	public void OnClimberReleasing()
	{
		if (m_InTutorialSteps)
		{
			if (m_CurrentStep == tutorialSteps.climbing)
			{
				OnClimberAiming();
			}
			else // not climbing but releasing, that means this is not the best tutorial strategy. Stop tutorials regarding climbing
			{
				// Releasing outside the climbing step restarts from a frozen aim prompt.
				ResetTutorials();
				ShowAimTutorial(true);
			}
		}
	}

	private void ResetTutorials()
	{
		AimTutorial.SetActive(false);
		ShootTutorial.SetActive(false);
		ClimbTutorial.SetActive(false);

		m_InTutorialSteps					= false;
		m_CurrentStep						= tutorialSteps.none;
		// Always restores normal time, so no exit path leaves the game frozen.
		Time.timeScale						= 1;
	}

	public void RestartTutorials()
	{
		ResetTutorials();
		m_StepCount = 0;
	}
}
