/*
 * Forwards OnAfraidAnimComplete calls to OnAfraidAnimPlayed subscribers; OnDestroy drops them all
 * so none outlive the component.
 */
using UnityEngine;


[RequireComponent(typeof(Animator))]
public class CollideableAnimationsCallback : KTMonoBehaviour
{
	public delegate void AfraidAnimCompleteDelegate();
	public event AfraidAnimCompleteDelegate OnAfraidAnimPlayed;
	private void OnDestroy()
	{
		OnAfraidAnimPlayed = null;
	}

	private void OnAfraidAnimComplete()
	{
		if (OnAfraidAnimPlayed != null)
		{
			OnAfraidAnimPlayed();
		}
	}
}
