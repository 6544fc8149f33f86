/*
 * Loading screen held in a dedicated "LoadScene" scene. Static methods record the target, either a
 * scene name in CoreConfig.NextScene or an asset bundle, and then switch to that scene. The
 * instance there picks the target, cycles tips and starts an async load with activation held back.
 * Update releases activation once minimumLoadTime has passed and loading has reached 0.9. Bundle
 * state lives in statics so it carries across the scene switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velnotia
{
    public class LoadingSceneController : MonoBehaviour
    {

        [System.Serializable]
        public class Tip
        {
            public string tipTextKey;
            public GameObject tipObject;

        }

        public Text tipText;
        public Text progressText;

        public ProgressBarGradient progressBar;
        public float tipTime = 7f;
        public Tip[] tips;
        public float minimumLoadTime;

        int currentTipIndex;
        AsyncOperation async;
        public float timePassed;

        private I2.Loc.Localize localizedTip;

        /// <summary>
        /// Only the loader's first Start in a run ignores NextScene and picks the opening scene
        /// from saved progress.
        /// </summary>
        private static bool _isInited = false;

        public static void LoadScene(string sceneName)
        {
            CoreConfig.NextScene = sceneName;
            SceneManager.LoadScene("LoadScene");
        }

        private static bool IsBundle = false;
        private static string BudnleToLoad = string.Empty;
        /// <summary>
        /// An invalid bundle is logged and ignored with no scene change; a valid one is stored in
        /// statics for the loader's Start.
        /// </summary>
        public static void LoadBundle(string bundleName)
        {
            Debug.Log("Trying to load bundle [" + bundleName + "]");
            if (!BundleUtils.BundleExistsAndValid(bundleName))
            {
                Debug.Log("Trying to load not valid bundle");
                return;
            }
            IsBundle = true;
            BudnleToLoad = bundleName;           
            SceneManager.LoadScene("LoadScene");
        }

        /// <summary>
        /// Reloads the active scene through the loader; if a bundle is loaded, bundle mode makes
        /// Start reload the bundle's scene instead.
        /// </summary>
        public static void RestartCurrent()
        {
            if (AssetBundleManager.Instance.BundleLoaded())
            {
                IsBundle = true;
            }           
            CoreConfig.NextScene = SceneManager.GetActiveScene().name;          
            SceneManager.LoadScene("LoadScene");
        }

        public static string CurrentSceneName
        {
            get
            {
                return SceneManager.GetActiveScene().name;
            }
        }

        IEnumerator startLevelLoad(string nextLevel)
        {
            QualitySettings.SetQualityLevel((int)RpgData.QualityLevel);
            async = SceneManager.LoadSceneAsync(nextLevel);
            // Unity holds async progress at 0.9 while activation is off. StartCoroutine runs this
            // up to the yield at once, so async is set before the first Update.
            async.allowSceneActivation = false;
            yield return async;
        }

        private void Start()
        {
            AdsController.Instance.FetchRewarded();
            string scene;
            if (!_isInited)
            {
                // If neither the first level-up nor the tutorial has ended, the tutorial scene is
                // chosen; every other case goes to StartScene.
                if (!RpgData.IsFirstTimeLevelUpEnded)
                {
                    if (RpgData.IsGameTutorialEnded)
                    {
                        scene = "StartScene";
                    }
                    else
                    {
                        scene = "TutorialScene";
                    }
                }
                else
                {
                    scene = "StartScene";
                }


                _isInited = true;
            }
            else
            {
                scene = CoreConfig.NextScene;
            }
            if (string.IsNullOrEmpty( scene))
            {
                scene = "StartScene";
            }
            localizedTip = tipText.GetComponent<I2.Loc.Localize>();
            currentTipIndex = Random.Range(0, tips.Length);
            SetUpTip(currentTipIndex);
            // Bundle mode overrides the chosen name: the bundle is loaded only when it differs
            // from the loaded one, and its scene becomes the target. Otherwise, any loaded bundle
            // is unloaded.
            if (IsBundle)
            {
                IsBundle = false;
                if (BudnleToLoad != AssetBundleManager.Instance.LoadedBundleName)
                {
                    AssetBundleManager.Instance.UnloadBundle();
                    AssetBundleManager.Instance.LoadBundle(BudnleToLoad);
                }
                CoreConfig.NextScene = AssetBundleManager.BundleSceneName;
                scene = CoreConfig.NextScene;
            }
            else
            {
                AssetBundleManager.Instance.UnloadBundle();
            }
            StartCoroutine(ShowNextTip());
            StartCoroutine(startLevelLoad(scene));
        }

        private void Update()
        {
            timePassed += Time.deltaTime;

            // Until minimumLoadTime passes, a load stalled at 0.9 matches neither branch, so the
            // bar keeps its last value. Values sent fall from 1 toward 0; for example, progress
            // 0.45 gives 0.55.
            if (timePassed > minimumLoadTime && async.progress >= 0.9f)
            {
                async.allowSceneActivation = true;
                if (async.isDone)
                {
                    progressBar.SetProgress(0);
                }
                else
                {
                    progressBar.SetProgress(1 - async.progress / 0.9f);
                }
            }
            if (async.progress < 0.9f)
            {
                progressBar.SetProgress(1 - async.progress);
            }
        }

        public void SetAllowSceneActivation(bool state)
        {
            async.allowSceneActivation = state;
        }

        IEnumerator ShowNextTip()
        {
            yield return new WaitForSeconds(tipTime);
            loadNextTip();
        }

        void loadNextTip()
        {
            // Wraps around: with 3 tips, index 2 moves to 0.
            currentTipIndex = (currentTipIndex + 1) % tips.Length;
            SetUpTip(currentTipIndex);
            StartCoroutine(ShowNextTip());
        }

        void SetUpTip(int index)
        {
            // Switches the localized term and shows only the tip object at index.
            localizedTip.SetTerm(tips[index].tipTextKey, null);
            for (int i = 0; i < tips.Length; i++)
            {
                tips[i].tipObject.SetActive(i == index);
            }
        }
    }
}
