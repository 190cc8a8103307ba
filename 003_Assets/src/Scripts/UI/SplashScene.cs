/*
 * Splash scene that starts loading the main scene in the background after 0.5 seconds but holds
 * its activation until 3 seconds have passed, so the splash shows for at least 3 seconds. It has
 * no page manager.
 */
using UI.Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
    /// <summary>
    /// 预加载场景
    /// </summary>
    public class SplashScene : BaseScene
    {
        private AsyncOperation _async;

        protected override string GetSceneKey()
        {
            return "SplashScene";
        }

        private void Awake()
        {
            // Set before base.Awake, so it is already false during that call.
            SaveStateFlag = false;
            base.Awake();
        }

        void Start()
        {
            StartCoroutine(JumpToMainScene());
            StartCoroutine(CountDown());
        }

        protected override PageManager GetPageManager()
        {
            return null;
        }

        private System.Collections.IEnumerator JumpToMainScene()
        {
            yield return new UnityEngine.WaitForSeconds(0.5f);
            _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene");
            _async.allowSceneActivation = false;
        }

        private System.Collections.IEnumerator CountDown()
        {
            yield return new UnityEngine.WaitForSeconds(3.0f);
            _async.allowSceneActivation = true;
        }
    }
}
