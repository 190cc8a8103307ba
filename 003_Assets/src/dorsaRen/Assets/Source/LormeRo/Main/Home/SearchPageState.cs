/*
 * Snapshot of a search page's keyword and list states, filled on save and read back on restart.
 */
using UI.Main.Views;
using Model.Response;

namespace UI.Main.Home
{
    public class SearchPageState
    {
        public CustomListState<GetSearchListResponse.SearchItem> ListState;
        public string Keyword;
        public CustomListState<GetTopicsListResponse.TopicData> TypeListState;
    }
}
