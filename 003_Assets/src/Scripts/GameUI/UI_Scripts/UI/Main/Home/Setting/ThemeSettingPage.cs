/*
 * Shows the selectable background themes. Awake wires ThemeList's item-click callback to apply the
 * clicked entry's skybox path through ThemeUtils, wires its page-label callback to the pager text
 * and arrows, and builds the theme entries once. OnPageStart passes that same list to ThemeList
 * each time the page starts, so entries are never duplicated.
 */
using System.Collections.Generic;
using Model.UI;
using Network;
using UI.Base;
using UI.Main.Home.Setting.View;
using UI.Main.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Setting
{
    public class ThemeSettingPage : BasePage
    {
        public const string Path = "/SettingPage/ThemePage";

        private readonly List<ThemeData> _themeData = new List<ThemeData>();
        private ThemeList _themeList;
        private Button _leftPage;
        private Button _rightPage;
        private Text _pageText;

        private void Awake()
        {
            base.Awake();
            _themeList = transform.Find("Background/List").GetComponent<ThemeList>();
            _leftPage = transform.Find("PagePanel/LeftBtn").GetComponent<Button>();
            _rightPage = transform.Find("PagePanel/RightBtn").GetComponent<Button>();
            _pageText = transform.Find("PagePanel/PageText").GetComponent<Text>();
            _themeList.SetOnItemClickCallBack(new CallBack<int>((position) =>
            {
                if (_themeData == null || position < 0 || position > _themeData?.Count) return;
                // position is the entry's index in the whole list, as ThemeList passes it, not its
                // slot on the current page.
                ThemeUtils.SetSkyBox(_themeData[position].Path);
            }));
            _themeList.SetUpdatePageStringCallBack(new CallBack<int, int>((page, totalPage) =>
            {
                // Shows for example 2/3 with the total tinted; the left arrow hides on page 1 and
                // the right arrow on the last page, so with a single page both are hidden.
                _pageText.text = $"{page}<color=#ffffff9f>/{totalPage}</color>";
                _leftPage.gameObject.SetActive(page != 1);
                _rightPage.gameObject.SetActive(page != totalPage);
            }));
            _leftPage.onClick.AddListener(() =>
            {
                _themeList.PreviousPage();
            });
            _rightPage.onClick.AddListener(() =>
            {
                _themeList.NextPage();
            });
            InitData();
        }

        public override void OnPageStart()
        {
            base.OnPageStart();
            _themeList.SetThemeData(_themeData);
        }


        private void InitData()
        {
            string[] img =
            {
                "1.3.0/Image/Settings/theme0",
                "1.3.0/Image/Settings/theme2",
                "1.3.0/Image/Settings/theme4"
            };

            string[] skyBoxPath =
            {
                "",
                "Skybox/Cubemaps/pano1",
                "Skybox/Cubemaps/pano7"
            };
            for (var i = 0; i < skyBoxPath.Length; i++)
            {
                ThemeData theme = new ThemeData
                {
                    Name = $"主题{i + 1}",
                    Thumbnail = $"resource://{img[i]}",
                    Path = skyBoxPath[i],
                };
                _themeData.Add(theme);
            }
        }
    }
}
