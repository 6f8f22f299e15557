/*
 * Keeps the character's invisibility as static state and pushes it into the global shader value
 * "_Invisibility". LoadData must run before sounds are played or the value is updated, since it
 * creates the audio source on the main camera and reads the fade clip lengths.
 * SetCharacterInvisible only sets a target, 1.5 for invisible and 0 for visible.
 * UpdateInvisibility, called repeatedly, moves the current value toward that target.
 */
using UnityEngine;

public class Invisibility : MonoBehaviour
{
	public static float InvisibilityValue = 1.0f;
	public static float InvisibilityNextValue = 1.0f;

	public static void LoadData()
	{
		SetupInvisibilitySounds();
	}

	public static AudioSource InvisibilitySoundSource;
	public static AudioClip InvisibilityFadeIn;
	public static float InvisibilityFadeInLength;
	public static AudioClip InvisibilityFadeOut;
	public static float InvisibilityFadeOutLength;

	public static void SetupInvisibilitySounds()
	{
		InvisibilitySoundSource = Camera.main.gameObject.AddComponent<AudioSource>();
		InvisibilitySoundSource.playOnAwake = false;
		// The volume is read once here; a later change to Main.SoundEffectsVolume does not reach
		// this source.
		InvisibilitySoundSource.volume = Main.SoundEffectsVolume;

		InvisibilityFadeIn = Resources.Load("Sounds/InvisibilityFadeIn") as AudioClip;
		// The clip lengths double as fade durations in UpdateInvisibility.
		InvisibilityFadeInLength = InvisibilityFadeIn.length;
		InvisibilityFadeOut = Resources.Load("Sounds/InvisibilityFadeOut") as AudioClip;
		InvisibilityFadeOutLength = InvisibilityFadeOut.length;
	}

	public static bool InvisibilityState;

	public static void SetCharacterInvisible(bool i, bool Sound)
	{
		InvisibilityState = i;

		if (Sound)
		{
			InvisibilitySoundSource.clip = i ? InvisibilityFadeIn : InvisibilityFadeOut;
			Helpers.PlaySoundWithRandomPitch(InvisibilitySoundSource);
		}
		
		if (i)
		{
			InvisibilityNextValue = 1.5f;
		}
		else
		{
			InvisibilityNextValue = 0.0f;
		}
	}

	public static void UpdateInvisibility()
	{
		// Both values start at 1.0, so nothing is sent to the shader until a target is first set.
		if (InvisibilityValue != InvisibilityNextValue)
		{
			// A rising value uses the fade-in clip length as its period and a falling one the
			// fade-out length, so the visual fade runs over the span of its sound.
			InvisibilityValue = Helpers.SlowlySetBase(InvisibilityValue, InvisibilityNextValue, Time.deltaTime / (InvisibilityNextValue > InvisibilityValue ? InvisibilityFadeInLength : InvisibilityFadeOutLength));
			Shader.SetGlobalFloat("_Invisibility", InvisibilityValue);
		}
	}
}
