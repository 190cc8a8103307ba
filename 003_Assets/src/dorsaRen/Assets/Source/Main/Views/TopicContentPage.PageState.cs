/*
 * Plain data holder for a topic content view: current and total page, loaded topic items, topic
 * and category ids, vertical-mode flag and type list state.
 */
using System.Collections.Generic;
using Model.Response;
using UI.Main.Views;

namespace UI.Main.Home
{
    public class VideoPageState
    {
        public int ShowingPage;
        public int TotalPage;
        public readonly List<GetTopicContentsListResponse.TopicItem> List = new List<GetTopicContentsListResponse.TopicItem>();
        public string TopicId;
        public string CategoryId;
        public bool IsVerticalMode;
        public CustomListState<GetTopicsListResponse.TopicData> TypeListState;
    }
}
