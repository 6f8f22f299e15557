/*
 * Builds and updates a screen-space interface drawn by a dedicated orthographic camera: flat
 * planes, buttons and text meshes placed by viewport coordinates. InstantiateInterfaceCamera must
 * run first, since the placement methods read the static InterfaceCamera. The Instantiate methods
 * create the objects and their materials. The Update methods are meant to be called each frame:
 * they move a plane's alpha toward 0 or a maximum, hide it when alpha is not above zero, and
 * rescale it until its rendered bounds match a requested viewport size. Touch tests normalise the
 * positions in TouchJoystick.touchesInUse to screen fractions and compare them with button shapes.
 */
using UnityEngine;

public class InterfaceHelpers : MonoBehaviour
{
	/// <summary>
	/// ColorA is the alpha currently applied and ColorANext the target it is moved toward; bSize
	/// and bPosition are in the same 0..1 screen fractions as the normalised touches.
	/// </summary>
	public class InterfaceButton
	{
		public InterfacePlane tPlane;
		public Vector2 bSize;
		public Vector2 bPosition;
		public float ColorA;
		public float ColorANext;
	}
	
	/// <summary>
	/// tSize is the wanted width of the text in viewport units; tPosition keeps the last position
	/// given to UpdateTextPlane.
	/// </summary>
	public class TextPlane
	{
		public Transform tPlane;
		public TextAnchor textAnchor;
		public float tSize;
		public Vector2 tPosition;
		public TextMesh tMesh;
		public Material tMaterial;
		public float ColorA;
		public float ColorANext;
	}
	
	public class InterfacePlane
	{
		public Transform tPlane;
		public Material tMaterial;
		public float ColorA;
		public float ColorANext;
	}
	
	/// <summary>
	/// Stays null until InstantiateInterfaceCamera runs, and UpdateInterfacePlane and
	/// UpdateTextPlane dereference it.
	/// </summary>
	public static Camera InterfaceCamera;
	
	public static void InstantiateInterfaceCamera()
	{
		/* Instantiate Interface Camera */
		GameObject InterfaceCameraGO = new GameObject("InterfaceCamera");
		InterfaceCamera = InterfaceCameraGO.AddComponent<Camera>();

		// Clearing only depth lets this camera draw on top of cameras with a lower depth without
		// wiping their image.
		InterfaceCamera.depth = 3;
		
		InterfaceCamera.clearFlags = CameraClearFlags.Depth;
		// Only objects on the Interface layer are drawn by this camera.
		InterfaceCamera.cullingMask = Helpers.GetLayerCullingMask("Interface");

		InterfaceCamera.orthographic = true;
		InterfaceCamera.orthographicSize = 10;

		InterfaceCamera.nearClipPlane = 1.0f;
		InterfaceCamera.farClipPlane = 1000.0f;
		/* End */
	}
	
	/* Is Point in specific dimensions (button if called from IsInButton()) */
	public static bool IsPointInDimensions(Vector2 p, Vector2 bs, Vector2 bp, bool button)
	{
		bool b = false;
		// Half-extents; for the button test only the x half-width is used, as a radius, and bs.y
		// is ignored.
		Vector2 bbs = bs * 0.5f;
		
		// Example with aspect A, bs=(0.2,0.2), bp=(0.5,0.5), p=(0.55,0.5): radius 0.1A, distance
		// 0.05A, so 0.0025A² < 0.01A² and the point counts as inside the circle.
		if (button)
		{
			// Position is a point in 16:9 resolution, we need to convert it to current aspect ratio
			
			Vector2 np = new Vector2(p.x * Interface.ResolutionAspect, p.y);
			Vector2 bNPos = new Vector2(bp.x * Interface.ResolutionAspect, bp.y);
			
			float Size = bbs.x * Interface.ResolutionAspect;
			float SizeSqr = Size * Size;
			
			b = (bNPos - np).sqrMagnitude < SizeSqr;
		}
		else
		{
			// Strict comparisons, so a point exactly on an edge of the rectangle is outside.
			b = p.x > bp.x - bbs.x && p.x < bp.x + bbs.x &&
			    p.y > bp.y - bbs.y && p.y < bp.y + bbs.y;
		}
		
		return b;
	}
	
	public static bool IsButtonPressed(InterfaceButton b, bool CurrentPressing)
	{
		// Buttons always use the circular test.
		return IsPressed(b.bSize, b.bPosition, CurrentPressing, true);
	}

	public static bool IsPressed(Vector2 bSize, Vector2 bPosition, bool CurrentPressing, bool button)
	{
		// For every touch
		bool b = false;
		
		if (TouchJoystick.touchesInUse.Count > 0)
		{
			// At most the first two touches are checked, and with no touches the result is false.
			for (int i = 0; i < TouchJoystick.touchesInUse.Count && i < 2; i++)
			{
				Vector2 p = TouchJoystick.touchesInUse[i].position;
				p = new Vector2(p.x / Screen.width, p.y / Screen.height);
			
				// With CurrentPressing true any touch over the shape counts; otherwise only a
				// touch whose phase is Ended, i.e. a release over the button.
				b = IsPointInDimensions(p, bSize, bPosition, button) && 
					((!CurrentPressing && TouchJoystick.touchesInUse[i].phase == TouchPhase.Ended) || CurrentPressing);

				if (b)
					break;
			}
		}

		return b;
	}

	public static void UpdateButtonColorAAndButtonActivenessAndButtonRendering(InterfaceButton b, bool a, float TimePeriod, float ButtonOffset)
	{
		// A hidden button keeps running toward alpha 0; the step handed to Helpers.SlowlySetBase
		// is deltaTime / TimePeriod.
		b.ColorANext = a ? 1 : 0;
		b.ColorA = Helpers.SlowlySetBase(b.ColorA, b.ColorANext, Time.deltaTime / TimePeriod);

		// Once alpha is not above zero the object is deactivated and no colour or placement work
		// is done.
		bool active = b.ColorA > 0;
		b.tPlane.tPlane.gameObject.SetActive(active);

		if (active)
		{
			Material m = b.tPlane.tMaterial;
			Color c = m.color;

			m.color = Helpers.ChangeColorAlpha(c, b.ColorA);

			// A zero or negative size skips placement, leaving the plane's transform unchanged.
			if (b.bSize.x > 0 && b.bSize.y > 0)
				UpdateInterfacePlane(b.tPlane.tPlane, b.bPosition, b.bSize, ButtonOffset);
		}
	}
	
	public static void UpdateTextPlaneColorAAndTextPlaneActiveness(TextPlane t, bool a, float TimePeriod)
	{
		t.ColorANext = a ? 1 : 0;
		t.ColorA = Helpers.SlowlySetBase(t.ColorA, t.ColorANext, Time.deltaTime / TimePeriod);

		bool active = t.ColorA > 0;
		t.tPlane.gameObject.SetActive(active);

		if (active)
		{
			Material m = t.tMaterial;
			Color c = m.color;
			
			m.color = Helpers.ChangeColorAlpha(c, t.ColorA);
		}
	}
	
	public static void UpdateInterfacePlaneColorAAndInterfacePlaneActiveness(InterfacePlane t, bool a, float TimePeriod, float MaxColorA = 1.0f)
	{
		// MaxColorA lets a plane fade in only to partial opacity.
		t.ColorANext = a ? MaxColorA : 0;
		t.ColorA = Helpers.SlowlySetBase(t.ColorA, t.ColorANext, Time.deltaTime / TimePeriod);
		
		bool active = t.ColorA > 0;
		t.tPlane.gameObject.SetActive(active);
		
		if (active)
		{
			Material m = t.tMaterial;
			Color c = m.color;
			
			m.color = Helpers.ChangeColorAlpha(c, t.ColorA);
		}
	}

	public static Vector4 GetBoundsBordersInViewport(Bounds b, Camera cam)
	{
		// Start at opposite infinities so the first corner sets all four borders.
		float left = float.PositiveInfinity,
		      right = float.NegativeInfinity,
			  lower = float.PositiveInfinity,
			  upper = float.NegativeInfinity;
		
		Vector3[] Corners = Helpers.GetBoundsCorners(b);
		
		for (int i = 0; i < Corners.Length; i++)
		{
			Vector3 p = cam.WorldToViewportPoint(Corners[i]);
			
			if (p.x < left)
				left = p.x;
			if (p.x > right)
				right = p.x;
			
			if (p.y < lower)
				lower = p.y;
			if (p.y > upper)
				upper = p.y;
		}
		
		// Packed as x=left, y=right, z=lower, w=upper.
		return new Vector4(left,right,lower,upper);
	}

	public static InterfaceButton InstantiateInterfaceButton(string name, Material m, bool shadowed, Color c, Color ShadowColor, bool Button)
	{
		InterfaceButton b = new InterfaceButton();
		
		b.tPlane = InstantiateInterfacePlane(name, m, shadowed, c, ShadowColor, Button);
		
		return b;
	}

	public static InterfacePlane InstantiateInterfacePlane(string name, Material m, bool shadowed, Color c, Color ShadowColor, bool Button)
	{
		InterfacePlane i = new InterfacePlane();
		
		GameObject tGO = new GameObject(name);
		
		MeshFilter MF = tGO.gameObject.AddComponent<MeshFilter>();
		MeshRenderer MR = tGO.gameObject.AddComponent<MeshRenderer>();
		
		// The layer must be the interface layer so that InterfaceCamera's culling mask draws it.
		MF.mesh = Interface.InterfacePlaneMesh;
		tGO.layer = Layers.InterfaceLayer;

		/* Material */
		if (m != null)
		{
			// Button overrides shadowed; otherwise shadowed chooses the shadowed or plain texture
			// shader.
			if (Button)
				m.shader = Interface.InterfaceButtonShader;
			else
				m.shader = shadowed ? Interface.InterfaceTextureShadowedShader : Interface.InterfaceTextureShader;
			
			m.color = c;
			
			m.SetColor("_ShadowColor", ShadowColor);
		}
		/* End */
		
		tGO.renderer.castShadows = false;
		tGO.renderer.receiveShadows = false;

		tGO.renderer.material = m;
		// Later alpha changes go to the material read back from this renderer.
		i.tMaterial = tGO.renderer.material;
		
		i.tPlane = tGO.transform;
		
		return i;
	}

	public static void UpdateInterfacePlane(Transform gp, Vector2 p, Vector2 s, float zOffset)
	{
		// p is a viewport point, placed nearClipPlane + zOffset in front of the camera.
		Vector3 np = InterfaceCamera.ViewportToWorldPoint(new Vector3(p.x, p.y, InterfaceCamera.nearClipPlane + zOffset));
		gp.position = np;

		Helpers.LookAtCameraWithConstantView(gp, InterfaceCamera);

		if (gp.renderer)
		{
			// The size is measured from the world bounds after moving and turning, projected into
			// the viewport.
			Vector4 Bounds = GetBoundsBordersInViewport(gp.renderer.bounds, InterfaceCamera);
			
			float CurSizeX = Bounds.y - Bounds.x;
			float CurSizeY = Bounds.w - Bounds.z;
			
			if (!Mathf.Approximately(s.x, CurSizeX) || !Mathf.Approximately(s.y, CurSizeY))
			{
				// Each axis is scaled by wanted/current: with s.x=0.2, a measured width of 0.1 and
				// localScale.x=1, the new scale is 2.
				Vector3 SizeMult = new Vector3(
					                  gp.localScale.x * (s.x / CurSizeX),
					                  gp.localScale.y * (s.y / CurSizeY),
									  gp.localScale.z
				                       );
				
				gp.localScale = SizeMult;
			}
		}
	}
	
	public static TextPlane InstantiateTextPlane(string tText, float tSize, TextAnchor ta, Color c, Color ShadowColor, bool shadowed = true)
	{
		/* Create text plane */
		TextPlane t = new TextPlane();
		// The prefab is expected to carry a renderer and a TextMesh.
		t.tPlane = (Instantiate(Interface.TextPrefab) as GameObject).transform; // it is a plane
		/* End */

		/* Material */
		Material m = Instantiate(t.tPlane.renderer.sharedMaterial) as Material;
		
		m.color = c;
		m.SetColor("_ShadowColor", ShadowColor);
		
		m.shader = shadowed ? Interface.InterfaceTextShader : Interface.InterfaceTextureShader;
		t.tPlane.renderer.material = m;
		t.tMaterial = t.tPlane.renderer.material;
		/* End */
		
		t.tPlane.renderer.castShadows = false;
		t.tPlane.renderer.receiveShadows = false;

		t.textAnchor = ta;
		t.tMesh = t.tPlane.GetComponent<TextMesh>();
		t.tMesh.anchor = t.textAnchor;
		t.tMesh.text = tText;
		t.tSize = tSize;
		
		return t;
	}
	
	public static void UpdateTextPlane(TextPlane t, Vector2 p, float zOffset = 10)
	{
		t.tPosition = p;

		Vector3 np = InterfaceCamera.ViewportToWorldPoint(new Vector3(p.x, p.y, InterfaceCamera.nearClipPlane + zOffset));
		// After placing, the plane is turned to look along the camera's forward with the camera's
		// up, so it lies parallel to the view.
		t.tPlane.position = np;
		
		/* Make look at camera */
		Quaternion q = InterfaceCamera.transform.rotation;

		// Rotate according to camera
		t.tPlane.LookAt(t.tPlane.position + q * Vector3.forward, q * Vector3.up);
		/* End */

		Vector4 Bounds = GetBoundsBordersInViewport(t.tPlane.renderer.bounds, InterfaceCamera);
		
		float CurSizeX = Bounds.y - Bounds.x;

		if (!Mathf.Approximately(t.tSize, CurSizeX))
		{
			// One ratio for both axes matches only the width and keeps the text's proportions.
			float SizeRatio = t.tSize / CurSizeX;
			
			Vector3 SizeMult = new Vector3(
				t.tPlane.localScale.x * SizeRatio,
				t.tPlane.localScale.y * SizeRatio,
				t.tPlane.localScale.z
				);
			
			t.tPlane.localScale = SizeMult;
		}

		// Half the scale growth in y, along world Y: localScale.y=3 gives a shift of 1.
		Vector3 corr = new Vector3(0.0f, (t.tPlane.localScale.y - 1.0f) * 0.5f, 0.0f);

		// Upper anchors move up, lower anchors down; middle anchors stay put.
		if (t.textAnchor == TextAnchor.UpperLeft || 
		    t.textAnchor == TextAnchor.UpperCenter ||
		    t.textAnchor == TextAnchor.UpperRight)
		{
			t.tPlane.position += corr;
		}
		else if (t.textAnchor == TextAnchor.LowerLeft || 
		         t.textAnchor == TextAnchor.LowerCenter ||
		         t.textAnchor == TextAnchor.LowerRight)
		{
			t.tPlane.position -= corr;
		}
	}
}
