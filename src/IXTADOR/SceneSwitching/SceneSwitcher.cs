/*
 * Loads scenes through one hidden object that survives scene changes and is made on first use.
 * Without a loading view the scene loads at once; with one, a LoadingCanvas from Resources is
 * spawned and a coroutine loads the scene in the background, feeding smoothed progress to its bar
 * before the scene activates.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IXTADOR.SceneSwitching
{
    public class SceneSwitcher : MonoBehaviour
    {

        public const string mainMenuScene = "MainMenuScene";
        public const string moreFunScene = "MoreFunScene";
        public const string environmentSelectScene = "EnvironmentSelectScene";
        public const string dayNightSelectionScene = "DayNightSelectionScene";
        public const string missionSelectScene = "MissionSelectScene";
        public const string gamePlayScene = "GamePlayScene";

        /// <summary>
        /// Kept across loads by DontDestroyOnLoad, so coroutines started on it keep running while
        /// the scene they load replaces the current one.
        /// </summary>
        static SceneSwitcher sharedInstance;

        static void CheckForInitialization()
        {
            if (sharedInstance == null)
            {
                GameObject gameObject = new GameObject("SceneSwitcher");
                sharedInstance = gameObject.AddComponent<SceneSwitcher>();
                DontDestroyOnLoad(gameObject);
            }
        }

        IEnumerator ShowScene(string sceneName, System.Action<float> OnUpdateProgress)
        {
            if (OnUpdateProgress == null)
            {
                SceneManager.LoadScene(sceneName);
            }
            else
            {
                var asyncOp = SceneManager.LoadSceneAsync(sceneName);
                // While activation is held, reported progress stops at 0.9, which is why the loop
                // below ends there.
                asyncOp.allowSceneActivation = false;

                float progressToShow = 0;
                float timePassed = 0;
                while (progressToShow < 0.9f)
                {
                    yield return null;
                    // The blend factor grows with elapsed time, so the bar catches up faster on
                    // long loads; at 2 s with a 0.016 s frame it is about 0.10, taking 0.5 toward
                    // 0.9 to about 0.54.
                    progressToShow = Mathf.Lerp(progressToShow, asyncOp.progress, Time.deltaTime * 0.1f + timePassed * 0.05f);

                    // The blend only approaches the target, so within 0.05 it snaps; 0.86 against
                    // 0.9 jumps to 0.9 and ends the loop.
                    if (asyncOp.progress - progressToShow < 0.050f)
                    {
                        progressToShow = asyncOp.progress;
                    }

                    timePassed += Time.deltaTime;
                    OnUpdateProgress(progressToShow);
                }

                OnUpdateProgress(1);
                for (int i = 0; i < 2; i++)
                    yield return null;
                asyncOp.allowSceneActivation = true;
            }
        }

        /// <summary>
        /// Loads a new scene
        /// </summary>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="showLoadingView">Indicate whether a loading screen should show while loading the scene.</param>
        public static void LoadScene(string sceneName, bool showLoadingView = false)
        {
            CheckForInitialization();

            System.Action<float> OnUpdateProgress = null;
            if (showLoadingView)
            {
                LoadingCanvas loadingCanvas = (LoadingCanvas)Instantiate(Resources.Load("LoadingCanvas", typeof(LoadingCanvas)));
                OnUpdateProgress = (progress) =>
                {
                    loadingCanvas.UpdateProgressBar(progress);
                };
            }

            sharedInstance.StartCoroutine(sharedInstance.ShowScene(sceneName, OnUpdateProgress));
        }
    }
}
