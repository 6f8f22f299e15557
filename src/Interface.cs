using UnityEngine;

public class Interface : MonoBehaviour {
	public static InterfaceHelpers.InterfaceButton PauseContinueButton;

	/// <summary>
	/// The pause material is applied when the button is created; the continue material is only
	/// prepared in InstantiateInterface to match it.
	/// </summary>
	public static Material PauseButtonMaterial;
	public static Material ContinueButtonMaterial;

	public static InterfaceHelpers.InterfaceButton AimButton;
	public static InterfaceHelpers.InterfaceButton FireButton;
	public static InterfaceHelpers.InterfaceButton ReloadButton;
	public static InterfaceHelpers.InterfaceButton ChangeWeaponButton;

	public static Mesh InterfacePlaneMesh;

	public static Shader InterfaceTextShader;
	public static Shader InterfaceTextureShader;
	public static Shader InterfaceTextureShadowedShader;
	public static Shader InterfaceButtonShader;
	
	/// <summary>
	/// Count is not a real screen. LastScreen starts at Count, so it matches none of Pause, Play or
	/// Map.
	/// </summary>
	public enum Screens {Pause, Play, Map, Count};
	public static Screens LastScreen = Screens.Count;
	public static Screens CurrentScreen = Screens.Pause;
	
	/// <summary>
	/// A dark grey of 0.125 per channel. The text planes add 1/16 to it, so their text is 0.1875
	/// grey.
	/// </summary>
	public static Color ButtonColor = new Color(1.0f/8, 1.0f/8, 1.0f/8, 1.0f);
	public static Color ButtonShadowColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public static int  ButtonOffset = 5;

	/// <summary>
	/// Passed as the time period to every helper that updates a button's or plane's colour alpha
	/// and activeness.
	/// </summary>
	public static float MenuElementsVisibilityTimePeriod = 1.0f;
	
	public static GameObject TextPrefab;
	
	/// <summary>
	/// Sizes and offsets are fractions of the interface area. X values are used as they are; Y
	/// values are scaled by ResolutionAspect.
	/// </summary>
	public static float InterfaceOffset = 0.02f;
	/// <summary>
	/// Stays 0 until UpdateResolutionAspect runs. While it is 0, every height computed below
	/// collapses to 0.
	/// </summary>
	public static float ResolutionAspect = 0;
	
	public static float ButtonSideSize = 0.1f;

	public static InterfaceHelpers.TextPlane LevelNumberTextPlane;
	public static InterfaceHelpers.InterfacePlane LevelNumberBackground;
	/// <summary>
	/// Evaluated once at static initialisation as 0.08. Changing ButtonSideSize later does not
	/// update it.
	/// </summary>
	public static float LevelNumberSize = ButtonSideSize * 0.8f;
	/// <summary>
	/// Recomputed in UpdateInterface and shared by the kill counter and the level number, so both
	/// sit on the same row.
	/// </summary>
	public static float LevelNumberPlanePositionY = 0;
	
	public static InterfaceHelpers.InterfacePlane CreaturesKilled;
	public static InterfaceHelpers.TextPlane CreaturesKilledTextPlane;
	public static InterfaceHelpers.InterfacePlane CreaturesKilledTextBackground;
	
	public static InterfaceHelpers.TextPlane CopyrightTextPlane;

	/// <summary>
	/// The pause button goes first. A toggle of CurrentScreen in this call is therefore already
	/// seen by the Play-screen checks of the other buttons.
	/// </summary>
	public static void UpdateButtons()
	{
		UpdatePauseButton();
		UpdateFireButton();
		UpdateReloadButton();
		UpdateAimButton();
		UpdateChangeWeaponButton();
	}
	
	/// <summary>
	/// The level-row Y must be computed before the two planes that read it. Running the planes
	/// first would place them with the value from the previous call.
	/// </summary>
	public static void UpdateInterface()
	{
		UpdateButtons();
		
		// With offset 0.02, size 0.08 and an aspect of 1.5: (0.01 + 0.04) * 1.5 = 0.075, so Y =
		// 0.925.
		LevelNumberPlanePositionY = 1.0f - (InterfaceOffset*0.5f + LevelNumberSize*0.5f)*ResolutionAspect;

		UpdateCreaturesKilledPlane();
		UpdateLevelNumberPlane();
		UpdateCopyrightTextPlane();

		TouchControllerVisualArrows.UpdateVisualArrows();
	}
	
	public static void UpdateResolutionAspect()
	{
		ResolutionAspect = Helpers.GetResolutionAspect();
	}
	
	/// <summary>
	/// Shader.Find returns null for a name it cannot find, and the field then stays null.
	/// </summary>
	public static void ShadersLoad()
	{
		InterfaceTextShader = Shader.Find("InterfaceText");
		InterfaceTextureShader = Shader.Find("InterfaceTexture");
		InterfaceTextureShadowedShader = Shader.Find("InterfaceTextureShadowed");
		InterfaceButtonShader = Shader.Find("InterfaceButton");
	}

	public static void UpdateAimButton()
	{
		// Main.wsn indexes Main.wm.allWeapons and picks the weapon every button acts on.
		bool aimButtonNecessaryAndActive = TouchControllerVisualArrows.WasShown && CurrentScreen == Screens.Play && Main.wm.allWeapons[Main.wsn].UsesAim;		
		InterfaceHelpers.UpdateButtonColorAAndButtonActivenessAndButtonRendering(AimButton, aimButtonNecessaryAndActive, MenuElementsVisibilityTimePeriod, ButtonOffset);

		// Layout and input follow the button's actual activeness, as left by the helper, not the
		// bool above. Taps are ignored while the weapon is reloading.
		if (AimButton.tPlane.tPlane.gameObject.activeSelf && !Main.wm.allWeapons[Main.wsn].isReload)
		{
			AimButton.bSize     = new Vector2(ButtonSideSize,     ButtonSideSize*ResolutionAspect);
			// With DiagonalHalfK at 1: x = 1 - (0.04 + 0.15) = 0.81 and y = 0.06 * aspect, near
			// the bottom right.
			AimButton.bPosition = new Vector2(1.0f - (InterfaceOffset * 2 + ButtonSideSize * 1.5f)/Main.DiagonalHalfK, (InterfaceOffset*0.5f + ButtonSideSize*0.5f)*ResolutionAspect);

			// False here. Only the fire button passes true, and it does so for weapons that are
			// not single-fire.
			bool buttonUsed = InterfaceHelpers.IsButtonPressed(AimButton, false);
		
			if (buttonUsed)
			{
				Main.wm.allWeapons[Main.wsn].AimWeapon();
			}
		}
	}

	public static void UpdateChangeWeaponButton()
	{
		// Level 0 hides this button. The level text shows Level + 1, so this is the level
		// displayed as 1.
		bool changeWeaponButtonNecessaryAndActive = TouchControllerVisualArrows.WasShown && (CurrentScreen == Screens.Play) && (Main.Level > 0);		
		InterfaceHelpers.UpdateButtonColorAAndButtonActivenessAndButtonRendering(ChangeWeaponButton, changeWeaponButtonNecessaryAndActive, MenuElementsVisibilityTimePeriod, ButtonOffset);

		if (ChangeWeaponButton.tPlane.tPlane.gameObject.activeSelf)
		{
			ChangeWeaponButton.bSize     = new Vector2(ButtonSideSize,     ButtonSideSize*ResolutionAspect);
			// Mirrors the aim button's X across the centre: 0.19 / DiagonalHalfK from the left
			// edge.
			ChangeWeaponButton.bPosition = new Vector2((InterfaceOffset * 2 + ButtonSideSize * 1.5f)/Main.DiagonalHalfK, (InterfaceOffset*0.5f + ButtonSideSize*0.5f)*ResolutionAspect);

			bool buttonUsed = InterfaceHelpers.IsButtonPressed(ChangeWeaponButton, false);
		
			if (buttonUsed)
			{
				Main.wm.ChangeWeapon(true);
			}
		}
	}

	public static void UpdateFireButton()
	{
		bool fireButtonNecessaryAndActive = TouchControllerVisualArrows.WasShown && CurrentScreen == Screens.Play;
		InterfaceHelpers.UpdateButtonColorAAndButtonActivenessAndButtonRendering(FireButton, fireButtonNecessaryAndActive, MenuElementsVisibilityTimePeriod, ButtonOffset);

		if (FireButton.tPlane.tPlane.gameObject.activeSelf && !Main.wm.allWeapons[Main.wsn].isReload)
		{
			FireButton.bSize     = new Vector2(ButtonSideSize,     ButtonSideSize*ResolutionAspect);
			// x = 1 - (0.01 + 0.05) = 0.94 and y = 0.17 * aspect / DiagonalHalfK. This places the
			// fire button at the right edge, above the aim row.
			FireButton.bPosition = new Vector2(1.0f - (InterfaceOffset*0.5f + ButtonSideSize*0.5f), ((InterfaceOffset * 2) * 0.5f + ButtonSideSize * 1.5f)*ResolutionAspect/Main.DiagonalHalfK);
			
			// For weapons that are not single-fire, true is passed, so holding the button can keep
			// reporting a press.
			bool buttonUsed = InterfaceHelpers.IsButtonPressed(FireButton, !Main.wm.allWeapons[Main.wsn].singleFire);
			
			if (buttonUsed == true)
			{
				Main.wm.allWeapons[Main.wsn].Fire();
			}
			else
			{
				// Clears the flag on frames without a press, so a fire set on an earlier frame
				// does not stay set.
				Main.wm.allWeapons[Main.wsn].fire = false;
			}
		}
		else if (Main.wm.allWeapons[Main.wsn].fire)
		{
			// When the button is hidden or the weapon is reloading, a leftover fire flag is
			// cleared as well.
			Main.wm.allWeapons[Main.wsn].fire = false;
		}
	}
	
	public static void UpdateReloadButton()
	{
		// The button shows only while CanBeReloaded holds for the selected weapon.
		bool reloadButtonNecessaryAndActive = TouchControllerVisualArrows.WasShown && (CurrentScreen == Screens.Play) && (Main.wm.allWeapons[Main.wsn].CanBeReloaded());
		InterfaceHelpers.UpdateButtonColorAAndButtonActivenessAndButtonRendering(ReloadButton, reloadButtonNecessaryAndActive, MenuElementsVisibilityTimePeriod, ButtonOffset);

		if (ReloadButton.tPlane.tPlane.gameObject.activeSelf)
		{
			ReloadButton.bSize     = new Vector2(ButtonSideSize,     ButtonSideSize*ResolutionAspect);
			// With DiagonalHalfK at 1: x = 1 - (0.19 + 0.02 + 0.1) = 0.69. That is one button
			// width plus a gap left of the aim button.
			ReloadButton.bPosition = new Vector2(1.0f - ((InterfaceOffset * 2 + ButtonSideSize * 1.5f)/Main.DiagonalHalfK + (InterfaceOffset * Main.DiagonalHalfK + ButtonSideSize)), (InterfaceOffset*0.5f + ButtonSideSize*0.5f)*ResolutionAspect);
			
			bool buttonUsed = InterfaceHelpers.IsButtonPressed(ReloadButton, false);
			
			// Even when the button is shown, a tap starts a reload only if none is running. The
			// weapon must also use clips and have some left, or be a grenade launcher with grenade
			// ammo left.
			if (buttonUsed && !Main.wm.allWeapons[Main.wsn].isReload)
			{
				if (((Main.wm.allWeapons[Main.wsn].UsesClips) && (Main.wm.allWeapons[Main.wsn].clips > 0)) || ((Main.wm.allWeapons[Main.wsn].GunType == WeaponScript.gunType.GRENADE_LAUNCHER) && (Main.wm.allWeapons[Main.wsn].grenadeLauncher.ammoCount > 0)))
				{
					Main.wm.allWeapons[Main.wsn].Reload();
				}
			}
		}
	}
	
	public static void UpdatePauseButton()
	{
		// Shown on the Pause and Play screens and hidden on Map.
		bool pauseButtonNecessaryAndActive = CurrentScreen == Screens.Play || CurrentScreen == Screens.Pause;
		InterfaceHelpers.UpdateButtonColorAAndButtonActivenessAndButtonRendering(PauseContinueButton, pauseButtonNecessaryAndActive, MenuElementsVisibilityTimePeriod, ButtonOffset);

		if (PauseContinueButton.tPlane.tPlane.gameObject.activeSelf)
		{
			PauseContinueButton.bSize     = new Vector2(ButtonSideSize,     ButtonSideSize*ResolutionAspect);
			// x = 0.06 with the same Y as the fire button, so it mirrors fire at the left edge.
			PauseContinueButton.bPosition = new Vector2(InterfaceOffset*0.5f + ButtonSideSize*0.5f, ((InterfaceOffset * 2) * 0.5f + ButtonSideSize * 1.5f)*ResolutionAspect/Main.DiagonalHalfK);

			bool buttonUsed = InterfaceHelpers.IsButtonPressed(PauseContinueButton, false);
			
			if (buttonUsed)
			{
				// Each accepted press flips between Pause and Play.
				if (CurrentScreen == Screens.Pause)
				{
					CurrentScreen = Screens.Play;
				}
				else // Playing
				{
					CurrentScreen = Screens.Pause;
				}
			}
		}
	}

	/// <summary>
	/// Updates three parts of the kill counter on the level row: the icon, the text and the
	/// background bar. All three share one visibility condition.
	/// </summary>
	public static void UpdateCreaturesKilledPlane()
	{
		bool creaturesKilledInterfaceActive = TouchControllerVisualArrows.WasShown && CurrentScreen == Screens.Play && !Main.GameEnded;
		InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness(CreaturesKilled, creaturesKilledInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		float scaleOfCreaturesKilledInterface = 0.8f;
		
		// At scale 0.8 the icon is 0.08 wide and 0.08 * aspect tall.
		Vector2 creaturesKilledInterfaceSize        = new Vector2(ButtonSideSize, ButtonSideSize*ResolutionAspect)*scaleOfCreaturesKilledInterface;
		// x = 0.01 + 0.04 = 0.05. The icon's left edge lands at 0.01, the same edge as the
		// background bar.
		Vector2 creaturesKilledInterfacePosition    = new Vector2(InterfaceOffset*0.5f + creaturesKilledInterfaceSize.x*0.5f, LevelNumberPlanePositionY);
		
		if (CreaturesKilled.tPlane.gameObject.activeSelf)
		{
			// The icon is drawn 1.4333 times the base size and shifted 5% of its width right and
			// 7.5% of its height down.
			InterfaceHelpers.UpdateInterfacePlane(CreaturesKilled.tPlane, 
		   	                                      creaturesKilledInterfacePosition + new Vector2(creaturesKilledInterfaceSize.x*0.05f, -creaturesKilledInterfaceSize.y*0.075f),
		                                          creaturesKilledInterfaceSize*1.4333f,
		                                          ButtonOffset);
		}
		
		// Width 0.1 * 2.24 * 0.8 = 0.1792, centred at 0.01 + 0.0896 = 0.0996, so it starts at x =
		// 0.01 like the icon.
		Vector2 creaturesKilledTextBackgroundSize = new Vector2(ButtonSideSize*2.24f, ButtonSideSize*ResolutionAspect)*scaleOfCreaturesKilledInterface;
		Vector2 creaturesKilledTextBackgroundPos  = new Vector2(InterfaceOffset*0.5f + creaturesKilledTextBackgroundSize.x*0.5f, creaturesKilledInterfacePosition.y);
		
		InterfaceHelpers.UpdateTextPlaneColorAAndTextPlaneActiveness(CreaturesKilledTextPlane, creaturesKilledInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		if (CreaturesKilledTextPlane.tPlane.gameObject.activeSelf)
		{
			// The text is shifted right by 18% of the bar width (about 0.032) so it sits past the
			// icon, and down by 12.5% of the bar height.
			InterfaceHelpers.UpdateTextPlane(CreaturesKilledTextPlane, 
		                                     creaturesKilledTextBackgroundPos + new Vector2(creaturesKilledTextBackgroundSize.x*0.18f, -creaturesKilledTextBackgroundSize.y*0.125f), 
			                                 10);
		}

		InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness(CreaturesKilledTextBackground, creaturesKilledInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		if (CreaturesKilledTextBackground.tPlane.gameObject.activeSelf)
		{
			InterfaceHelpers.UpdateInterfacePlane(CreaturesKilledTextBackground.tPlane, 
		                                          creaturesKilledTextBackgroundPos,
		                                          creaturesKilledTextBackgroundSize,
		                                          ButtonOffset);
		}
	}

	public static void UpdateLevelNumberPlane()
	{
		bool levelInterfaceActive = TouchControllerVisualArrows.WasShown && (CurrentScreen == Screens.Play) && !Main.GameEnded;
		
		// x = 1 - (0.01 + 0.04) = 0.95. The level number sits at the top right and mirrors the
		// kill counter on the same row.
		Vector2 levelNumberPosition = new Vector2(1.0f - (InterfaceOffset*0.5f + LevelNumberSize*0.5f), LevelNumberPlanePositionY);
		
		InterfaceHelpers.UpdateTextPlaneColorAAndTextPlaneActiveness(LevelNumberTextPlane, levelInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		if (LevelNumberTextPlane.tPlane.gameObject.activeSelf)
		{
			InterfaceHelpers.UpdateTextPlane(LevelNumberTextPlane, levelNumberPosition, 10);
		}

		InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness(LevelNumberBackground, levelInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		if (LevelNumberBackground.tPlane.gameObject.activeSelf)
		{
			InterfaceHelpers.UpdateInterfacePlane(LevelNumberBackground.tPlane, 
			                                      levelNumberPosition,
			                                      new Vector2(LevelNumberSize, LevelNumberSize*ResolutionAspect),
			                                      ButtonOffset);
		}
	}

	public static void UpdateCopyrightTextPlane()
	{
		// Shown only while paused.
		bool copyrightTextPlaneInterfaceActive = CurrentScreen == Screens.Pause;
		
		InterfaceHelpers.UpdateTextPlaneColorAAndTextPlaneActiveness(CopyrightTextPlane, copyrightTextPlaneInterfaceActive, MenuElementsVisibilityTimePeriod);
		
		if (CopyrightTextPlane.tPlane.gameObject.activeSelf)
		{
			// Placed at the top centre. The UpperCenter anchor given at creation makes the text
			// hang down from that top edge.
			InterfaceHelpers.UpdateTextPlane(CopyrightTextPlane, new Vector2(0.5f, 1.0f), 10);
		}
	}

	/// <summary>
	/// The orthographic camera's full view height is twice orthographicSize, so this gives the text
	/// height as a fraction of the screen. For example, a scale of 0.5 with a size of 5 gives 0.05.
	/// </summary>
	public static float GetTextHeight(InterfaceHelpers.TextPlane t)
	{
		return t.tPlane.localScale.y/(InterfaceHelpers.InterfaceCamera.orthographicSize * 2);
	}

	/// <summary>
	/// The aspect is set before any button or plane exists, and the visual arrows are set up last.
	/// </summary>
	public static void InstantiateInterface()
	{
		ShadersLoad();
		
		InterfaceHelpers.InstantiateInterfaceCamera();
		
		InterfacePlaneMesh = Helpers.InstantiatePlaneMesh(1.0f, 1.0f, 1, 1, false);
		Helpers.RotateMesh(InterfacePlaneMesh, Quaternion.Euler(new Vector3(-90, 0, 180))); // rotationQuaternion
	
		// Resources.Load returns null for a missing asset, and the as-cast keeps it null.
		TextPrefab = Resources.Load("Prefabs/Text") as GameObject;

		UpdateResolutionAspect();

		PauseButtonMaterial    = Resources.Load("Materials/Interface/PauseButton")    as Material;
		ContinueButtonMaterial = Resources.Load("Materials/Interface/ContinueButton") as Material;

		PauseContinueButton = InterfaceHelpers.InstantiateInterfaceButton("PauseContinueButton", PauseButtonMaterial, true, ButtonColor, ButtonShadowColor, true);

		// The continue material takes the pause material's shader, colour and shadow colour, so
		// the two match in look.
		ContinueButtonMaterial.shader      = PauseButtonMaterial.shader;
		ContinueButtonMaterial.color       = PauseButtonMaterial.color;
		ContinueButtonMaterial.SetColor("_ShadowColor", ButtonShadowColor);

		AimButton           = InterfaceHelpers.InstantiateInterfaceButton("AimButton",           Resources.Load("Materials/Interface/AimButton")           as Material, true, ButtonColor, ButtonShadowColor, true);
		FireButton          = InterfaceHelpers.InstantiateInterfaceButton("FireButton",          Resources.Load("Materials/Interface/FireButton")          as Material, true, ButtonColor, ButtonShadowColor, true);
		ReloadButton        = InterfaceHelpers.InstantiateInterfaceButton("ReloadButton",        Resources.Load("Materials/Interface/ReloadButton")        as Material, true, ButtonColor, ButtonShadowColor, true);
		ChangeWeaponButton  = InterfaceHelpers.InstantiateInterfaceButton("ChangeWeaponButton",  Resources.Load("Materials/Interface/ChangeWeaponButton")  as Material, true, ButtonColor, ButtonShadowColor, true);

		CreaturesKilled           = InterfaceHelpers.InstantiateInterfacePlane("CreaturesKilled",               Resources.Load("Materials/Interface/CreaturesKilled")               as Material, true, ButtonColor, ButtonShadowColor, false);
		LevelNumberBackground     = InterfaceHelpers.InstantiateInterfacePlane("LevelNumberBackground",         Resources.Load("Materials/Interface/LevelNumberBackground")         as Material, true, ButtonColor, ButtonShadowColor, false);
		CreaturesKilledTextBackground = InterfaceHelpers.InstantiateInterfacePlane("CreaturesKilledTextBackground", Resources.Load("Materials/Interface/CreaturesKilledTextBackground") as Material, true, ButtonColor, ButtonShadowColor, false);
		
		// The 1/16 added to ButtonColor makes this text slightly lighter than the button planes.
		CreaturesKilledTextPlane  = InterfaceHelpers.InstantiateTextPlane("CreaturesKilledText",    0.0967f, TextAnchor.MiddleCenter, ButtonColor + new Color(1.0f/16, 1.0f/16, 1.0f/16, 0), ButtonShadowColor, true);
		// The text is built from Main.Level + 1 at creation time. Nothing in this class changes
		// the string afterwards.
		LevelNumberTextPlane      = InterfaceHelpers.InstantiateTextPlane((Main.Level + 1).ToString(), 0.04f, TextAnchor.MiddleCenter, ButtonColor + new Color(1.0f/16, 1.0f/16, 1.0f/16, 0), ButtonShadowColor, true);
		CopyrightTextPlane        = InterfaceHelpers.InstantiateTextPlane(Settings.CopyrightText, 0.75f, TextAnchor.UpperCenter, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), true);

		TouchControllerVisualArrows.InitVisualArrows();
	}
}
