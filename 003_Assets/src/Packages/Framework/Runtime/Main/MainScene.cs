/*
 * Sets up the main scene. It initializes Loom and the database, finds the page manager hosting the
 * main pages, and applies the theme skybox. If the wifi state is negative at wake-up, it calls
 * Clear. Two seconds after Start it initializes the platform UI manager, and each frame it turns
 * the SDK's cancel click into a scene back event.
 */
using System.Collections;
using Plugin;
using Sdk;
using UI.Main.Home;
using UI.Main.Home.Views;
using UI.Main.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UI.Base;

namespace UI.Main
{
    public class MainScene : BaseScene
    {
        private static bool FirstFlag = true;

        private PageManager _basePageManager;
        private long _lastExitClickTime = 0;

        protected override string GetSceneKey()
        {
            return "MainScene";
        }

        private void Awake()
        {
            Loom.Initialize();
            DatabaseService.CreateDatabase();
            if (FirstFlag)
            {
                FirstFlag = false;
            }

            base.Awake();
            _basePageManager = transform.Find("Canvas/MainPage").GetComponent<PageManager>();

            ThemeUtils.SetSkyBox(ThemeUtils.GetSkyBoxName());
            if (WifiSettingButton.GetWifiState() < 0)
            {
                Clear();
            }
        }

        private void Start()
        {
            StartCoroutine(InitUiManager());
        }

        IEnumerator InitUiManager()
        {
            yield return new WaitForSeconds(2);
            MobilePluginManager.InitUiManager();
        }

        void Update()
        {
            if (SdkHolder.Sdk.IsCancelClick())
            {
                BaseScene.BackEvent();
            }
        }

        /// <summary>
        /// 参数为true，表示app内查询到在主界面后退。不会退出实际的程序，否则会在最后一个页面时退出程序
        /// </summary>
        protected override void OnBackEvent(bool scriptFlag = false)
        {
            // Only back events not raised by script can exit. A first press toasts and records the
            // time, and a press within 2000 units of TimeUtils.GetTime exits. For example, a press
            // at t+1500 exits, while one at t+2500 toasts again. When scriptFlag is true nothing
            // happens.
            if (scriptFlag == false)
            {
                var time = global::Utils.TimeUtils.GetTime();
                if (time - _lastExitClickTime > 2000)
                {
                    UiElementManager.Toast("再次按下返回键退出");
                    _lastExitClickTime = time;
                }
                else
                {
                    MobilePluginManager.Exit();
                }
            }
        }

        public override void ResetPageState()
        {
            base.ResetPageState();
            var pageManager = GetPageManager();
            pageManager.PageRoute(pageManager.GetDefaultPagePath());
        }

        protected override PageManager GetPageManager()
        {
            return _basePageManager;
        }
    }
}
