/*
 * Runs a faded scene change: Fade keeps this object across the load and plays the image's fade-in,
 * and only when that finishes does loading start, with activation held back. SceneLoaded is called
 * from the fade-in callback and again 0.25 s after the load reaches 0.9. It proceeds only when
 * both flags are set, activating the scene and, 0.25 s later, fading out, running the caller's
 * callback and destroying this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IXTADOR.SceneSwitching
{
    public class SceneSwitchingCanvas : MonoBehaviour
    {
        public AnimatingImage backgroundImage;

        System.Action DestroyCallback;
        AsyncOperation sceneLoadingOpertation;
        bool isFadeInComplete;
        bool isSceneLoaded;

        void OnDestroy()
        {
            DestroyCallback = null;
        }



        IEnumerator LoadScene(string sceneName)
        {
            sceneLoadingOpertation = SceneManager.LoadSceneAsync(sceneName);
            sceneLoadingOpertation.allowSceneActivation = false;

            while (!sceneLoadingOpertation.isDone)
            {
                // isSceneLoaded guards this so SceneLoaded is scheduled only once, however many
                // frames the load sits at the held 0.9.
                if (sceneLoadingOpertation.progress >= 0.9f && !isSceneLoaded)
                {
                    isSceneLoaded = true;
                    Invoke("SceneLoaded", 0.25f);
                }
                yield return null;
            }

        }

        void LoadSceneMethod(string sceneName)
        {
            StartCoroutine(LoadScene(sceneName));
        }

        void SceneLoaded()
        {
            // The call from the fade-in callback finds isSceneLoaded still false, so the scheduled
            // call is the one that gets past this check.
            if (isSceneLoaded && isFadeInComplete)
            {
                sceneLoadingOpertation.allowSceneActivation = true;
                Invoke("PlayFadeOut", 0.25f);
            }
        }

        void PlayFadeOut()
        {
            backgroundImage.FadeOut(() =>
            {
                if (DestroyCallback != null)
                {
                    DestroyCallback();
                }
                Destroy(gameObject);
            });
        }

        public void Fade(string sceneName, System.Action DestroyCallback)
        {
            this.DestroyCallback = DestroyCallback;
            DontDestroyOnLoad(gameObject);
            backgroundImage.FadeIn(() =>
            {
                LoadSceneMethod(sceneName);
                isFadeInComplete = true;
                SceneLoaded();
            });
        }

    }
}
