/*
 * Loads video detail and episode data into the shared VideoInfo state and drives an AVPro
 * MediaPlayer from it. InitVideoData takes the detail already stored in VideoInfo, sets up
 * playback for live streams, then notifies registered listeners on a coroutine run by the player.
 * SwitchVideo validates a resource, fetches its detail, reports usage and notifies listeners of
 * success or failure. SwitchVideoEpisode sets up VideoInfo for one episode and opens its URL, or
 * flags the player scene to exit when that fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model.Response;
using Network.DataSource;
using RenderHeads.Media.AVProVideo;
using UI.Base;
using UI.Main.Utils;
using UI.Player.Uitls;
using UnityEngine;
using Utils;

namespace UI.Player.New.Control
{
    public class VideoDataControl
    {
        private readonly MediaPlayer _mediaPlayer;
        private readonly PlayerControl _playerControl;

        /// <summary>
        /// Listeners told whether detail loading succeeded; the Contains checks in Add and Remove
        /// keep each delegate in the list at most once.
        /// </summary>
        private readonly List<Network.CallBack<bool>> _detailCallBacks = new List<Network.CallBack<bool>>();
        
        public GetVideoDetailResult.BodyBean VideoDetailBean { get; private set; }

        public VideoDataControl(MediaPlayer mediaPlayer, PlayerControl playerControl)
        {
            this._mediaPlayer = mediaPlayer;
            this._playerControl = playerControl;
        }

        public void AddVideoInfoCallBack(Network.CallBack<bool> callBack)
        {
            if (!_detailCallBacks.Contains(callBack))
            {
                _detailCallBacks.Add(callBack);
            }
        }
        
        public void RemoveVideoInfoCallBack(Network.CallBack<bool> callBack)
        {
            if (_detailCallBacks.Contains(callBack))
            {
                _detailCallBacks.Remove(callBack);
            }
        }

        /// <summary>
        /// Only live videos open playback here; for others this method just reuses the stored
        /// detail and notifies listeners.
        /// </summary>
        public void InitVideoData()
        {
            VideoDetailBean = VideoInfo.VideoDetail;
            if (VideoInfo.liveFlag)
            {
                InitVideoInfo();
            }
            _mediaPlayer.StartCoroutine(InitVideoDetail());
        }

        /// <summary>
        /// Every listener is told of success, because the detail was taken from VideoInfo rather
        /// than requested.
        /// </summary>
        private IEnumerator InitVideoDetail()
        {
            foreach (var callBack in _detailCallBacks)
            {
                callBack?.Invoke(true);
            }
            yield return null;
        }

        private IEnumerator GetVideoDetail(string id, string categoryType)
        {
            var succeed = false;
            // The detail request runs only if validation calls its success callback; otherwise no
            // listener is notified at all.
            yield return ResourceDataSource.CheckResourceValidation(id, categoryType,
                ret => { succeed = true; }, UiElementManager.Toast);

            if (succeed)
            {
                yield return Network.VideoDataSource.GetVideoDetail(id,
                    data =>
                    {
                        // Null when the response or its body is null; otherwise the first body
                        // entry.
                        VideoDetailBean = data?.body?[0];
                        // Usage reporting and the record update run before VideoInfo.VideoDetail
                        // is replaced with the new detail.
                        BeforeSwitchVideo();
                        VideoInfo.VideoDetail = VideoDetailBean;

                        foreach (var callBack in _detailCallBacks)
                        {
                            callBack?.Invoke(true);
                        }
                    },
                    s1 =>
                    {
                        foreach (var callBack in _detailCallBacks)
                        {
                            callBack?.Invoke(false);
                        }
                    });
            }
        }
        
        private void BeforeSwitchVideo()
        {
            ResourceUsageUtils.StopTimingAndReport();
            PlayerControl.UpdateRecord(_mediaPlayer);
        }

        public void SwitchVideo(string id, string categoryType)
        {
            var task = GetVideoDetail(id, categoryType);
            _mediaPlayer.StartCoroutine(task);
        }

        public void SwitchVideoEpisode(GetVideoDetailResult.EpisodeInfo episode, float firstSeekTime = -1f)
        {
             if (episode == null)
            {
                return;
            }
            // video_type falls back to 0 when no detail is loaded. If VideoInfo cannot be set up
            // for the episode, usage is reported, any exception from that is only logged, and the
            // player scene is flagged to exit instead of opening anything.
            if (!VrResourcesUtils.InitVideoInfo(episode, VideoDetailBean?.video_type ?? 0))
            {
                try
                {
                    ResourceUsageUtils.StopTimingAndReport();
                    PlayerControl.UpdateRecord(_mediaPlayer);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
                PlayerSceneControl.ExitFlag = true;
                return;
            }
            _playerControl.InitFirstSeekTime(firstSeekTime);
            InitVideoInfo();
        }

        private void InitVideoInfo()
        {
            // The media id is passed only for live streams.
            var mediaId = VideoInfo.liveFlag ? VideoInfo.MediaId : null;
            _playerControl.ResetVideoInfo(VideoInfo.liveFlag, mediaId);
            // m3u8 sources force Unity's native decoding; live streams loop.
            _mediaPlayer.ForceFileFormat = VideoInfo.m3u8Flag ? FileFormat.UnityNative : FileFormat.Undefined;
            _mediaPlayer.m_Loop = VideoInfo.liveFlag;
            
            // With a non-empty default URL, the video is opened and the model switched inside the
            // callback; otherwise only the VR model is switched.
            if (VideoInfo.defaultData != null && VideoInfo.defaultData.Url != "") {
                preprocessUrlFromOrginalUrl(VideoInfo.defaultData.Url,
                                            _mediaPlayer,
                                            delegate (string finalUrl) {
                                                // Stops the callback if the player or the default
                                                // data is gone by the time it runs.
                                                if (_mediaPlayer == null || VideoInfo.defaultData == null) {
                                                    return;
                                                }
                                                VideoInfo.defaultData.Url = finalUrl;
                                                _mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, VideoInfo.defaultData.Url, true);
                                                AvPlayerUtils.SwitchModel(_mediaPlayer, VideoInfo.vrModel, VideoInfo.videoType);
                                            });
            } else {
                AvPlayerUtils.SwitchModel(_mediaPlayer, VideoInfo.vrModel, VideoInfo.videoType);
            }
        }

        public delegate void VideoDataControlTSConvertBlock(string convertedUrl);
        /// <summary>
        /// Invokes the block synchronously with the URL unchanged, so InitVideoInfo opens the video
        /// before it returns.
        /// </summary>
        public static void preprocessUrlFromOrginalUrl(string url, MediaPlayer p, VideoDataControlTSConvertBlock block) {
                block(url);
        }
    }


}
