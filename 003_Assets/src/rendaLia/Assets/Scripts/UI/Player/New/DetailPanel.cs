/*
 * Drives the video player's side panel, which has a detail view (title, summary and favorite
 * button) and an episode picker shown as a grid or a list. Awake finds child objects by path and
 * wires the tab, paging, favorite and episode-click handlers. UpdateDetail must be called once
 * VideoDataControl holds a detail bean; it rebuilds the UI, restores the last watched episode and
 * reports a view. Every episode change, whether from a click, a restore or SwitchNext, goes
 * through VideoDataControl.SwitchVideoEpisode and then OnEpisodeChange.
 */
using System;
using System.Collections;
using Model;
using Model.Response;
using Network;
using UI.Player.New.Control;
using UI.Player.New.View;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;

namespace UI.Player.New {
    public class DetailPanel : MonoBehaviour {
        public VideoDataControl VideoDataControl { get; set; }
        public CallBack OnEpisodeChange { get; set; }

        private Button _detailTab;
        private Button _episodeTab;
        private Transform _detailContentPanel;
        private EpisodeList _episodeGrid;
        private EpisodeList _episodeList;
        /// <summary>
        /// Set by UpdateUi to _episodeList or _episodeGrid depending on the series module, or to
        /// null for a single video; the tabs and SwitchNext act only on this view.
        /// </summary>
        private EpisodeList _currentEpisodeList;
        private ScrollContentControl _scrollContentControl;

        private Button _upButton;
        private Button _downButton;

        // 普通简介
        private ScrollRect _detailScrollView;
        private Text _detailTitle;
        private Text _detailContent;
        private Button _collectBtn;
        private Text _collectText;
        private SwitchIcon _collectIcon;

        /// <summary>
        /// Children are found by fixed paths, so renaming an object in the hierarchy makes Find
        /// return null and the GetComponent call throw.
        /// </summary>
        private void Awake() {
           _detailTab = transform.Find("Title/Detail").GetComponent<Button>();
           _episodeTab = transform.Find("Title/Episode").GetComponent<Button>();
           _detailContentPanel = transform.Find("DetailContent");
           _episodeGrid = transform.Find("EpisodeGrid").GetComponent<EpisodeList>();
           _episodeList = transform.Find("EpisodeList").GetComponent<EpisodeList>();

           _upButton = transform.Find("PagePanel/UpBtn").GetComponent<Button>();
           _downButton = transform.Find("PagePanel/DownBtn").GetComponent<Button>();

           _detailScrollView = transform.Find("DetailContent/ScrollView").GetComponent<ScrollRect>();
           _scrollContentControl = transform.Find("DetailContent/ScrollView/Viewport").GetComponent<ScrollContentControl>();
           _detailTitle = transform.Find("DetailContent/Title").GetComponent<Text>();
           _detailContent = transform.Find("DetailContent/ScrollView/Viewport/Content").GetComponent<Text>();
           _collectBtn = transform.Find("DetailContent/Line/Button").GetComponent<Button>();
           _collectText = transform.Find("DetailContent/Line/Button/Text").GetComponent<Text>();
           _collectIcon = transform.Find("DetailContent/Line/Button/Icon").GetComponent<SwitchIcon>();

           // The two tabs flip each other's interactable state so the active tab cannot be pressed
           // again; the episode view is touched only after UpdateUi has chosen one.
           _detailTab.onClick.AddListener(() => {
               _detailContentPanel.gameObject.SetActive(true);
               _episodeTab.interactable = true;
               _detailTab.interactable = false;
               if (_currentEpisodeList != null) {
                   _currentEpisodeList.gameObject.SetActive(false);
               }
           });

           _episodeTab.onClick.AddListener(() => {
               _detailContentPanel.gameObject.SetActive(false);
               _episodeTab.interactable = false;
               _detailTab.interactable = true;
               if (_currentEpisodeList != null) {
                   _currentEpisodeList.gameObject.SetActive(true);
               }
           });

           _collectBtn.onClick.AddListener(() => {
               // The choice between cancel and collect comes from the cached favorite_status; the
               // flag, label and icon change only inside the callback handed to the request.
               if (VideoDataControl.VideoDetailBean == null) {
                   return;
               }
               if (IsCollected()) {
                   var apiManager = UserDataSource.CancelCollect(VideoDataControl?.VideoDetailBean?.id, 1, () => {
                       VideoDataControl.VideoDetailBean.favorite_status = false;
                       _collectText.text = IsCollected() ? "已收藏" : "收藏";
                       _collectIcon.SetSelected(false);
                   }, false);
                   // The request is a coroutine started on this MonoBehaviour, so it stops if this
                   // object is deactivated.
                   StartCoroutine(apiManager);
               } else {
                   var apiManager = UserDataSource.Collect(VideoDataControl?.VideoDetailBean?.id, 1, () => {
                       VideoDataControl.VideoDetailBean.favorite_status = true;
                       _collectText.text = IsCollected() ? "已收藏" : "收藏";
                       _collectIcon.SetSelected(true);
                   }, false);     
                   StartCoroutine(apiManager);
               }
           });


           // Paging follows the first active view, checked in the order detail, grid, list; if
           // none is active the press does nothing.
           _upButton.onClick.AddListener(() => {
               if (_detailContentPanel.gameObject.activeInHierarchy) {
                   _scrollContentControl.PreviousPage();
               } else if (_episodeGrid.gameObject.activeInHierarchy) {
                   _episodeGrid.PreviousPage();
               } else if (_episodeList.gameObject.activeInHierarchy) {
                   _episodeList.PreviousPage();
               }
           });

           _downButton.onClick.AddListener(() => {
               if (_detailContentPanel.gameObject.activeInHierarchy) {
                   _scrollContentControl.NextPage();
               } else if (_episodeGrid.gameObject.activeInHierarchy) {
                   _episodeGrid.NextPage();
               } else if (_episodeList.gameObject.activeInHierarchy) {
                   _episodeList.NextPage();
               }
           });

           // Both episode views share one handler, so a click in either switches the episode and
           // raises OnEpisodeChange.
           _episodeGrid.SetOnItemClick(new CallBack<GetVideoDetailResult.EpisodeInfo>(OnEpisodeItemClick));
           _episodeList.SetOnItemClick(new CallBack<GetVideoDetailResult.EpisodeInfo>(OnEpisodeItemClick));
           
           // 绑定所有entering音频
           AudioSourceCommon.AttachPointEnterAudio(_upButton.transform);
           AudioSourceCommon.AttachPointEnterAudio(_downButton.transform);
        }

        private void OnEpisodeItemClick(GetVideoDetailResult.EpisodeInfo episodeInfo) {
            VideoDataControl.SwitchVideoEpisode(episodeInfo);
            OnEpisodeChange?.Invoke();
        }


        public void UpdateDetail() {
            // _detailScrollView is only assigned in Awake, so a call made before Awake has run
            // does nothing.
            if (_detailScrollView == null) {
                return;
            }
            // UpdateUi does not yield before it finishes, so all of its UI work runs inside this
            // StartCoroutine call.
            ImageRecycler.GetInstance().StartCoroutine(UpdateUi());
        }

        private IEnumerator UpdateUi() {
            var detail = VideoDataControl.VideoDetailBean;
            if (detail == null) {
                yield break;
            }
            // A missing module counts as list and a missing series type as Single; series is true
            // only when series_type is above Single.
            int module = detail.series_module ?? (int) VrSeriesModuleType.list;
            bool series = (detail.series_type ?? (int) VrSeriesType.Single) > (int) VrSeriesType.Single;
            _detailContentPanel.gameObject.SetActive(true);
            _episodeGrid.gameObject.SetActive(false);
            _episodeList.gameObject.SetActive(false);
            _detailTab.interactable = false;
            _episodeTab.interactable = true;
            _detailTitle.text = detail.title ?? "";
            _detailContent.text = detail.summary ?? "";
            _scrollContentControl.UpdateHeight();
            _collectBtn.transform.Find("Text").GetComponent<Text>().text = IsCollected() ? "已收藏" : "收藏";
            _collectIcon.SetSelected(IsCollected());

            // The play record is looked up by VideoInfo.VideoDetail.id, not by detail.id, and the
            // episode is switched before the lists are filled; the returned id is passed to
            // SetEpisodeList.
            var episodeId = RestoreEpisode(VideoInfo.VideoDetail.id, detail);
            if (series) {
                // 如果是多集的情况下才显示集数选项卡
                _episodeTab.gameObject.SetActive(true);
                if (module == (int) VrSeriesModuleType.list) {
                    _currentEpisodeList = _episodeList;
                    _episodeList.SetEpisodeList(detail.vr_video_detail_dtos, episodeId);
                } else if (module == (int) VrSeriesModuleType.grid) {
                    _currentEpisodeList = _episodeGrid;
                    if (detail.vr_video_detail_dtos != null) {
                        // Grid mode overwrites each episode name with its 1-based position, so the
                        // third entry becomes "3"; this changes the detail bean itself.
                        for (var i = 0; i < detail.vr_video_detail_dtos.Count; i++) {
                            detail.vr_video_detail_dtos[i].name = String.Format("{0}", i + 1);
                        }
                    }
                    _episodeGrid.SetEpisodeList(detail.vr_video_detail_dtos, episodeId);
                }
            } else {
                _currentEpisodeList = null;
                _episodeTab.gameObject.SetActive(false);
            }
            // The view report also runs on ImageRecycler, so it does not depend on this panel
            // staying active.
            ImageRecycler.GetInstance().StartCoroutine(UserViewDataSource.PostUserViews(detail.id, DataType.video));

            yield break;
        }

        /** 恢复播放历史记录 */
        private string RestoreEpisode(string mediaId, GetVideoDetailResult.BodyBean detail) {
            // Example: a record with episode id "b" and PlayedTime 120, over episodes [a, b, c],
            // selects b and resumes at 120. With no record, or an id not in the list, the first
            // episode is chosen at -1. An empty list passes a null target.
            var playRecord = DatabaseService.GetDataBase().GetRecord(mediaId);
            string episodeId = playRecord?.GetEpisodeId();
            float playedTime = playRecord?.PlayedTime ?? -1;
            // 将剧集切为上一个观看的记录
            if (detail.vr_video_detail_dtos != null) {
                GetVideoDetailResult.EpisodeInfo target = null;
                foreach (var episode in detail.vr_video_detail_dtos) {
                    if (target == null) {
                        target = episode;
                    }
                    if (episode.video_resource_id == episodeId) {
                        target = episode;
                        break;
                    }
                }
                VideoDataControl.SwitchVideoEpisode(target, playedTime);
                OnEpisodeChange?.Invoke();
            }
            return episodeId;
        }

        /// <summary>
        /// Comparing with true makes a null control, null bean or null status read as not
        /// collected.
        /// </summary>
        private bool IsCollected() {
            return VideoDataControl?.VideoDetailBean?.favorite_status == true;
        }

        /// <summary>
        /// switch to next episode if next episode exists
        /// </summary>
        /// <returns>switched or not</returns>
        public bool SwitchNext() {
            if (_currentEpisodeList == null) {
                return false;
            }
            // Returns null when there is no next episode, and in that case nothing is switched and
            // no event is raised.
            var nextEpisode = _currentEpisodeList.SwitchNext();
            if (nextEpisode != null) {
                VideoDataControl.SwitchVideoEpisode(nextEpisode);
                OnEpisodeChange?.Invoke();
            }
            return nextEpisode != null;
        }
    }
}
