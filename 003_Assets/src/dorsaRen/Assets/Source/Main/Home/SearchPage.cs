/*
 * Drives a paged search screen: typing caches a keyword, the search button hands it to the result
 * list view, and list callbacks update the page indicator and the no-result panel. Awake looks up
 * every child by hierarchy path and wires all callbacks, so those paths must exist before anything
 * else runs. The keyword is sent to the list only on search, back or clean, not on each keystroke.
 * OnSavePageState stores the keyword and list state, and OnPageStart replays them into the input
 * field and list.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Base;
using UI.Main.Utils;
using UI.Main.Views;

namespace UI.Main.Home
{
    /// <summary>
    /// 搜索
    /// </summary>
    public class SearchPage : BasePage<SearchPageState>
    {
        private string categoryId;
        /// <summary>
        /// Starts empty so Update can read its Length before any input arrives.
        /// </summary>
        private string _keyword = "";

        public const string Path = "/GlobalSearch";


        private SearchResultListView _listView;
        private GameObject _pagePanel;
        private GameObject _noResult;
        private Button _leftBtn;
        private Button _rightBtn;
        private Text _pageText;
        private Button _searchBtn;
        private Button _backBtn;
        private InputField _keywordInput;
        private Text _keywordInputText;

        private void Awake()
        {
            base.Awake();
            _listView = transform.Find("SearchResult/List").GetComponent<SearchResultListView>();
            _leftBtn = transform.Find("Search/bg/PagePanel/LeftBtn").GetComponent<Button>();
            _rightBtn = transform.Find("Search/bg/PagePanel/RightBtn").GetComponent<Button>();
            _pageText = transform.Find("Search/bg/PagePanel/PageText").GetComponent<Text>();
            _searchBtn = transform.Find("Search/SearchBtn").GetComponent<Button>();
            _keywordInput = transform.Find("Search/KeyInputField").GetComponent<InputField>();
            _keywordInputText = transform.Find("Search/KeyInputField/Text").GetComponent<Text>();
            _pagePanel = transform.Find("Search/bg/PagePanel").gameObject;
            _noResult = transform.Find("NoResult").gameObject;
            _backBtn = transform.Find("Back").GetComponent<Button>();
            // Typing only caches the text; no search is issued until the search button is pressed.
            _keywordInput.onValueChanged.AddListener(a => { onInputChanged(); });

            _leftBtn.onClick.AddListener(delegate { _listView.PreviousPage(); });
            _rightBtn.onClick.AddListener(delegate { _listView.NextPage(); });
            _searchBtn.onClick.AddListener(delegate
            {
                Debug.Log("search");
                // The no-result panel is hidden here only when SetKeyword returns true; otherwise
                // its visibility is left to the size-change callback.
                if (_listView.SetKeyword(_keyword))
                {
                    _noResult.SetActive(false);
                }
            });
            _backBtn.onClick.AddListener(delegate { BaseScene.BackEvent(); });

            _listView.SetOnItemClickCallBack(delegate(Model.Response.GetSearchListResponse.SearchItem s1)
            {
                VrResourcesUtils.OnResourceItemClick(
                    type: 1,
                    categoryType: s1.related_type,
                    id: s1.related_id,
                    packages: s1.packages,
                    resourcesName: s1.name,
                    page: this,
                    showPageFlag: true); //请求内容详情
            });
            _listView.SetUpdatePageStringCallBack(delegate(int page, int totalPage)
            {
                // Page 2 of 5 renders as 2 followed by a dimmed /5; each arrow hides at its own
                // end, so a single page hides both.
                _pageText.text = string.Format("{0}<color=#ffffff9f>/{1}</color>", page, totalPage);
                _leftBtn.gameObject.SetActive(!(page == 1));
                _rightBtn.gameObject.SetActive(!(page == totalPage));
            });
            // Every list size change reruns the pager and no-result toggle below.
            _listView.SetSizeChangeCallback(onSearchResultChanged);
        }

        private void Start()
        {
            AudioSourceCommon.AttachPointEnterAudio(_searchBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_leftBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_rightBtn.transform);
        }

        public override bool OnBackClick()
        {
            // Input, cached keyword and list are all cleared before base back handling, so a later
            // visit starts from an empty search.
            _keywordInput.text = "";
            _keyword = _keywordInput.text;
            _listView.SetKeyword("");
            return base.OnBackClick();
        }

        // Update is called once per frame
        void Update()
        {
            // The search button is clickable only while the keyword has at least one character,
            // re-checked every frame.
            if (_keyword.Length > 0)
            {
                _searchBtn.interactable = true;
            }
            else
            {
                _searchBtn.interactable = false;
            }
        }

        void onInputChanged()
        {
            _keyword = _keywordInput.text;
        }

        void onInputClean()
        {
            _keyword = "";
            // Forces the empty-result layout before the list is cleared.
            onSearchResultChanged(0);
            _listView.SetKeyword(_keyword);
        }

        public override void OnPageStart(SearchPageState savedState)
        {
            base.OnPageStart(savedState);
            if (savedState == null)
            {
                // A fresh visit calls this with zero, which shows the no-result panel, then hides
                // it, leaving both pager and no-result panel hidden.
                onSearchResultChanged(0);
                _noResult.SetActive(false);
            }
            else
            {
                _keyword = savedState.Keyword;
                _keywordInput.text = _keyword;
                PageState = savedState;
                _listView.RestoreListState(savedState.ListState);
                // The restored item count decides whether the pager or the no-result panel is
                // shown.
                onSearchResultChanged(savedState.ListState.DataList.Count);
            }
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            // Items are removed when the page stops; a restored visit rebuilds them from the saved
            // list state.
            _listView.RemoveAllItem();
        }

        private void OnDestroy()
        {
            _listView.DestroyAllItems();
        }

        protected override SearchPageState GetPageState()
        {
            // Fields start unset; OnSavePageState is where this class fills ListState and Keyword.
            return new SearchPageState();
        }

        protected override void OnSavePageState(SearchPageState pageState)
        {
            base.OnSavePageState(pageState);
            pageState.ListState = _listView.GetListState();
            pageState.Keyword = _keyword;
        }


        /// <summary>
        /// A positive size shows the pager and hides the no-result panel; zero or a negative size
        /// does the reverse.
        /// </summary>
        void onSearchResultChanged(int size)
        {
            if (size > 0)
            {
                _pagePanel.SetActive(true);
                _noResult.SetActive(false);
            }
            else
            {
                _pagePanel.SetActive(false);
                _noResult.SetActive(true);
            }
        }
    }
}
