/*
 * Turns the camera from the look input held in d. Yaw is applied incrementally to LookY; pitch is
 * summed in rotationY, clamped between minimumY and maximumY, and written to LookX. Init must run
 * first because it caches both transforms under the player.
 */
using UnityEngine;

public class CharacterLook : MonoBehaviour 
{
	//Ограничения по наклону камеры
	const float minimumY = -30.0F;
	const float maximumY = 50.0F;

	private static Vector2 sensitivity;
	private static float aimSensitivity;

	private static Vector2 CurrentSensitivity;

	/// <summary>
	/// Pitch is kept as a running total because Euler angles read back from a transform wrap into
	/// 0..360 and cannot be clamped directly.
	/// </summary>
	private static float rotationY;

	public static Transform LookY;//Вправо-влево камера смотрит при помощи этого трансформа
	public static Transform LookX;//А вверх-вниз камера смотрит при помощи этого трансформа

	public static Vector2 d {get; set;}//Смещение поворота, заданное управлением
	public static float AimSensitiveFactor {get; set;}



	public static void Init()//Инициализация
	{
		sensitivity.x = 1.5f;
		float tempS = sensitivity.x * 0.5f;
		sensitivity.y = tempS;//Установка, насколько плавно будет изменяться поворот камеры
		aimSensitivity = tempS;//Насколько плавно меняется при наведении

		LookY = Main.t.FindChild ("LookY");//Запомнить трансформ иерархии LookY
		LookX = LookY.FindChild ("LookX");//Запомнить трансформ иерархии LookX
	}

	public static void UpdateRotation()//Повернуть камеру
	{
		//Повернуть камеру вправо-влево
		LookY.localRotation *= Quaternion.Euler(new Vector3(0f, d.x * CurrentSensitivity.x, 0f));
		
		//Повернуть камеру наверх-вниз
		rotationY += d.y * CurrentSensitivity.y;
		// The pitch stops at -30 or 50 degrees however long the stick is held; the sign flip on
		// the next line makes positive input tilt the view up.
		rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		LookX.localEulerAngles = new Vector3 (-rotationY, LookX.localEulerAngles.y, 0f);
	}

    public static void UpdateCharacterLook()//Обновить данные о том, куда нужно повернуть камеру
	{
		//Если смещение ненулевое, перевычислить скорость поворота камеры
		if (Mathf.Abs (d.x) > 0f || Mathf.Abs(d.y) > 0f)
		{
			if (Main.wm.allWeapons [Main.wsn].aimed)//При прицеливании чувствительность ниже
            {
                AimSensitiveFactor = aimSensitivity;
            }
            else//иначе обычная
            {
                AimSensitiveFactor = 1;
            }
            float DamageFactor = CharacterDamage.CharacterGettingDamage ? 2f : 1f;//Когда получаю урон, то целиться сложнее по вертикали и горизонтали

            float SensivityFactor = AimSensitiveFactor * DamageFactor;
            // Aiming while taking damage gives 0.75 * 2 = 1.5, turning sensitivity (1.5, 0.75)
            // into (2.25, 1.125).
            CurrentSensitivity = sensitivity * SensivityFactor;

			UpdateRotation();
		}
	}
}
