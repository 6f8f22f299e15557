/*
 * Shows first-run hint arrows over the two joysticks and records in PlayerPrefs that they were
 * shown. InitVisualArrows builds two planes once, centres them in each joystick's touch area and
 * enables them. UpdateVisualArrows fades them in, counts TimePeriod seconds once both are fully
 * visible, then fades them out and disables them. The first fade-out also enables the weapon
 * camera and selects the current weapon, and WasShown then gates the damage bar.
 */
using UnityEngine;

public class TouchControllerVisualArrows : MonoBehaviour//Стрелки-подсказки для сенсорного управления
{
	public static bool WasShown;
	public static bool Exist;

	public class TouchControllerVisualArrow
	{
		public InterfaceHelpers.InterfacePlane tPlane;

		public Vector2 Position;
		public float Rotation;
	}
	public static string WasShownKey = "VisualArrowWasShown";

	public static Color aColor = new Color (0.5f, 0.5f, 0.5f, 0f);
	public static float MaxVisibility = 0.75f;
	public static float Size = 0.1f;
	public static float TimePeriod = 5f;

	/// <summary>
	/// Accumulates across frames; once it passes TimePeriod the arrows' show target stays false.
	/// </summary>
	public static float Timer;

	public static System.Collections.Generic.List<TouchControllerVisualArrow> VisualArrows = new System.Collections.Generic.List<TouchControllerVisualArrow>();

	public static void InitVisualArrows()//Инициализация
	{
		if (PlayerPrefs.HasKey(WasShownKey))
		{
			// A stored value other than 1 counts as not shown.
			WasShown = PlayerPrefs.GetInt(WasShownKey) == 1 ? true : false;
		} 
		else 
		{
			WasShown = false;
		}


		// On later calls the list and planes are reused, but positions are recomputed from the
		// joystick ranges every time.
		if (VisualArrows.Count == 0)
		{
			for(int i = 0; i < 2; i++)
			{
				VisualArrows.Add (new TouchControllerVisualArrow());
			}
		}
			
		//Контроллер передвижения
		VisualArrows [0].Position = (CharacterMovement.CharacterMovementJoystick.rangeMin + CharacterMovement.CharacterMovementJoystick.rangeMax) * 0.5f;
		VisualArrows [0].Rotation = 180;

		//Контроллер вращения
		VisualArrows [1].Position = (CharacterMovement.CharacterRotationJoystick.rangeMin + CharacterMovement.CharacterRotationJoystick.rangeMax) * 0.5f;
		VisualArrows [1].Rotation = -90;


		if (VisualArrows [0].tPlane == null)//Если плоскости ещё не созданы
		{
			Material mat = (Resources.Load ("Materials/Interface/Arrow2") as Material);
			// The shared material starts with zero alpha, so the arrows fade in from invisible.
			mat.color = aColor;

			for (int i = 0; i < VisualArrows.Count; i++)
			{
				VisualArrows [i].tPlane = InterfaceHelpers.InstantiateInterfacePlane ("VisualArrow", mat, false, aColor, new Color (1f, 1f, 1f, 1f), false);
			}

		}

		//Включить отображение
		for (int i = 0; i < VisualArrows.Count; i++)
		{
			VisualArrows [i].tPlane.tPlane.gameObject.SetActive (true);
		}

		Exist = true;
	}


	public static void UpdateVisualArrows()//Отрисовка
	{
		if (Exist)
		{
			float tempAlp1 = VisualArrows [0].tPlane.tMaterial.color.a;
			float tempAlp2 = VisualArrows [1].tPlane.tMaterial.color.a;

			//Если подсказка уже отобразилась, то запускать таймер, после которого она исчезет
			if (tempAlp1 == MaxVisibility && tempAlp2 == MaxVisibility)
			{
				Timer += Time.deltaTime;
			}

			//Когда проходит время, во время которого подсказка отображена
			if (Timer > TimePeriod)
			{
				//Если уже полностью исчезли из отображения, выключить отображение
				if (tempAlp1 == 0f && tempAlp2 == 0f)
				{
					// Once both arrows have fully faded, updating stops until InitVisualArrows
					// runs again.
					Exist = false;
					for (int i = 0; i < VisualArrows.Count; i++)
					{
						VisualArrows [i].tPlane.tPlane.gameObject.SetActive (false);
					}
				}
				//Если ещё исчезают
				else
				{
					// Runs on the first fade-out frame only, since WasShown blocks repeats and
					// makes the show condition below false.
					if (!WasShown)
					{
						WasShown = true;
						PlayerPrefs.SetInt(WasShownKey, 1);

						Main.wm.transform.parent.camera.enabled = true;
						Main.UpdateLevelNumber ();
						Main.wm.SwitchWeapon (Main.WeaponNumber);
					}
				}
			}


			for (int i = 0; i < VisualArrows.Count; i++)
			{
				// Arrows fade toward MaxVisibility only before the hint has ever been shown, on
				// the Play screen, and while Timer is under TimePeriod.
				InterfaceHelpers.UpdateInterfacePlaneColorAAndInterfacePlaneActiveness (VisualArrows [i].tPlane, (!WasShown && Interface.CurrentScreen == Interface.Screens.Play && Timer < TimePeriod), Interface.MenuElementsVisibilityTimePeriod, MaxVisibility);
				InterfaceHelpers.UpdateInterfacePlane (VisualArrows [i].tPlane.tPlane, VisualArrows [i].Position, new Vector2 (Size, Size * 1.5f * Interface.ResolutionAspect), Interface.ButtonOffset);
				// Rotation is added after placement each frame: 180 degrees for the movement hint,
				// -90 for the look hint.
				VisualArrows [i].tPlane.tPlane.Rotate (new Vector3(0f, 0f, 1f), VisualArrows [i].Rotation, Space.Self);
			}
		}
	}
}
