/*
 * Accumulates and drains the player's damage each frame, and drives blackout and revival through
 * the shared FadeScreen values. UpdateCharacterGettingDamage rescans creatures only every
 * CharacterGettingDamageUpdateTimePeriod seconds and stores the index of the creature that
 * triggered damage for the danger arrow. At Settings.CharacterMaxDamage the screen fades to black
 * while the view tilts. Damage then resets, the fade reverses, the view rotation is restored,
 * creature batches are reset and the game pauses.
 */
using UnityEngine;
public class CharacterDamage : MonoBehaviour//Получение урона
{
	public static float CharacterGettingDamageUpdateTimePeriod = 0.25f;

	public static bool CharacterGettingDamage;//Получает ли урон и когда
	public static float CharacterGettingDamageUpdateTime;//(Оптимизация)Время между проверками для выяснения, какие враги рядом, а какие нет

	public static float CharacterCurrentDamage;//Текущий урон

	public static bool CharacterDied;//Умер ли
	public static float CharacterDiedTimePeriod = 4f;

	public static Quaternion CharacterRotationBeforeDied;
	public static float CharacterWakedTimePeriod = 1f;


	public static void UpdateCharacterGettingDamage()//Получение урона
	{
		// Between rescans CharacterGettingDamage keeps its last value, so damage keeps growing or
		// shrinking every frame from the cached result.
		if (Helpers.TimerUpdated(ref CharacterGettingDamageUpdateTime, CharacterGettingDamageUpdateTimePeriod))//Если нужно обновить
		{
			CharacterGettingDamage = false;//Считать что не получает урон

			for (int i = 0; i < Creatures.CreatureUpdateObject.Count; i++)//Для каждого существа уровня
			{		
				if (Creatures.CreatureUpdateObject [i].CreatureTransform)//Если объект - существо существует
				{
					Vector3 toCreature = Creatures.CreatureUpdateObject[i].CreatureTransform.position - Main.t.position;//Вычислить расстояние до существа

					// Squared lengths are compared to avoid a square root; the first match ends
					// the scan, so ArrowCreatureN is the lowest-index close creature, not
					// necessarily the nearest.
					if (!Creatures.CreatureUpdateObject[i].Died && toCreature.sqrMagnitude <= Creatures.CreatureUpdateObject[i].SmallDistanceSqr)//если существо живо и находится достаточно близко
					{
						// Off the Play screen a close creature still ends the scan and sets the
						// arrow index, but no damage is dealt.
						CharacterGettingDamage = Interface.CurrentScreen == Interface.Screens.Play;//То персонаж получает урон
						CharacterDamageArrow.ArrowCreatureN = i;//И чтобы правильно насторить направление стрелки нужно запомнить номер существа

					    break;//И знать больше не нужно, поэтому дальше проверять не нужно
					}
				}
			}
		}

		if (CharacterGettingDamage)//Если получает урон
		{
			if (CharacterCurrentDamage < Settings.CharacterMaxDamage)//и урон ниже максимума
			{
				// At one unit per second, the seconds of contact needed for a blackout equal
				// CharacterMaxDamage.
				CharacterCurrentDamage += Time.deltaTime * 1f;//прибавить немного
			}
			else if (CharacterCurrentDamage > Settings.CharacterMaxDamage)//но если текущий урон выше максимума, установить текущий урон равным максимуму
			{
				// The last increment can overshoot the maximum; the blackout check below still
				// fires because it tests >=.
				CharacterCurrentDamage = Settings.CharacterMaxDamage;
			}
		}
		else//если не получает урон
		{
			if (CharacterCurrentDamage > 0f)//и при этом урон выше нуля
			{
				// Damage recovers only while the raw joystick input is non-zero, at a tenth of the
				// damage rate, so standing still keeps it unchanged.
				if (Settings.CharacterGettingEnergyInWalk && CharacterMovement.IsCharacterMoving ())//Если нужно восстанавливать здоровье и персонаж идет
				{
					CharacterCurrentDamage -= Time.deltaTime * 0.1f;//вычесть немного
				}
			}
			else//но если ниже, то установить урон равным нулю
			{
				// Also catches a small negative value left by the last subtraction.
				CharacterCurrentDamage = 0f;
			}
		}

		if (CharacterCurrentDamage >= Settings.CharacterMaxDamage)//Если текущий урон достигает максимума
		{
			// Runs once per blackout: the fade restarts from fully clear and the current pitch
			// rotation is saved so revival can restore it.
			if (!CharacterDied)
			{
				CharacterDied = true;
				FadeScreen.FadeNextValue = 0f;
				FadeScreen.FadeValue = 0f;
				CharacterRotationBeforeDied = CharacterLook.LookX.localRotation;
			}

			if (FadeScreen.FadeValue != 1f)//Затемнить экран
			{
				FadeScreen.CurrentFadeTimePeriod = CharacterDiedTimePeriod;
				FadeScreen.FadeNextValue = 1f;
				float rk = Time.deltaTime/CharacterDiedTimePeriod;
				// rk is this frame's share of the blackout period; lerping by it each frame eases
				// LookX toward a 90 degree roll without reaching it exactly.
				CharacterLook.LookX.localRotation = Quaternion.Lerp (CharacterLook.LookX.localRotation, Quaternion.Euler (new Vector3 (0f, 0f, 90f)), rk);
			}
			else//когда экран полностью затемнён(потерялось сознание), сбросить урон, возвратить сознание
			{
				// With damage reset, the next frame takes the revival branch below, because
				// FadeNextValue is still 1.
				CharacterCurrentDamage = 0f;
				CharacterDied = false;
			}
		}
		else if (FadeScreen.FadeNextValue != 0f)//возвратить сознание, когда умер и еще можно
		{
			// Revival runs once: it sets FadeNextValue back to 0, which keeps this branch from
			// repeating. Damage that fell below the maximum before the screen was black also ends
			// the blackout here, so the next one starts afresh.
			FadeScreen.CurrentFadeTimePeriod = CharacterWakedTimePeriod;
			FadeScreen.FadeNextValue = 0f;
			CharacterDied = false;
			CharacterLook.LookX.localRotation = CharacterRotationBeforeDied;
			
			//Когда главный герой возвратит сознание, его враги вернутся к своим дефолтным позициям
			Creatures.CreaturesBatches.InitBatchesPositions (UnityEngine.Camera.main.transform.position);
			// i indexes TempBatches, and j only stops the loop after as many steps as
			// BatchesToPositions has entries.
			for(int i = 0, j = 0; j < Creatures.CreaturesBatches.BatchesToPositions.Count && i < Creatures.CreaturesBatches.TempBatches.Count; i++, j++)
			{
				Creatures.CreaturesBatches.ResetCreaturesStates (Creatures.CreaturesBatches.TempBatches [i]);
			}

			// The game pauses after revival, so play resumes only when the player chooses.
			Interface.CurrentScreen = Interface.Screens.Pause;
		}
	}
}
