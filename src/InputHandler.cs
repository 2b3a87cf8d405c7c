/*
 * Turns UI pointer events into a single tracked press. It remembers the first pointer's id and
 * start position, and forwards down and up events to the delegates Climber sets. It also reports
 * how far the active touch has moved from the start position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public delegate void OnInputDownDelegate(Vector3 position);
	public delegate void OnInputUpDelegate(Vector3 position);

	public OnInputDownDelegate OnInputDown;
	public OnInputUpDelegate OnInputUp;

	private bool m_HasPointer;
	private int m_ActivePointer;
	private Vector3 m_StartPosition;

    public void OnPointerDown(PointerEventData eventData)
    {
		// Only the first pointer is tracked; further presses are ignored until it lifts.
		if (!m_HasPointer)
		{
			m_HasPointer = true;
			m_ActivePointer = eventData.pointerId;

			m_StartPosition = eventData.position;

			if (OnInputDown != null)
			{
				OnInputDown(eventData.position);
			}
		}
    }		
		
	public void OnPointerUp(PointerEventData eventData)
	{
		// A release from any pointer other than the tracked one is ignored.
		if (m_HasPointer && m_ActivePointer == eventData.pointerId)
		{
			m_ActivePointer = 0;
			m_StartPosition = new Vector3();

			m_HasPointer = false;

			if (OnInputUp != null)
			{
				OnInputUp(eventData.position);
			}
		}
	}

    public bool HasInput()
    {
        return m_HasPointer;
    }

	public Vector3 GetActivePointerPosition()
	{
		if (m_HasPointer)
		{
			// The position is found by matching the tracked pointer id against touch finger ids.
			// With no matching touch it returns the zero vector, so the offset becomes minus the
			// start position.
			foreach (Touch t in Input.touches)
			{
				if (t.fingerId == m_ActivePointer)
				{
					return t.position;
				}
			}
		}

		return new Vector3();
	}

	public void SetStartPositionToCurrentPosition()
	{
		m_StartPosition = GetActivePointerPosition();
	}

	public Vector3 GetInputOffset()
	{
		return GetActivePointerPosition() - m_StartPosition;
	}

}
