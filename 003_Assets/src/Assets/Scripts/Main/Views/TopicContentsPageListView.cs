/*
 * Drives a paged list of a topic's contents on top of PageListView. Awake registers GetData as the
 * page loader and a static item pool. SetTopicId must be called before the base class loads,
 * because the request URL is built from the topic id. Each result page is bound to pooled
 * TopicContentsItem cells, with the vertical flag and title size applied before binding.
 */
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    public class TopicContentsPageListView: PageListView<GetTopicContentsListResponse.TopicItem>
    {
        private const string GetTopicContentsErrorHint = "获取专题内容错误，请重试！";

        /// <summary>
        /// Static, so all instances share one pool. It has the same name as the pool in
        /// SearchPageListView but is a separate list.
        /// </summary>
        public static readonly List<GameObject> TopicPageLoadedList = new List<GameObject>();

        private string _topicId;

        /// <summary>
        /// 竖屏模式下，视频的大小有所区别，使用此选项切换
        /// </summary>
        public bool VerticalFlag { get; set; }


        protected void Awake()
        {
            base.Awake();
            SetGetData(GetData);
            SetItemPool(TopicPageLoadedList);
        }

        public void SetTopicId(string id)
        {
            // Only stores the id and does not reload, so the caller must trigger a refresh itself.
            _topicId = id;
        }

        protected override void CreateItems(Transform parent, List<GetTopicContentsListResponse.TopicItem> dataList)
        {
            var position = 0;
            if (dataList != null)
            {
                foreach (var item in dataList)
                {
                    CreateItem(parent, item, position);
                    position++;
                }
            }
        }

        protected override void RecycleItem(Transform item)
        {
            item.GetComponent<TopicContentsItem>().RecycleItem();
        }

        private void CreateItem(Transform parent, GetTopicContentsListResponse.TopicItem bean, int position)
        {
            var viewGameObject = GetItemGameObject();
            // Names follow the position within the page, so the first item becomes "VideoItem0".
            viewGameObject.name = "VideoItem" + position;
            viewGameObject.transform.SetParent(parent, false);
            var item = viewGameObject.GetComponent<Button>();
            // A pooled button keeps earlier listeners, so they are cleared before the new item is
            // bound.
            item.onClick.RemoveAllListeners();
            item.onClick.AddListener(() =>
            {
                OnItemCallBack?.Invoke(bean);
            });
            
            var itemView = viewGameObject.GetComponent<TopicContentsItem>();
            // A disabled item component is not bound. Vertical mode uses title size 22, and
            // otherwise the size is 28.
            if (itemView.enabled)
            {
                itemView.VerticalFlag = VerticalFlag;
                itemView.TitleSize = VerticalFlag ? 22 : 28;
                itemView.UpdateUi(bean);
            }
        }


        private void GetData(int page, int size, CallBack<List<GetTopicContentsListResponse.TopicItem>, int> back)
        {
            StartCoroutine(GetDataFromServer(page, size, back));
        }

        private IEnumerator GetDataFromServer(int page, int size, CallBack<List<GetTopicContentsListResponse.TopicItem>, int> back)
        {
            // _topicId is read when each request is built, so changing it affects every later
            // page.
            return NetworkHelper.SendHttpGetRequest<GetTopicContentsListResponse>(UrlConstants.GetTopicContentsUrl(_topicId, page, size),
                response =>
                {
                    if (response?.body?.Count > 0)
                    {
                        // Only the first body entry counts, and total_records defaults to 0. An
                        // empty body shows the error dialog, and its retry repeats the same page
                        // request.
                        var totalSize = response.body[0].total_records ?? 0;
                        var list = response.body[0].data;
                        back?.Invoke(list, totalSize);
                    }
                    else
                    {
                        UiElementManager.ShowErrorDialog(GetTopicContentsErrorHint, () => { GetData(page, size, back); });
                    }
                }, 
                GetTopicContentsErrorHint,
                hint => { UiElementManager.ShowErrorDialog(hint, () => { GetData(page, size, back); }); });
        }
        
    }
}
