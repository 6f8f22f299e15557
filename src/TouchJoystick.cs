/*
 * Turns a touch inside a normalised screen rectangle into joystick axes. Each LateUpdate either
 * updates the held touch's offset from where it began, or, when idle, claims the first new touch
 * in range that no other joystick holds. The offset is clamped to half of Size and divided by
 * that, keeping each axis within -1..1. A touch that starts on an interface button produces no
 * movement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TouchJoystick : MonoBehaviour 
{
	public Vector2 rangeMin = new Vector2(0f, 0f);
	public Vector2 rangeMax = new Vector2(1f, 1f);
	public float Size;

	/// <summary>
	/// Shared by all joysticks so two of them never claim the same finger.
	/// </summary>
	public static List<VCTouchWrapper> touchesInUse = new List<VCTouchWrapper>();
	private float dragDeltaMagnitudeMax;
	private float _dragDeltaMagnitudeMaxSq;
	private Vector2 _movingPartOrigin;
	private Vector2 _touchOrigin;
	private bool _wasDragging;
	
	private bool _visible = true;
	
	private Vector2 _delta;
	
	private VCTouchWrapper _touch;
	
	public float AxisXRaw {
		get {
			// With Size 0.2 the limit is 0.1, so a drag 0.05 screen widths to the right gives 0.5.
			return _delta.x / dragDeltaMagnitudeMax;
		}
	}

	public float AxisYRaw {
		get {
			return _delta.y / dragDeltaMagnitudeMax;
		}
	}

	public float AngleRadians {
		get {
			return Mathf.Atan2 (AxisYRaw, AxisXRaw);
		}
	}

	public float AngleDegrees {
		get {
			return (180 / Mathf.PI) * AngleRadians;
		}
	}

	public bool Dragging {
		get {
			// Active also returns true once on the first read after the phase becomes Ended, so a
			// release still counts as dragging for one frame.
			return _touch != null && _touch.Active;
		}
	}
		
	void InitOriginValues() {
		_touchOrigin = _movingPartOrigin = new Vector2(0.5f, 0.5f);
	}
	
	void UpdateTransform(Transform t, Vector3 p, float Offset) 
	{
		InterfaceHelpers.UpdateInterfacePlane (t, p, new Vector2 (Size / Interface.ResolutionAspect, Size), Offset);
	}
	
	/// <summary>
	/// Sets the start point to the touch's current position in 0..1 screen units; it runs on the
	/// frame the touch is claimed.
	/// </summary>
	void ProcessTouch(VCTouchWrapper tw) {
		_touchOrigin.x = tw.position.x / Screen.width;
		_touchOrigin.y = tw.position.y / Screen.height;
		_movingPartOrigin = _touchOrigin;
	}
	
	void SetVisible(bool visible) 
	{
		if (_visible != visible) 
		{
			_visible = visible;
		}
	}
	
	void Start() {
		Init();
	}
	
	private bool Init() 
	{
		_delta = default(Vector2);
		dragDeltaMagnitudeMax = Size * 0.5f;
		_dragDeltaMagnitudeMaxSq = dragDeltaMagnitudeMax * dragDeltaMagnitudeMax;
		InitOriginValues();
		
		return true;
	}
	
	void LateUpdate() {
		PerformUpdate();
	}

	bool IsPositionOnButton(Vector2 p)
	{
		// Only buttons whose planes are active are tested.
		if (
			(Interface.PauseContinueButton.tPlane.tPlane.gameObject.activeSelf && InterfaceHelpers.IsPointInDimensions (p, Interface.PauseContinueButton.bSize, Interface.PauseContinueButton.bPosition, true))
			||
			(Interface.AimButton.tPlane.tPlane.gameObject.activeSelf && InterfaceHelpers.IsPointInDimensions (p, Interface.AimButton.bSize, Interface.AimButton.bPosition, true))
			||
			(Interface.ReloadButton.tPlane.tPlane.gameObject.activeSelf && InterfaceHelpers.IsPointInDimensions (p, Interface.ReloadButton.bSize, Interface.ReloadButton.bPosition, true))
			||
			(Interface.ChangeWeaponButton.tPlane.tPlane.gameObject.activeSelf && InterfaceHelpers.IsPointInDimensions (p, Interface.ChangeWeaponButton.bSize, Interface.ChangeWeaponButton.bPosition, true))
			||
			(Interface.FireButton.tPlane.tPlane.gameObject.activeSelf && InterfaceHelpers.IsPointInDimensions (p, Interface.FireButton.bSize, Interface.FireButton.bPosition, true))
		)
			return true;
		else
			return false;
	}
	
	void PerformUpdate() {
		if (Dragging) {
			// _visible was set at the end of the previous frame, so axes stay at zero while the
			// touch began on a button.
			if (_visible) {

				UpdateDelta();
			}
		} else {
			if (_wasDragging) {
				// Runs on the first idle frame after a release, zeroing the axes and freeing the
				// finger for other joysticks.
				StopDragging();
			}
			
			VCTouchWrapper touch;
			
			for (int i = 0; i < VCTouchController.Instance.touches.Count; i++) {
				touch = VCTouchController.Instance.touches[i];
				
				if (!touchesInUse.Any(x => x.fingerId == touch.fingerId)) {
					Vector2 p = new Vector2(touch.position.x/Screen.width, touch.position.y/Screen.height);
					// Only a touch in its Began phase qualifies, so a finger sliding in from
					// elsewhere is ignored.
					if (p.x >= rangeMin.x && p.x <= rangeMax.x 
					    && p.y >= rangeMin.y && p.y <= rangeMax.y
					    && touch.phase == TouchPhase.Began) {
						SetTouch(touch);
						
						break;
					}
				}
			}
			
			if (_touch != null) {
				ProcessTouch(_touch);
			}
		}

		// Requires a claimed, active touch that did not begin on a button, and either the Play
		// screen or a range starting at x >= 0.25.
		SetVisible (_touch != null && (Interface.CurrentScreen == Interface.Screens.Play || rangeMin.x >= 0.25f)
		          && !IsPositionOnButton(_movingPartOrigin) && Dragging);
	}
	
	void UpdateDelta() 
	{
		_delta.x = _touch.position.x / Screen.width - _touchOrigin.x;
		// The vertical offset is divided by ResolutionAspect before the length check.
		_delta.y = (_touch.position.y / Screen.height - _touchOrigin.y) / Interface.ResolutionAspect;

		if (_delta.sqrMagnitude > _dragDeltaMagnitudeMaxSq) {
			// With a limit of 0.1, an offset of (0.3, 0.4), length 0.5, is cut to (0.06, 0.08).
			_delta = _delta.normalized * dragDeltaMagnitudeMax;
		}
	}
	
	void SetTouch(VCTouchWrapper tw) {
		_touch = tw;
		touchesInUse.Add(tw);
		
		_wasDragging = true;
	}
	
	void StopDragging() {
		_delta = Vector2.zero; 
		_wasDragging = false;
		touchesInUse.Remove(_touch);
		_touch = null;
	}
}
