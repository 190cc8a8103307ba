/*
 * Wraps one media player for the player screen. It turns user actions into seek, play, pause and
 * stop calls, and turns player events and polling into button, progress and time-text callbacks.
 * UpdateTime is meant to be polled. It reads the position, clamps the progress and reports it, and
 * it pauses while a seek is running or a delayed seek is pending. A pending seek time is set when
 * a source is switched or a start time is given, and is used and cleared by the Started event. For
 * live streams, a player error starts a retry that fetches the live resource up to three times and
 * then either reopens the stream or shows an exit dialog.
 */
using Plugin;
using RenderHeads.Media.AVProVideo;
using Sdk;
using System;
using System.Collections;
using UI.Base;
using UI.Main.Utils;
using UI.Player.Page.Views;
using Utils;
using UnityEngine;
using UI.Player.State;
using Network;

namespace UI.Player.New.Control
{
    public class PlayerControl
    {
        private readonly MediaPlayer _mediaPlayer;
        private bool _liveFlag = false;
        private string _liveId = null;
        private float _total;
        private float _currentProgress;
        private CallBack<bool> _updatePlayBtnCallBack;
        private CallBack<float> _updateProgressCallBack;
        private UpdatePlayerText _updatePlayerText;
        /// <summary>
        /// A position in ms to seek to once playback starts; -1 means none. Because the check is
        /// &gt; 0, a time of 0 never counts as pending.
        /// </summary>
        private float _firstSeekTime = -1f;
        /// <summary>
        /// Lets the first retry after a successful start run at once; later retries wait 5 seconds.
        /// It is set back to true on every Started event.
        /// </summary>
        private bool _firstRetry = true;
        private string _videoTimeText = "";
        private string _currentTimeText = "";

        public CallBack PlayFinish { get; set; }

        public PlayerControl(MediaPlayer mediaPlayer)
        {
            _mediaPlayer = mediaPlayer;
            _mediaPlayer.Events.AddListener(MediaEventHandler);
        }

        public void SetUpdatePlayBtnCallBack(CallBack<bool> updatePlayBtnCallBack)
        {
            _updatePlayBtnCallBack = updatePlayBtnCallBack;
        }

        public void SetUpdateProgressCallBack(CallBack<float> updateProgressCallBack)
        {
            _updateProgressCallBack = updateProgressCallBack;
        }

        public void SetUpdatePlayerText(UpdatePlayerText updatePlayerText)
        {
            _updatePlayerText = updatePlayerText;
        }

        public void ResetVideoInfo(bool liveFlag, string liveId)
        {
            _liveFlag = liveFlag;
            _liveId = liveId;
        }

        public void InitFirstSeekTime(float seekTime)
        {
            _firstSeekTime = seekTime;
        }

        /// <summary>
        /// _currentProgress holds the last value UpdateTime reported. A value within 1e-5 of it,
        /// such as the slider echoing that report, causes no seek. For a 120000 ms video, progress
        /// 0.25 seeks to 30000 ms.
        /// </summary>
        public void OnProgressChange(float progress)
        {
            //视频状态下，拉动视频条时更新播放时间
            if (Math.Abs(_currentProgress - progress) > 1e-05f)
            {
                float position = _mediaPlayer.Info.GetDurationMs() * progress;
                _mediaPlayer.Control.Seek(position);
            }
        }

        public void OnPlayClick()
        {
            // A finished video is rewound to 0 first, so Play starts over instead of staying at
            // the end.
            if (_mediaPlayer.Control.IsFinished())
            {
                _mediaPlayer.Control.Seek(0);
            }

            // The button callback gets false right away, before the player confirms. True arrives
            // only with the Started event or from CheckPlayingStatus.
            _updatePlayBtnCallBack?.Invoke(false);
            _mediaPlayer.Control.Play();
        }

        public void OnPauseClick()
        {
            _updatePlayBtnCallBack?.Invoke(false);
            _mediaPlayer.Control.Pause();
        }

        public void OnStopClick()
        {
            _updatePlayBtnCallBack?.Invoke(false);
            _mediaPlayer.Control.Stop();
        }

        public void CheckPlayingStatus()
        {
            if (_mediaPlayer.Control != null)
            {
                // Any exception is swallowed, including one from a play button callback that was
                // never set.
                try
                {
                    _updatePlayBtnCallBack.Invoke(_mediaPlayer.Control.IsPlaying());
                }
                catch (Exception)
                {
                }
            }
        }

        public void UpdateTime()
        {
            // Progress is not reported during a seek or while a delayed seek is waiting, so the
            // bar does not jump back to the old position.
            if (_mediaPlayer.Control.IsSeeking())
            {
                return;
            }

            if (_firstSeekTime > 0)
            {
                return;
            }

            float position = _mediaPlayer.Control.GetCurrentTimeMs();
            if (_liveFlag)
            {
                _videoTimeText = "实时直播";
                _currentTimeText = "";
            }
            else
            {
                _currentTimeText = TimeUtils.GetPlayTime(position, false);
                float all = _mediaPlayer.Info.GetDurationMs();
                // The total is updated and logged whenever the reported duration changes.
                if (Math.Abs(_total - all) > 0)
                {
                    _total = all;
                    Debug.Log($"total:{_total}");
                }

                // 30000 of 120000 ms gives 0.25, and anything past the end is capped at 1. With a
                // zero duration, the result is NaN or infinity: NaN fails both checks below, and
                // infinity is capped to 1.
                float progress = position / all;
                if (progress > 1)
                {
                    progress = 1;
                }

                _currentProgress = progress;
                // Zero progress is not reported, and the total-time text is only refreshed after
                // it.
                if (progress > 0)
                {
                    _updateProgressCallBack?.Invoke(progress);
                    _videoTimeText = TimeUtils.GetPlayTime(all, true);
                }
            }

            _updatePlayerText?.Invoke(_currentTimeText, _videoTimeText);
        }

        public float GetTotalTime()
        {
            return _total;
        }

        public void SwitchVideoSource(Model.ResolutionData data)
        {
            // The position is read before the URL is processed, and it is seeked to once the new
            // source fires Started.
            float currentTime = _mediaPlayer.Control.GetCurrentTimeMs();
            VideoDataControl.preprocessUrlFromOrginalUrl(data.Url, _mediaPlayer,
                (String replacedUrl) =>
                {
                    data.Url = replacedUrl;
                    _mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, data.Url, true);
                    _firstSeekTime = currentTime;
                });
        }

        private void MediaEventHandler(MediaPlayer arg0, MediaPlayerEvent.EventType arg1, ErrorCode arg2)
        {
            switch (arg1)
            {
                case MediaPlayerEvent.EventType.Closing:
                    Debug.Log("关闭播放器触发");
                    break;
                case MediaPlayerEvent.EventType.Error:
                    Debug.Log("报错误时触发");
                    if (_liveFlag && _liveId != null)
                    {
                        OnLiveError();
                    }
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    Debug.Log("播放完成触发");
                    PlayFinish?.Invoke();
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    Debug.Log("准备完触发");
                    var mediaInfo = _mediaPlayer.Info;
                    if (mediaInfo != null)
                    {
                        float video_height = mediaInfo.GetVideoHeight();
                        if (video_height > 0)
                        {
                            // For example, 3840 by 1920 gives a ratio of 2. A height of 0 skips
                            // this, so there is no division by zero.
                            float ratio = mediaInfo.GetVideoWidth() / video_height;
                            PlayerScreen.SetVideoRatio(ratio);
                            LogUtils.Log($"{mediaInfo.GetVideoWidth()}/{mediaInfo.GetVideoHeight()}  ratio:{ratio}");
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.MetaDataReady:
                    Debug.Log("媒体数据准备准备中触发");
                    // With more than one audio track, track 1 is chosen and then track 0, which
                    // leaves track 0 selected.
                    if (_mediaPlayer.Info.GetAudioTrackCount() > 1)
                    {
                        _mediaPlayer.Control.SetAudioTrack(1);
                        _mediaPlayer.Control.SetAudioTrack(0);
                    }
                    break;
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    Debug.Log("准备去播放触发");
                    break;
                case MediaPlayerEvent.EventType.Started:
                    UiElementManager.StopLoading();
                    Debug.Log("开始播放触发");
                    if (_mediaPlayer.Player is AndroidMediaPlayer player)
                    {
                        MobilePluginManager.LogExoPlayerBuffer(player.GetPlayer());
                        MobilePluginManager.SetExoPlayerLiveError(player.GetPlayer(), VideoInfo.liveFlag);
                    }

                    _updatePlayBtnCallBack?.Invoke(true);
                    _firstRetry = true;
                    // The delayed seek runs once and is then cleared, which also lets UpdateTime
                    // report progress again.
                    if (_firstSeekTime > 0)
                    {
                        _mediaPlayer.Control.Seek(_firstSeekTime);
                        _mediaPlayer.Control.Play();
                        _firstSeekTime = -1;
                    }
                    break;
                case MediaPlayerEvent.EventType.StartedBuffering:
                    Debug.Log("开始缓冲触发");
                    UiElementManager.StartLoading();
                    break;
                case MediaPlayerEvent.EventType.FinishedBuffering:
                    Debug.Log("缓冲完毕触发");
                    UiElementManager.StopLoading();
                    break;
            }
        }

        private void OnLiveError()
        {
            UiElementManager.StartLoading();
            LogUtils.Log("播放出现异常");
            UiElementManager.StartTask(Retry());
        }

        private IEnumerator Retry()
        {
            // The first retry after a start runs at once, and later ones wait 5 seconds, until a
            // new Started event resets the flag.
            if (!_firstRetry)
            {
                yield return new WaitForSeconds(5f);
            }
            else
            {
                _firstRetry = false;
            }
            yield return GetLiveResource(3);
        }

        private IEnumerator GetLiveResource(int count)
        {
            // count is the number of fetch attempts left, starting at 3. A missing resource or an
            // empty URL tries again at once with one less. An empty URL can only come from
            // GetLiveUrl.
            if (count > 0)
            {
                yield return VideoDataSource.GetLiveResource(_liveId);
                var live = LiveState.LiveResource;
                if (live != null)
                {
                    // A push status of 1 means the stream is reopened and replaces the default
                    // data and resolution list with one live entry. Otherwise a state of 3 shows
                    // the playback error dialog, and any other state shows the host-has-left
                    // dialog. Both dialogs exit to the main scene.
                    if (live.push_status == 1)
                    {
                        VideoInfo.defaultData = new Model.ResolutionData { Url = VrResourcesUtils.GetLiveUrl(live), Title = "直播" };
                        VideoInfo.resolutionDataList = new System.Collections.Generic.List<Model.ResolutionData> { VideoInfo.defaultData };
                        if (VideoInfo.defaultData != null && VideoInfo.defaultData.Url != "")
                        {
                            _mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, VideoInfo.defaultData.Url, true);
                        }
                        else
                        {
                            yield return GetLiveResource(count - 1);
                        }
                    }
                    else if (live.state == 3)
                    {
                        yield return new WaitForSeconds(1f);
                        UiElementManager.ShowDialog("播放出现错误，请稍后观看", "退出", ScenesHelper.GotoMainScene);
                    }
                    else
                    {
                        yield return new WaitForSeconds(1f);
                        UiElementManager.ShowDialog("主播已离开，请稍后观看", "退出", ScenesHelper.GotoMainScene);
                    }
                }
                else
                {
                    yield return GetLiveResource(count - 1);
                }
            }
            else
            {
                // All attempts have run out, so after one second the error dialog offers a way
                // back to the main scene.
                yield return new WaitForSeconds(1f);
                UiElementManager.ShowDialog("播放出现错误，请稍后观看", "退出", ScenesHelper.GotoMainScene);
            }
        }

        public static void UpdateRecord(MediaPlayer mediaPlayer)
        {
            // Nothing is saved for live streams or when RecordFlag is set.
            if (VideoInfo.liveFlag || VideoInfo.RecordFlag)
            {
                return;
            }
            else
            {
                float total = mediaPlayer.Info.GetDurationMs();
                if (total > 0)
                {
                    float currentPosition = -1;
                    // currentPosition starts at -1 and total is above 0, so this check holds and
                    // the current time is read before saving.
                    if (total - currentPosition >= 1)
                    {
                        currentPosition = mediaPlayer.Control.GetCurrentTimeMs();
                    }

                    string id = VideoInfo.VideoDetail.id;
                    DatabaseService.GetDataBase().CreateRecord(id, VideoInfo.MediaId, currentPosition);
                }
            }
        }

        public delegate void UpdatePlayerText(string currentText, string totalText);
    }
}
