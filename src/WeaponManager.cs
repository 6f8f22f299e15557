/*
 * Keeps one weapon from allWeapons active and moves between them by index, limited to 0 through
 * Main.Level. ChangeWeapon and SwitchWeapon start the SwitchWeapons coroutine, which deselects the
 * active weapons, waits SwitchTime, plays takeInAudio, activates the new weapon and saves its
 * number to PlayerPrefs. FixedUpdate then copies any index change into SelectedWeapon and
 * Main.wsn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class WeaponManager : MonoBehaviour {
    
    public List<WeaponScript> allWeapons;
    public int index; // 0 - first weapon
    public WeaponScript SelectedWeapon { get; set; }

    public AudioClip takeInAudio;

    void Start()
    {
        // All child objects start hidden, and each weapon's local position and rotation are stored
        // as its defaults before anything moves them.
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);

        for (int i = 0; i < allWeapons.Count; i++)
        {
            allWeapons[i].defaultPosition = allWeapons[i].transform.localPosition;
            allWeapons[i].defaultRotation = allWeapons[i].transform.localEulerAngles;
        }
    }

    /// <summary>
    /// Starts false, and only the end of SwitchWeapons sets it true, so ChangeWeapon does nothing
    /// until one switch has completed.
    /// </summary>
    bool canSwitch;
    float SwitchTime = 0.5f;
    public void ChangeWeapon(bool next)
    {
        if (canSwitch)
        {
            // Cycling wraps: with Main.Level 2, next from 2 goes to 0 and previous from 0 goes to
            // 2. The coroutine starts before index changes, and its code up to the first yield
            // runs at once, so its index check still sees the old value.
            var maxIndex = Main.Level;
            if (next)
            {
                if (index < maxIndex)
                {
                    StartCoroutine(SwitchWeapons(index + 1));
                    index++;
                }
                else
                {
                    StartCoroutine(SwitchWeapons(0));
                    index = 0;
                }
            }
            else
            {
                if (index > 0)
                {
                    StartCoroutine(SwitchWeapons(index - 1));
                    index--;
                }
                else
                {
                    StartCoroutine(SwitchWeapons(maxIndex));
                    index = maxIndex;
                }
            }
        }
    }

    public int lastIndex = -1;

    void FixedUpdate()
    {
        // lastIndex starts at -1 so it differs from every valid index; this guard keeps a negative
        // index out of the list lookup.
        if (index >= 0)
        {
            if (Helpers.LastNotEqualCurrent<int>(ref lastIndex, index))
            {
                SelectedWeapon = allWeapons[index];
                Main.wsn = index;
            }
        }
    }

    public IEnumerator SwitchWeapons(int newIndex)
    {
        if (Main.wm.index != newIndex)
        {
            canSwitch = false;
            GameObject nextWeapon = Main.wm.allWeapons[newIndex].gameObject;
            for (int i = 0; i < allWeapons.Count; i++)
            {
                GameObject weapon = allWeapons[i].gameObject;
                if (weapon.activeSelf)
                {
                    weapon.SendMessage("deselectWeapon");
                }
            }
            // Deselect messages go out before the wait, and the weapons are only deactivated after
            // it.
            yield return new WaitForSeconds(SwitchTime);
            Main.wm.index = newIndex;
            audio.clip = takeInAudio;
            Helpers.PlaySoundWithRandomPitch(audio);

            for (int i = 0; i < allWeapons.Count; i++)
            {
                GameObject weapon = allWeapons[i].gameObject;
                if (weapon.activeSelf)
                {
                    weapon.SetActive(false);
                }
            }

            nextWeapon.SetActive(true);
            nextWeapon.SendMessage("selectWeapon");
            canSwitch = true;

            Main.WeaponNumber = newIndex;
            PlayerPrefs.SetInt(Main.WeaponNumberKey, Main.WeaponNumber);
            Invisibility.SetCharacterInvisible(Invisibility.InvisibilityState, false);
        }
    }

    public void SwitchWeapon(int n)
    {
        // Direct selection is ignored until TouchControllerVisualArrows.WasShown is true, and also
        // when n is already the current index.
        if (TouchControllerVisualArrows.WasShown)
        {
            if (Main.wm.index != n)
            {
                StartCoroutine(Main.wm.SwitchWeapons(n));
            }
        }
    }
}
