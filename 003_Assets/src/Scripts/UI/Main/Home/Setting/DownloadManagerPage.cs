/*
 * Lists downloaded files page by page, shows their combined size and lets the user delete a file.
 * Each page start clears _directoryData and refills it through DownloadedFileManager. UpdateUi
 * then pushes the list to DownloadedList and reformats the size label. A delete adjusts
 * _directoryData in place instead of rescanning. DownloadedList reports page changes back through
 * a callback that sets the page label and the arrow buttons.
 */
using System.Collections.Generic;
using Model.UI;
using UI.Base;
using UI.Main.Home.Setting.View;
using UnityEngine;
using UnityEngine.UI;
using Utils.File;

namespace UI.Main.Home.Setting
{
    public class DownloadManagerPage : UI.Base.BasePage
    {
        public const string Path = "/SettingPage/DownloadManager";

        private DownloadedList _downloadedList;
        
        private Text _directorySize1;

        private Button _leftPage;
        
        private Button _rightPage;
        
        private Text _pageText;

        /// <summary>
        /// Shared by the click handler, the refresh coroutine and the size label. Positions
        /// reported by DownloadedList are used as indices into its FileList.
        /// </summary>
        private readonly DownloadDirectoryData _directoryData = new DownloadDirectoryData();

        private void Awake()
        {
            base.Awake();
            _downloadedList = transform.Find("Background/List").GetComponent<DownloadedList>();
            _directorySize1 = transform.Find("Background/SizePanel/Number1").GetComponent<Text>();
            _leftPage = transform.Find("PagePanel/LeftBtn").GetComponent<Button>();
            _rightPage = transform.Find("PagePanel/RightBtn").GetComponent<Button>();
            _pageText = transform.Find("PagePanel/PageText").GetComponent<Text>();
            _downloadedList.SetOnItemClickCallBack(position =>
            {
                // Ignores clicks that arrive before the list is loaded or carry a position outside
                // it.
                if (_directoryData.FileList == null || position < 0  || position >= (_directoryData.FileList?.Count ?? 0))
                {
                    return;
                }

                var fileData = _directoryData.FileList[position];
                UiElementManager.ShowErrorDialog($"是否删除{fileData.fileName}?", "删除",()=>
                {
                    FileTool.DeleteFile(fileData.path);
                    FileTool.DeleteFile(fileData.configPath);
                    // Adjusts the stored total and list in place, so UpdateUi shows the change
                    // without another directory scan.
                    _directoryData.TotalLength -= fileData.length;
                    _directoryData.FileList.Remove(fileData);
                    UpdateUi();
                });
            });
            _downloadedList.SetUpdatePageStringCallBack((page, totalPage) =>
            {
                _pageText.text = $"{page}<color=#ffffff9f>/{totalPage}</color>";
                // Hides the back arrow on page 1 and the forward arrow on the last page; with a
                // single page, both are hidden.
                _leftPage.gameObject.SetActive(page != 1);
                _rightPage.gameObject.SetActive(page != totalPage);
            });
            _leftPage.onClick.AddListener(() =>
            {
                _downloadedList.PreviousPage();
            });
            _rightPage.onClick.AddListener(() =>
            {
                _downloadedList.NextPage();
            });
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            StartCoroutine(UpdateData());
        }

        private System.Collections.IEnumerator UpdateData()
        {
            // Starts from an empty list and a zero total each time, before the scan fills them.
            _directoryData.FileList = new List<DownloadedFileData>();
            _directoryData.TotalLength = 0;
            yield return DownloadedFileManager.GetDownloadedFileData(_directoryData);
            UpdateUi();
        }

        private void UpdateUi()
        {
            _downloadedList.SetDownloadedData(_directoryData.FileList);
            UpdateSize();
        }

        private void UpdateSize()
        {
            // Scales bytes to KB, then to MB and GB while the value exceeds 1024. For example,
            // 5,242,880 bytes give 5120 KB, then 5 MB, which is formatted as 5.00 and split into
            // "5" and ".00".
            var number = _directoryData.TotalLength / 1024.0;
            var unit = "KB";
            if (number > 1024)
            {
                number /= 1024.0;
                unit = "MB";
                if (number > 1024)
                {
                    number /= 1024.0;
                    unit = "GB";
                }
            }
            var numberArray = number.ToString("f2").Split('.');
            var first = numberArray[0];
            // If the formatted number contains no '.', the decimal part shows as ".0".
            var second = ".0";
            if (numberArray.Length > 1)
            {
                second = "."+numberArray[1];
            }
            _directorySize1.text = $"{first}<size=30>{second}</size><size=30 color=#ccffffff>{unit}</size>";
        }
        
    }
}
