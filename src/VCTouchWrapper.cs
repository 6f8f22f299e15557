/*
 * Mutable copy of a Unity Touch that touch controllers can fill and reuse between frames. Active
 * counts Began, Moved and Stationary as held, and reports true once more on the first read after
 * the phase changes to Ended.
 */
using UnityEngine;

public class VCTouchWrapper
{
	public int fingerId;
	public TouchPhase phase;
	public TouchPhase lastPhase;
	public Vector2 position;
	public Vector2 deltaPosition;
	public bool visited;
	public bool debugTouch;

	public bool Active
	{
		get
		{
			bool justEnded = false;
			// The getter updates lastPhase, so a second read in the same frame after Ended returns
			// false.
			if (lastPhase != phase)
			{
				if (phase == TouchPhase.Ended)
					justEnded = true;

				lastPhase = phase;
			}
		
			return phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary || justEnded== true;
		}
	}

	public VCTouchWrapper()
	{
		visited = false;
		position = new Vector2();
		deltaPosition = new Vector2();
		// Canceled phase and fingerId -1 mark a wrapper that holds no finger.
		phase = TouchPhase.Canceled;
		fingerId = -1;
	}
	
	public VCTouchWrapper(Vector2 position)
	{
		visited = true;
		this.position = position;
		deltaPosition = new Vector2();
		// Builds a touch that is already in its Began phase with finger 0.
		fingerId = 0;
		phase = TouchPhase.Began;
	}
	
	public VCTouchWrapper(Touch touch)
	{
		Set(touch);
	}

	public void Reset()
	{
		visited = false;
		position = Vector2.zero;
		deltaPosition = Vector2.zero;
		phase = TouchPhase.Ended;
		fingerId = -1;

		debugTouch = false;
	}

	public void Set(Touch touch)
	{
		visited = true;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		phase = touch.phase;
		fingerId = touch.fingerId;
	}
}
