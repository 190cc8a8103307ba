/*
 * Builds the resolution menu from VideoInfo as a header item followed by
 * VideoInfo.resolutionDataList, and preselects the entry whose title matches
 * VideoInfo.defaultData. The CustomMenu base drives item creation through the InitItem,
 * InitItemSelection and InitMenuSize overrides, and the panel sizes itself against the parent
 * height captured in Awake.
 */
using System.Collections.Generic;
using Model;
using UI.Player.New.View;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New
{
    public class ResolutionPanel : CustomMenu<ResolutionData>
    {
        private float _parentHeight;

        /// <summary>
        /// Reads the parent height once; when the parent is not a RectTransform, _parentHeight
        /// stays 0.
        /// </summary>
        private void Awake()
        {
            if (transform.parent.transform is RectTransform parentRect)
            {
                var rect = parentRect.rect;
                _parentHeight = rect.height;
            }
        }

        public void ResetListData()
        {
            var list = new List<ResolutionData>
            {
                new ResolutionData
                {
                    Title = "<size=28>分辨率</size>"
                }
            };
            if (VideoInfo.resolutionDataList != null)
            {
                list.AddRange(VideoInfo.resolutionDataList);
            }

            InitMenu(list);
            var defaultData = VideoInfo.defaultData;
            // The index includes the header, so the first resolution is index 1. Only the first
            // title match is selected, and when nothing matches no item is selected.
            for (var i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (string.Equals(defaultData.Title, item.Title))
                {
                    OnItemSelected(i, false);
                    break;
                }
            }
        }

        protected override void InitItem(ResolutionData data, GameObject menu, bool selected)
        {
            menu.transform.Find("Text").GetComponent<Text>().text = data.Title;
            InitItemSelection(menu, selected);
        }

        /// <summary>
        /// The selected entry is made non-interactable so the current resolution cannot be picked
        /// again.
        /// </summary>
        protected override void InitItemSelection(GameObject menu, bool selected)
        {
            menu.GetComponent<Button>().interactable = !selected;
        }

        /// <summary>
        /// Disables the Button on the first item, which ResetListData makes the header. It then
        /// zeroes offsetMin and sets offsetMax.y to height minus the parent height; for example,
        /// height 300 in a 400-high parent gives -100.
        /// </summary>
        protected override void InitMenuSize(float width, float height)
        {
            if (Map.Count > 0)
            {
                Map[0].GetComponent<Button>().enabled = false;
            }

            var rect = GetComponent<RectTransform>();
            rect.offsetMax = new Vector2(0, height - _parentHeight);
            rect.offsetMin = new Vector2(0, 0);
        }
    }
}
