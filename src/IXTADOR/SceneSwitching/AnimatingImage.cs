/*
 * Plays fades on this object's Animator: FadeIn and FadeOut store a callback and fire the matching
 * trigger, and the matching completion method runs that callback. Each direction holds one
 * callback, so a second call replaces the first.
 */
using UnityEngine;

namespace IXTADOR.SceneSwitching
{
    [RequireComponent(typeof(Animator))]
    public class AnimatingImage : MonoBehaviour
    {
        System.Action FadeOutComplete;
        System.Action FadeInComplete;


        void OnDestroy()
        {
            FadeOutComplete = null;
            FadeInComplete = null;
        }

        void OnFadeOutComplete()
        {
            // The callback is cleared after running, so a repeated completion does nothing.
            if (FadeOutComplete != null)
            {
                FadeOutComplete();
                FadeOutComplete = null;
            }
        }

        void OnFadeInComplete()
        {
            if (FadeInComplete != null)
            {
                FadeInComplete();
                FadeInComplete = null;
            }
        }

        public void FadeIn(System.Action Callback)
        {
            FadeInComplete = Callback;
            GetComponent<Animator>().SetTrigger("FadeIn");
        }

        public void FadeOut(System.Action Callback)
        {
            FadeOutComplete = Callback;
            GetComponent<Animator>().SetTrigger("FadeOut");
        }
    }
}
