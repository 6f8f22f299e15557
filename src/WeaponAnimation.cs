/*
 * Plays the weapon model's legacy clips for WeaponScript: "TakeIn" when the weapon is selected,
 * "TakeOut" when it is put away, "Fire" on each shot and "Reload" over a reload. A weapon with
 * UsesReloadMiddle loads round by round: WeaponScript passes the missing rounds, and the
 * "ReloadMiddle" clip starts once per round, each round given an equal share of the reload time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class WeaponAnimation : MonoBehaviour
{
    public bool UsesReloadMiddle;

    public void Reloading(float time, int bullets)
    {
        StopAllCoroutines();
        StartCoroutine(Reload(time, bullets));
    }

    IEnumerator Reload(float time, int bullets)
    {
        int rounds = Mathf.Max(bullets, 1);
        for (int i = 0; i < rounds; i++)
        {
            Play(bullets > 0 ? "ReloadMiddle" : "Reload");
            yield return new WaitForSeconds(time / rounds);
        }
    }

    public void FireAnimation()
    {
        Play("Fire");
    }

    public void takeIn()
    {
        Play("TakeIn");
    }

    public void takeOut()
    {
        StopAllCoroutines();
        Play("TakeOut");
    }

    void Play(string clip)
    {
        animation.Stop();
        animation.Play(clip);
    }
}
