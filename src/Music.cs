/*
 * Plays one looping music clip from an AudioSource added to the main camera. Each frame the volume
 * eases toward Settings.BaseMusicVolume on any non-play screen and toward 0 during play. MusicLoad
 * must run before UpdateMusicVolume, which uses the source.
 */
using UnityEngine;

public class Music : MonoBehaviour
{

    public static AudioSource MusicSoundSource = null;
    public static AudioClip MusicSound;
    public static float MusicVolumeTo;
    public static float MusicVolume;

    public static void MusicLoad()
    {
        MusicSoundSource = Camera.main.gameObject.AddComponent<AudioSource>();
        MusicSound = Resources.Load("Sounds/Music") as AudioClip;

        MusicSoundSource.playOnAwake = false;
        MusicSoundSource.loop = true;
        // MusicVolume is 0 until eased up, so playback starts silent.
        MusicSoundSource.volume = MusicVolume;
        
        MusicSoundSource.clip = MusicSound;
        MusicSoundSource.Play();
    }
    public static void UpdateMusicVolume()
    {
        bool c = (Interface.CurrentScreen != Interface.Screens.Play);

        if(c)
        {
            MusicVolumeTo = Settings.BaseMusicVolume;
        }
        else
        {
            MusicVolumeTo = 0;
        }
        MusicVolume = Helpers.SlowlySetBase(MusicVolume, MusicVolumeTo, Time.deltaTime);
        MusicSoundSource.volume = MusicVolume;
    }
}
