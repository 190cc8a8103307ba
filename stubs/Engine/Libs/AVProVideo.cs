// Stand-in for RenderHeads AVPro Video 1.x (MediaPlayer, its Control/Info/Player, events, DisplayUGUI, UpdateStereoMaterial).
// It decodes nothing but keeps the player's state: the path opened, playing/paused, seek, and the current time, which
// advances with Time.deltaTime (times the playback rate) while playing. What it cannot know without decoding is read from the URL's query
// parameters where present: duration=<seconds>, width=<px>, height=<px>; otherwise each is 0 (unknown, as for a live stream),
// and with an unknown duration playback never finishes. Events fire from Update, in AVPro's order: on open MetaDataReady,
// ReadyToPlay, Started (when playing; again on each resume), FirstFrameReady; on seek StartedSeeking, FinishedSeeking; FinishedPlaying on reaching
// the duration (unless looping); Closing on close; Error for an empty path.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed }
    public enum FileFormat { Undefined, UnityNative }
    public enum StereoPacking { None, TopBottom, LeftRight }
    public enum StereoEye { Both, Left, Right }
    public enum VideoMapping { Normal, EquiRectangular360, EquiRectangular180 }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, SubtitleChange, Stalled,
            Unstalled, ResolutionChanged, StartedSeeking, FinishedSeeking, StartedBuffering, FinishedBuffering,
            PropertiesChanged, PlaylistItemChanged, PlaylistFinished
        }
    }

    public interface IMediaPlayer { }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        bool IsPlaying();
        bool IsSeeking();
        bool IsFinished();
        float GetCurrentTimeMs();
        void SetAudioTrack(int index);
        void SetPlaybackRate(float rate);
        float GetPlaybackRate();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
        int GetAudioTrackCount();
    }

    // Keeps the state and queues events for its MediaPlayer to fire in Update.
    public abstract class BaseMediaPlayer : IMediaPlayer, IMediaControl, IMediaInfo
    {
        readonly MediaPlayer _owner;
        internal string path;
        internal float timeMs, durationMs, rate = 1f;
        internal int width, height;
        internal bool playing, finished;

        internal BaseMediaPlayer(MediaPlayer owner) { _owner = owner; }

        public void Play()
        {
            if (path == null) return;
            if (!playing) _owner.Queue(MediaPlayerEvent.EventType.Started); // each time playback starts or resumes, as AVPro
            playing = true;
        }

        public void Pause() => playing = false;
        public void Stop() => playing = false;

        public void Seek(float ms)
        {
            if (path == null) return;
            timeMs = durationMs > 0 ? Math.Clamp(ms, 0, durationMs) : Math.Max(0, ms);
            finished = false;
            _owner.Queue(MediaPlayerEvent.EventType.StartedSeeking);
            _owner.Queue(MediaPlayerEvent.EventType.FinishedSeeking);
        }

        public bool IsPlaying() => playing;
        /// <summary>
        /// A seek completes at once here, so this never reports true; the real player reports true
        /// while a seek is in progress.
        /// </summary>
        public bool IsSeeking() => false;
        public bool IsFinished() => finished;
        public float GetCurrentTimeMs() => timeMs;
        /// <summary>
        /// The track index is ignored and the track count is always 0, because no media is decoded;
        /// the real player switches tracks and counts them.
        /// </summary>
        public void SetAudioTrack(int index) { }
        public void SetPlaybackRate(float rate) => this.rate = rate;
        public float GetPlaybackRate() => rate;
        public float GetDurationMs() => durationMs;
        public int GetVideoWidth() => width;
        public int GetVideoHeight() => height;
        public int GetAudioTrackCount() => 0;
    }

    // The player used off-device.
    public sealed class NullMediaPlayer : BaseMediaPlayer
    {
        internal NullMediaPlayer(MediaPlayer owner) : base(owner) { }
    }

    // Never created here (no Android device); declared for the project's `is AndroidMediaPlayer` test.
    public sealed class AndroidMediaPlayer : BaseMediaPlayer
    {
        AndroidMediaPlayer() : base(null) { }
        public AndroidJavaObject GetPlayer() => null;
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL }

        public class PlatformOptions { }
        public class OptionsAndroid : PlatformOptions { public string httpHeaderJson; }

        public string m_VideoPath;
        public bool m_Loop;
        public StereoPacking m_StereoPacking;

        readonly NullMediaPlayer _player;
        readonly Queue<MediaPlayerEvent.EventType> _pending = new Queue<MediaPlayerEvent.EventType>();
        MediaPlayerEvent _events;

        public MediaPlayer() { _player = new NullMediaPlayer(this); }

        public IMediaControl Control => _player;
        public IMediaInfo Info => _player;
        public IMediaPlayer Player => _player;
        public MediaPlayerEvent Events => _events ??= new MediaPlayerEvent();
        public VideoMapping VideoLayoutMapping { get; set; }
        public FileFormat ForceFileFormat { get; set; }
        public OptionsAndroid PlatformOptionsAndroid { get; } = new OptionsAndroid();

        internal void Queue(MediaPlayerEvent.EventType type) => _pending.Enqueue(type);

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoPath = path;
            if (string.IsNullOrEmpty(path))
            {
                Queue(MediaPlayerEvent.EventType.Error);
                return false;
            }
            _player.path = path;
            _player.durationMs = Query(path, "duration") * 1000f;
            _player.width = (int)Query(path, "width");
            _player.height = (int)Query(path, "height");
            Queue(MediaPlayerEvent.EventType.MetaDataReady);
            Queue(MediaPlayerEvent.EventType.ReadyToPlay);
            if (autoPlay) _player.Play();
            Queue(MediaPlayerEvent.EventType.FirstFrameReady);
            return true;
        }

        static float Query(string path, string name)
        {
            var m = Regex.Match(path, @"[?&]" + name + @"=([0-9.]+)");
            return m.Success && float.TryParse(m.Groups[1].Value, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0f;
        }

        public void CloseVideo()
        {
            _pending.Clear();
            if (_player.path == null) return;
            _player.path = null;
            _player.timeMs = _player.durationMs = 0;
            _player.width = _player.height = 0;
            _player.playing = _player.finished = false;
            Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }

        public void Stop() => _player.Stop();

        void Update()
        {
            Flush();
            if (!_player.playing) return;
            _player.timeMs += Time.deltaTime * 1000f * _player.rate;
            if (_player.durationMs <= 0 || _player.timeMs < _player.durationMs) return;
            if (m_Loop) { _player.timeMs = 0; return; }
            _player.timeMs = _player.durationMs;
            _player.playing = false;
            _player.finished = true;
            Queue(MediaPlayerEvent.EventType.FinishedPlaying);
            Flush();
        }

        void Flush()
        {
            while (_pending.Count > 0)
            {
                var type = _pending.Dequeue();
                Events.Invoke(this, type, type == MediaPlayerEvent.EventType.Error ? ErrorCode.LoadFailed : ErrorCode.None);
            }
        }

        void OnDestroy() => CloseVideo();
    }

    /// <summary>
    /// This keeps only the fields and draws nothing, unlike the real component, which shows the
    /// player's video texture in the UI.
    /// </summary>
    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;
        public ScaleMode _scaleMode = ScaleMode.ScaleToFit;
    }

    /// <summary>
    /// This keeps only the eye mode and changes no material, unlike the real component.
    /// </summary>
    public class UpdateStereoMaterial : MonoBehaviour
    {
        public StereoEye ForceEyeMode { get; set; }
    }
}
