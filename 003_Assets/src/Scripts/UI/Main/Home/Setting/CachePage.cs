/*
 * Shows device storage use and the size of the app cache, and lets the user delete the cache. Each
 * page start and each clear runs the UpdateSize coroutine. It shows a loading indicator, fills
 * PageState from the plugin's storage query and from a scan of the cache directory, then hands
 * that state to UpdateUI. UpdateUI turns the three sizes into rich-text labels, a usage slider and
 * the state of the clear button.
 */
using Plugin;
using UI.Base;
using UI.Main.Home.MainDownload;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.File;

namespace UI.Main.Home.Setting
{
    /// <summary>
    /// 缓存页面
    /// </summary>
    public class CachePage : BasePage<CachePageState>
    {
        public const string Path = "/SettingPage/CachePage";
        private Button     _btnClearCache; // 缓存清除按钮

        private Text _btnText; // 缓存不可清除

        private void Awake()
        {
            base.Awake();
            _btnClearCache = transform.Find("BtnClearCache").GetComponent<Button>();
            _btnText       = _btnClearCache.transform.Find("TextUpdate").GetComponent<Text>();
            _btnClearCache.onClick.AddListener(ClearCache);
        }


        public override void OnPageStart(CachePageState savedState)
        {
            // savedState is ignored, so the figures are recomputed on every start.
            base.StartCoroutine(UpdateSize());
        }

        private System.Collections.IEnumerator UpdateSize()
        {
            UiElementManager.StartLoading();
            // Index 0 is taken as the total, and index 1 is subtracted from it to get the used
            // amount. Both are divided by 1024 before they are stored, and UpdateUI treats the
            // stored values as kilobytes.
            var sizeArray = MobilePluginManager.QueryStorage();
            var directoryData = new Model.UI.DownloadDirectoryData();
            PageState.totalSpace = sizeArray[0]/1024;
            PageState.usedSpace  = PageState.totalSpace - sizeArray[1]/1024;
            // Waits for the directory scan to finish, so directoryData.TotalLength is complete
            // before the next line reads it.
            yield return DownloadedFileManager.GetDownloadedFileData(directoryData, CacheManager.GetCachePath());
            PageState.remmainSpace = directoryData.TotalLength/1024;
            UiElementManager.StopLoading();
            UpdateUI(PageState);
        }

        protected override CachePageState GetPageState()
        {
            return GetCacheSpaceInfo();
        }

        /// <summary>
        /// 获取缓存空间信息
        /// </summary>
        /// <returns>缓存空间信息实体</returns>
        protected CachePageState GetCacheSpaceInfo()
        {
            // Returns zero for every figure; UpdateSize writes the real values into PageState.
            return new CachePageState()
            {
                usedSpace = 0,
                remmainSpace = 0,
                totalSpace = 0
            };
        }

        public void ClearCache()
        {
            // Deletes the whole cache directory, then reruns UpdateSize so the labels, slider and
            // button show the new state.
            FileTool.DeleteDir(CacheManager.GetCachePath());
            UiElementManager.Toast("清除缓存成功！");
            StartCoroutine(UpdateSize());
        }

        protected void UpdateUI(CachePageState cachePageState)
        {
            DisplayStruct displayUsedSpace      = DisplayStruct.GetDisplayStructFromKByte(cachePageState.usedSpace, 1);
            DisplayStruct displayTotalSpace     = DisplayStruct.GetDisplayStructFromKByte(cachePageState.totalSpace, 1);
            DisplayStruct displayCacheRemainder = DisplayStruct.GetDisplayStructFromKByte(cachePageState.remmainSpace, 2);

            // <size={将要需要调整的字体大小}><color={颜色如‘red’或#FF0000}><b></b> (slant 为i) 或 <i></i><color> </size>
            var textSumInfo =
                $"{displayUsedSpace.integerSection}<size=30>.{displayUsedSpace.decimalSection}</size> " +
                $"<size=24>{displayUsedSpace.unitSection}</size> / " +
                $"{displayTotalSpace.integerSection}<size=30>.{displayTotalSpace.decimalSection}</size> " +
                $"<size=24>{displayTotalSpace.unitSection}</size>";

            var textRemainInfo =
                $"{displayCacheRemainder.integerSection}<size=30>.{displayCacheRemainder.decimalSection}</size> " +
                $"<size=24>{displayCacheRemainder.unitSection}</size>";

            var textSumView = transform.Find("TextSumInfo").GetComponent<Text>();
            textSumView.text = textSumInfo;

            var textRemainHView = transform.Find("TextRemainInfo").GetComponent<Text>();
            textRemainHView.text = textRemainInfo;

            // The slider is the used share of the total. For example, used 30 and total 120 give
            // 0.25. A total of 0 leaves it at 0 rather than dividing by zero.
            float sliderValue = 0;
            if (cachePageState.totalSpace > 0)
            {
                sliderValue = (float) (cachePageState.usedSpace * 1.0) / cachePageState.totalSpace;
            }

            var view = transform.Find("SliderProcess").GetComponent<Slider>();
            view.value = sliderValue;

            // Enables the button and picks its label from usedSpace: above 0 the label offers to
            // clear the local cache, otherwise it says there is no local cache.
            var canClear = cachePageState.usedSpace > 0;
            _btnClearCache.interactable = canClear;
            _btnText.text               = canClear ? "清除本地缓存" : "无本地缓存";
        }
    }
}
