/*
 * Shows recommended topic items as one unpaged list of buttons. SetListData clears the current
 * items and passes the list to the base class, with its item count as the second argument.
 * CreateItems then builds every item and wires each click to ItemClickCallBack with that item's
 * data.
 */
using System.Collections.Generic;
using System.Linq;
using Model.Response;
using Network;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.New.View
{
    public class RecommendVideoList : CustomList<GetTopicContentsListResponse.TopicItem>
    {
        [SerializeField] private bool verticalFlag;

        // 根据数据列表创建自身
        protected override void CreateItems(List<GetTopicContentsListResponse.TopicItem> dataList)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                InitItem(data, i);
            }
        }

        private void InitItem(GetTopicContentsListResponse.TopicItem data, int index)
        {
            var itemObject = GetItemObject();
            var btn = itemObject.GetComponent<Button>();
            itemObject.transform.SetParent(this.transform, false);
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                ItemClickCallBack?.Invoke(data);
            });
            // The item view is filled only when its TopicContentsItem component is enabled.
            // Otherwise the button still forwards clicks, but its content is left as it was.
            TopicContentsItem topicContentsItem = itemObject.GetComponent<TopicContentsItem>();
            if (topicContentsItem.enabled)
            {
                topicContentsItem.VerticalFlag = verticalFlag;
                topicContentsItem.TitleSize = 33;
                topicContentsItem.UpdateUi(data);
            }
            
        }

        protected void OnEnable()
        {
        }

        public void SetListData(List<GetTopicContentsListResponse.TopicItem> dataList)
        {
            RemoveAllItem();
            SetListData(dataList, dataList.Count);
        }
    }
}
