/*
 * Lists the launcher apps loaded through the Java PmUtils class each time the view is enabled,
 * showing onePageSize of them per page. The base CustomList keeps the data, the page and the page
 * count in ListState. CreateItems builds items only for the slice of the list that belongs to
 * ListState.Page, then reports the page and the page count.
 */
using System.Collections.Generic;
using Model;
using Network;
using Plugin;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Views
{
    // The installed apps (read from the phone's package manager when shown), a page of them at a time.
    public class LocalAppListView : CustomList<LocalApp>
    {
        public int onePageSize = 8;
        private CallBack<LocalApp> _onItemClick;
        private CallBack<int, int> _updatePageString;
        private CallBack<int> _sizeChange;
        private bool _isDeleting;

        public void SetOnItemClickCallBack(CallBack<LocalApp> callBack) => _onItemClick = callBack;
        public void SetUpdatePageStringCallBack(CallBack<int, int> callBack) => _updatePageString = callBack;
        public void SetSizeChangeCallback(CallBack<int> callBack) => _sizeChange = callBack;

        private new void OnEnable()
        {
            base.OnEnable();
            using (var pmUtils = new AndroidJavaClass(AppLoadCallBack.PmUtils))
            {
                var apps = AppLoadCallBack.ToLocalApps(pmUtils.CallStatic<AndroidJavaObject>("loadLauncherAppsInfo"));
                // Every enable starts again at page 1 with a freshly loaded list.
                ListState.Page = 1;
                // The page count rounds up and is at least 1. For example, 17 apps at 8 per page
                // give (17 + 7) / 8 = 3 pages, and 0 apps give 1 page.
                SetListData(apps, Mathf.Max(1, (apps.Count + onePageSize - 1) / onePageSize));
                _sizeChange?.Invoke(apps.Count);
            }
        }

        protected override void CreateItems(List<LocalApp> dataList)
        {
            // At 8 per page, page 2 covers indexes 8 to 15. The loop also stops at the end of the
            // list.
            var start = (ListState.Page - 1) * onePageSize;
            for (var i = start; dataList != null && i < dataList.Count && i < start + onePageSize; i++)
            {
                var app = dataList[i];
                var item = GetItemObject();
                item.transform.SetParent(transform, false);
                item.SetActive(true);
                item.GetComponent<AppItem>().UpdateUi(app, _isDeleting);
                var button = item.GetComponent<Button>();
                // Old listeners are dropped, so an item object that already had one opens only
                // this app.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => _onItemClick?.Invoke(app));
            }
            _updatePageString?.Invoke(ListState.Page, ListState.TotalPage);
        }

        public void NextPage() => TurnTo(ListState.Page + 1);
        public void PreviousPage() => TurnTo(ListState.Page - 1);

        private void TurnTo(int page)
        {
            // Turns to pages outside 1 to TotalPage are ignored.
            if (page < 1 || page > ListState.TotalPage) return;
            ListState.Page = page;
            SetListData(ListState.DataList, ListState.TotalPage);
        }

        public void NotifyDelStateChange(bool isDeleting)
        {
            _isDeleting = isDeleting;
            for (var i = 0; i < transform.childCount; i++)
            {
                // The i-th child is taken to be the page's i-th app, so the child order must match
                // the item order.
                var app = GetItemData((ListState.Page - 1) * onePageSize + i);
                if (app != null) transform.GetChild(i).GetComponent<AppItem>().SetDelState(isDeleting, app.isSysApp);
            }
        }
    }
}
