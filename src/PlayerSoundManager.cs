/*
 * Plays player sounds as one-shots, going through each clip list in order and wrapping to the
 * start. The four positions are static, so all instances share them and the rotation continues
 * across players and scene loads.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerSoundManager : KTMonoBehaviour
{
    [SerializeField] private AudioClip[] playerJumpClips;
    [SerializeField] private AudioClip[] playerIdleClips;
    [SerializeField] private AudioClip[] playerBeginClips;
    [SerializeField] public AudioClip[] playerTimeUpClips;

    private AudioSource myAudioSource;

    static int playerBeginClipIndex;
    static int playerJumpClipIndex;
    static int playerIdleClipIndex;
    static int playerTimeOutClipIndex;

    void PlaySound(AudioClip[] clips, ref int currentIndex)
    {
        if (myAudioSource == null)
        {
            // Fetched on first use, so sounds work whatever order components start in.
            myAudioSource = GetComponent<AudioSource>();
        }

        AudioClip clipToPlay = clips[currentIndex];
        myAudioSource.PlayOneShot(clipToPlay);

        // With three clips, for example, the index goes 0, 1, 2 and back to 0.
        currentIndex += 1;

        if (currentIndex >= clips.Length)
        {
            currentIndex = 0;
        }


    }

    #region Play Sound Methods
    public void PlayBeginSound()
    {
        PlaySound(playerBeginClips, ref playerBeginClipIndex);
    }

    public void PlayJumpSound()
    {
        PlaySound(playerJumpClips, ref playerJumpClipIndex);
    }

    public void PlayIdleSound()
    {
        PlaySound(playerIdleClips, ref playerIdleClipIndex);
    }

    public void PlayTimeOutSound()
    {
        PlaySound(playerTimeUpClips, ref playerTimeOutClipIndex);
    }

    #endregion
}
