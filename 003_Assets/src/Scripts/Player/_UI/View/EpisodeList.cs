/*
 * Shows a video's episodes as pages of buttons and tracks which one is selected. SetEpisodeList
 * counts the pages and, when a last-watched id matches, preselects that episode and jumps to its
 * page before handing the list to the base class. CreateItems builds only the current page. Paging
 * rebuilds the page, and the selected episode's button is made non-interactable to mark it.
 * SwitchNext moves on by calling SetEpisodeList again with the next episode's id.
 */
using System.Collections.Generic;
using UI.Main.Views;
using UI.Player.New.Control;
using UI.Share;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Player.New.View
{
    public class EpisodeList : CustomList<Model.Response.GetVideoDetailResult.EpisodeInfo>
    {
        [SerializeField] private int onePageSize = 6;
        private readonly Dictionary<int, Button> _itemDictionary = new Dictionary<int, Button>();

        private Button _selectedItemBtn;
        private string _needSelectedId;

        protected override void CreateItems(List<Model.Response.GetVideoDetailResult.EpisodeInfo> dataList)
        {
            // Page numbers start at 1. With a page size of 6 and 10 episodes, page 2 covers
            // indexes 6 to 9 once the end is clamped. A page beyond the data creates nothing.
            int startPosition = (ListState.Page - 1) * onePageSize;
            if (startPosition >= dataList.Count)
            {
                return;
            }

            int endPosition = ListState.Page * onePageSize;
            if (endPosition > dataList.Count)
            {
                endPosition = dataList.Count;
            }

            for (int i = startPosition; i < endPosition; i++)
            {
                var episode = dataList[i];
                InitItem(episode, i);
            }
        }

        private void InitItem(Model.Response.GetVideoDetailResult.EpisodeInfo episodeInfo, int position)
        {
            var itemObject = GetItemObject();
            var textItem = itemObject.transform.Find("Text").GetComponent<Text>();
            var btn = itemObject.GetComponent<Button>();
            textItem.text = episodeInfo.name;
            itemObject.transform.SetParent(this.transform, false);
            // Listeners are cleared before one is added, so the button keeps only this handler.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnItemClick(btn, position);
                ItemClickCallBack?.Invoke(episodeInfo);
            });
            // Reselects the stored position when it falls on this page.
            if (ListState.SelectedPosition == position)
            {
                OnItemClick(btn, position);
            }

            // With no selection, the first item created is selected. Because SelectedPosition is
            // then set, no later item on the page takes this branch.
            if (ListState.SelectedPosition == -1)
            {
                OnItemClick(btn, position);
                ListState.SelectedPosition = position;
            }

            AudioSourceCommon.AttachPointEnterAudio(btn.transform);
        }

        // 正常的列表项的点击
        private void OnItemClick(Button btn, int position)
        {
            // Only one button is disabled at a time: the previous selection is re-enabled before
            // the new one is disabled.
            ListState.SelectedPosition = position;
            if (_selectedItemBtn != null)
            {
                _selectedItemBtn.interactable = true;
            }

            _selectedItemBtn = btn;
            _selectedItemBtn.interactable = false;
        }

        public void OnEnable()
        {
        }

        public void NextPage()
        {
            // Does nothing past TotalPage. Otherwise it re-enables the selected button and
            // rebuilds, and InitItem disables it again if the selected position lies on the new
            // page.
            var targetPage = ListState.Page + 1;
            if (targetPage > ListState.TotalPage)
            {
                return;
            }

            ListState.Page = targetPage;
            if (_selectedItemBtn != null)
            {
                _selectedItemBtn.interactable = true;
            }

            UpdatePageItem();
        }

        private void UpdatePageItem()
        {
            // The old page's items are removed and unused assets released before the new page is
            // created.
            RemoveAllItem(transform);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            CreateItems(ListState.DataList);
        }

        public void PreviousPage()
        {
            var targetPage = ListState.Page - 1;
            if (targetPage <= 0)
            {
                return;
            }

            ListState.Page = targetPage;
            if (_selectedItemBtn != null)
            {
                _selectedItemBtn.interactable = true;
            }

            UpdatePageItem();
        }

        // 设置剧集列表
        public void SetEpisodeList(List<Model.Response.GetVideoDetailResult.EpisodeInfo> dataList,
            string lastEpisodeId)
        {
            // 重置当前选择，防止触发播放事件
            ListState.SelectedPosition = -1;

            // 移除所有当前项
            RemoveAllItem(transform);

            // 没有剧集内容则返回
            if (dataList == null)
            {
                return;
            }

            // 计算总页数
            var count = dataList.Count;
            // The page count rounds up: 10 episodes at 6 per page give 10 / 6 = 1, plus one for
            // the remainder, so 2 pages.
            var pageCount = count / onePageSize;
            if (count % onePageSize != 0)
            {
                pageCount++;
            }

            // 默认为第一页，判断是否有上次观看的课程，若有则跳转到指定的剧集页码，并选中该剧集
            if (!string.IsNullOrEmpty(lastEpisodeId))
            {
                for (var i = 0; i < dataList.Count; i++)
                {
                    var episode = dataList[i];
                    if (lastEpisodeId == episode.video_resource_id)
                    {
                        ListState.SelectedPosition = i;
                        // Page is set here only when the id matches. Index 7 at 6 per page gives
                        // page 7 / 6 + 1 = 2.
                        ListState.Page = i / onePageSize + 1;
                        break;
                    }
                }
            }

            SetListData(dataList, pageCount);
        }

        // 切换到下一剧集
        public Model.Response.GetVideoDetailResult.EpisodeInfo SwitchNext()
        {
            // Returns null when the last episode is selected. Otherwise the list is rebuilt around
            // the next episode's id, which moves both the selection and the page to it.
            if (ListState.SelectedPosition == ListState.DataList.Count - 1)
            {
                return null;
            }

            // 切换到下一个视频
            var nextEpisode = ListState.DataList[ListState.SelectedPosition + 1];
            SetEpisodeList(ListState.DataList, nextEpisode.video_resource_id);
            return nextEpisode;
        }
    }
}
