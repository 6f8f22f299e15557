/*
 * Moves the player around the spherical world by rotating a pivot instead of translating.
 * UpdateInputData copies joystick axes into static fields, and GetSummaryMovementK scales them.
 * UpdateCharacterMovement eases toward that value, turns CharacterPositionPivotBase, and pins the
 * rigidbody to worldRadius from the centre. It also passes the look joystick to CharacterLook.d,
 * and sends zero while blacked out or while the screen is faded.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour 
{
	public static float CharacterRunSpeed = 200f;
	public static float BushSpeedK = 0.75f;
	static float WorldCircleLength = 2 * Mathf.PI * Settings.worldRadius;//Длина окружности
	/// <summary>
	/// Computed once at class load from Settings.worldRadius; full forward input (0.5) turns the
	/// pivot 0.5 * 200 / (2π * worldRadius) degrees each frame.
	/// </summary>
	static float rk = 1f/WorldCircleLength;//Для того, чтобы установить нужное значение изменения вращения, высчитывается его множитель

	public static TouchJoystick CharacterMovementJoystick;
	public static TouchJoystick CharacterRotationJoystick;

	public static float CharacterXMovement;
	public static float CharacterZMovement;

	public static float CharacterXRotation;
	public static float CharacterYRotation;

	public static bool BushSpeedFactor;
	public static Rigidbody tr;

	public static Vector3 CurrentSummaryMovementK;




	public static void Init()//Инициализация
	{
		tr = Main.t.rigidbody;

		Transform TouchControllers = (Object.Instantiate (Resources.Load ("Prefabs/Controls")) as GameObject).transform;

		CharacterMovementJoystick = TouchControllers.FindChild ("CharacterMovement").GetComponent<TouchJoystick>();
		CharacterRotationJoystick = TouchControllers.FindChild ("CharacterRotation").GetComponent<TouchJoystick>();
	}

	public static void UpdateInputData()
	{
		if (Interface.CurrentScreen == Interface.Screens.Play)
		{
			// Movement is read only on the Play screen and zeroed elsewhere, while the look stick
			// is read on every screen.
			if (CharacterMovementJoystick != null)
			{
				CharacterXMovement = CharacterMovementJoystick.AxisXRaw;
				CharacterZMovement = CharacterMovementJoystick.AxisYRaw;
			}
		}
		else
		{
			CharacterXMovement = 0f;
			CharacterZMovement = 0f;
		}

		if (CharacterRotationJoystick != null)
		{
			CharacterXRotation = CharacterRotationJoystick.AxisXRaw;
			CharacterYRotation = CharacterRotationJoystick.AxisYRaw;
		}
	}



	//Перемещение персонажа по поверхности сферы
	public static void UpdateCharacterMovement()
	{
		if (!CharacterDamage.CharacterDied && FadeScreen.FadeValue == 0f)
		{
			// Easing the factor each frame makes starting and stopping gradual instead of instant.
			CurrentSummaryMovementK = Helpers.SlowlySetDiagonally (CurrentSummaryMovementK, GetSummaryMovementK (), Time.deltaTime);

			
			//Если движение ненулевое, то выполнить соответствующее движение
			if (GetCurrentSummaryMovementKAmplitude () > 0f)
			{
				// On the Map screen the pivot is not turned, but the position below is still
				// reasserted.
				if (Interface.CurrentScreen != Interface.Screens.Map)
				{
					//Узнать, были ли столкновения
					int collidedLayer = Main.cCharacterCollisionUpdate.Collided;
					// After a non-terrain collision the pivot is re-aimed through the body's
					// current position, so turning resumes from where physics left the player
					// rather than where the pivot had drifted.
					if (collidedLayer != -1 && collidedLayer != Layers.TerrainLayer)//Если произошлы столкновения, и это столкновения не с ландшафтом(например, столкновения со случайно поставленным объектом)
					{
						//Установить такое положение, чтобы вращения начинались из вертикального положения
						Vector3 CharacterPositionNormalized = tr.position.normalized;
						Main.CharacterPositionPivotBase.up = CharacterPositionNormalized;
						Main.CharacterPositionPivot.position = tr.position;
					}

					// Forward input (z) becomes a turn about x and sideways input a turn about -z;
					// the camera's yaw then points this so forward follows the facing.
					Vector3 dXZ = CharacterLook.LookY.localRotation * (new Vector3 (CurrentSummaryMovementK.z, 0f, -CurrentSummaryMovementK.x) * CharacterRunSpeed * rk);

					//Повернуть опорную точку на вычисленный угол
					Main.CharacterPositionPivotBase.rotation *= Quaternion.Euler (dXZ);

					//Плавно повернуть персонажа к повороту опорной точки
					tr.MoveRotation (Quaternion.Lerp (tr.rotation, Main.CharacterPositionPivotBase.rotation, Time.deltaTime));
				}
				//Установить положение так, как задано CharacterPositionPivot, но еще и убедиться в том, что относительно центра Земли расстояние равно радиусу Земли
				tr.MovePosition(Main.CharacterPositionPivot.position.normalized * Settings.worldRadius);
			}
			
			CharacterLook.d = new Vector2 (CharacterXRotation, CharacterYRotation);
		}
		else
			CharacterLook.d = Vector2.zero;
	}


	#region Data_Information

	public static bool IsCharacterMoving()//Персонаж двигается-нет
	{
		// Uses the raw stick input, not the eased value, so damage recovery stops the moment the
		// stick is released.
		return GetMovementAmplitude () > 0f;
	}

	public static float GetMovementAmplitude()//Амплитуда движения
	{
		return new Vector2 (CharacterXMovement, CharacterZMovement).magnitude;
	}


	public static Vector3 GetSummaryMovementK()
	{
		//Движение вбок и назад медленнее, также замедляют прицеливание и кусты
		return new Vector3(CharacterXMovement * 0.5f, 0f, CharacterZMovement * (CharacterZMovement > 0f ? 1f: 0.5f)) * 0.5f * (Main.wm.allWeapons[Main.wsn].aimed ? 0.5f : 1f) * (BushSpeedFactor ? BushSpeedK : 1f);
	}

	public static float GetCurrentSummaryMovementKAmplitude()
	{
		return CurrentSummaryMovementK.magnitude;
	}
	#endregion
}
