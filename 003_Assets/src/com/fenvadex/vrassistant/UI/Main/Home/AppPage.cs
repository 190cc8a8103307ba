/*
 * Shows installed apps in a paged LocalAppListView and lets the user open one or, in delete mode,
 * uninstall it through a confirmation dialog. The _isDeleting flag is flipped by the delete
 * button, reset in OnEnable and pushed to the list view. It decides whether an item click launches
 * the package or opens the dialog. OnSavePageState saves the list position into AppPageState and
 * OnPageStart restores it; items are removed when the page stops and destroyed with the object.
 */
using System;
using System.Collections;
using Model;
using UI.Base;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Plugin;
using Network;

namespace UI.Main.Home
{
    public class AppPage : BasePage<AppPageState>
    {
        public const string Path = "/AppPage";

        private LocalAppListView _listView;
        private GameObject _pagePanel;

        private Text _pageText;
        private Button _leftBtn;
        private Button _rightBtn;
        private Button _delNorBtn;
        private Text _delNorTxt;

        /// <summary>
        /// When true, item clicks open the uninstall dialog instead of launching the app.
        /// </summary>
        private bool _isDeleting = false;
        private Button _backBtn;

        private Button _cancelDelBtn;
        private Button _confirmDelBtn;
        private Text _deleteReminder;
        private GameObject _deleteDialog;
        
        private String categoryId;
        
        private void Awake()
        {
            base.Awake();
            _listView = transform.Find("Apps/List").GetComponent<LocalAppListView>();
            _leftBtn = transform.Find("PagePanel/LeftBtn").GetComponent<Button>();
            _rightBtn = transform.Find("PagePanel/RightBtn").GetComponent<Button>();
            _pageText = transform.Find("PagePanel/PageText").GetComponent<Text>();
            _delNorBtn = transform.Find("DelBtn").GetComponent<Button>();
            _delNorTxt = transform.Find("DelBtn/Text").GetComponent<Text>();
            _cancelDelBtn = transform.Find("Delete/Cancel").GetComponent<Button>();
            _confirmDelBtn = transform.Find("Delete/Confirm").GetComponent<Button>();
            _deleteReminder = transform.Find("Delete/Reminder").GetComponent<Text>();
            _deleteDialog = transform.Find("Delete").gameObject;
            _pagePanel = transform.Find("PagePanel").gameObject;
            _backBtn = transform.Find("Back").GetComponent<Button>();

            _leftBtn.onClick.AddListener(() =>
            {
                _listView.PreviousPage();
            });
            _rightBtn.onClick.AddListener(() =>
            {
                _listView.NextPage();
            });
            _backBtn.onClick.AddListener(() =>
            {
                BaseScene.BackEvent();
            });
            _delNorBtn.onClick.AddListener(() =>
            {
                _isDeleting = !_isDeleting;
                _delNorTxt.text = _isDeleting ? "返回" : "删除";
                NotifyDelStateChange();
            });
            _cancelDelBtn.onClick.AddListener(hideUninstallDialog);
            // In delete mode the click shows the uninstall dialog; otherwise the app is opened by
            // its package name.
            _listView.SetOnItemClickCallBack((s1) =>
            {
                if (_isDeleting)
                {
                    ShowUninstallDialog(s1);
                }
                else
                {
                    MobilePluginManager.OpenApp(s1.packageName);
                }
            });
            _listView.SetUpdatePageStringCallBack((page, totalPage) =>
            {
                // Rich-text page label. The arrows hide at the ends, so page 1 of 3 shows only the
                // right arrow and page 1 of 1 shows neither.
                _pageText.text = $"{page}<color=#ffffff9f>/{totalPage}</color>";
                _leftBtn.gameObject.SetActive(page != 1);
                _rightBtn.gameObject.SetActive(page != totalPage);
            }); 
            _listView.SetSizeChangeCallback(onResultChanged);
            // The delete button starts hidden.
            _delNorBtn.gameObject.SetActive(false);
            
            AudioSourceCommon.AttachPointEnterAudio(_leftBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_rightBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_backBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_delNorBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cancelDelBtn.transform);
            AudioSourceCommon.AttachPointEnterAudio(_confirmDelBtn.transform);
        }

        /// <summary>
        /// Each time the page becomes active it leaves delete mode and tells the list view, so
        /// items come back in their normal state.
        /// </summary>
        private void OnEnable()
        {
            _isDeleting = false;
            _delNorTxt.text = _isDeleting ? "返回" : "删除";
            NotifyDelStateChange();
        }

        private void ShowUninstallDialog(LocalApp s1)
        {
            _deleteDialog.SetActive(true);
            _deleteReminder.text = "您确定要卸载[" + s1.appName + "]吗？";
            // Each showing adds a new listener that captures s1. hideUninstallDialog removes all
            // listeners, because otherwise a single confirm would also uninstall every app offered
            // before.
            _confirmDelBtn.onClick.AddListener(() =>
            {
                MobilePluginManager.uninstallApp(s1.packageName);
                StartCoroutine(delayHideDialog());
            });
        }

        private IEnumerator delayHideDialog()
        {
            // The dialog stays open for one second after the uninstall request.
            yield return new WaitForSeconds(1);
            hideUninstallDialog();
        }
        private void hideUninstallDialog()
        {
            _deleteDialog.SetActive(false);
            _deleteReminder.text = "";
            _confirmDelBtn.onClick.RemoveAllListeners();
        }

        public override void OnPageStart(AppPageState savedState)
        {
            base.OnPageStart(savedState);
            // A fresh page calls onResultChanged with 0; a saved page restores the list view from
            // ListState.
            if (savedState == null)
            {
                onResultChanged(0);
            }
            else
            {
                PageState = savedState;
                _listView.RestoreListState(savedState.ListState);
            }
            // Hiding the dialog here also clears any confirm listener left over from an earlier
            // visit.
            hideUninstallDialog();
        }

        public override void OnPageStop()
        {
            base.OnPageStop();
            _listView.RemoveAllItem();
        }

        void OnDestroy()
        {
            _listView.DestroyAllItems();
        }

        protected override AppPageState GetPageState()
        {
            return new AppPageState();
        }

        /// <summary>
        /// Stores the list view's state so that OnPageStart can restore it.
        /// </summary>
        protected override void OnSavePageState(AppPageState pageState)
        {
            base.OnSavePageState(pageState);
            pageState.ListState = _listView.GetListState();
        }

        /// <summary>
        /// Registered as the list's size-change callback; its empty body means size changes have no
        /// effect here.
        /// </summary>
        void onResultChanged(int size)
        {
        }

        private void NotifyDelStateChange()
        {
            _listView.NotifyDelStateChange(_isDeleting);
        }
    }

    /// <summary>
    /// Saved state of AppPage, passed from OnSavePageState to OnPageStart.
    /// </summary>
    public class AppPageState
    {
        public CustomListState<LocalApp> ListState;
    }
}
