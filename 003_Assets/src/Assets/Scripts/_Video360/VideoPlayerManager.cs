using System;
using PriteTo.StanderMobile.Data;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

// The play scenes' video: opens the address the detail page found (Global.currentVspVedioURL), tells the scene's
// parts when a video is (re)opened, counts down to the next episode and plays it when the video ends.
public class VideoPlayerManager : MonoBehaviour
{
    public MediaPlayer mediaPlayer;
    public PlaySceneVideoDetail playSceneVideoDetail;
    public bool isJumpTail;                         // the video has credits (tailDuration s) during which the next episode is announced
    public float tailDuration;

    public Action replay;                           // a video was opened
    public Action<float> TipNextPlay;               // seconds until the next episode
    public Action SetModel;                         // the video is ready: set its play model (2D/3D/VR)
    public Action<bool> HaveNextSitcoms;            // whether there is a next episode (told by VarietySitcomManager)
    public Action<Everyepisode> PlayNextSitcoms;    // play this episode next

    private bool m_hasNext;

    void Awake()
    {
        HaveNextSitcoms += hasNext => m_hasNext = hasNext;
    }

    void Start()
    {
        mediaPlayer.Events.AddListener(OnMediaPlayerEvent);
        if (!string.IsNullOrEmpty(Global.currentVspVedioURL))
        {
            ReLoadVideoPlay(Global.currentVspVedioURL);
        }
    }

    void Update()
    {
        float duration = mediaPlayer.Info.GetDurationMs();
        if (m_hasNext && duration > 0 && mediaPlayer.Control.IsPlaying() && TipNextPlay != null)
        {
            TipNextPlay(Mathf.Ceil((duration - mediaPlayer.Control.GetCurrentTimeMs()) / 1000f));
        }
    }

    private void OnMediaPlayerEvent(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode error)
    {
        if (type == MediaPlayerEvent.EventType.ReadyToPlay && SetModel != null)
        {
            SetModel();
        }
        else if (type == MediaPlayerEvent.EventType.FinishedPlaying && m_hasNext && PlayNextSitcoms != null)
        {
            PlayNextSitcoms(Global.nextSitcoms);
        }
    }

    public void ReLoadVideoPlay(string url)
    {
        Global.currentVspVedioURL = url;
        EPGContentsDetailsData detail = Global.playSceneCurrentVedioDetail;
        isJumpTail = detail != null && float.TryParse(detail.tailLength, out tailDuration) && tailDuration > 0;
        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
        if (replay != null) replay();
    }

    public void Play()
    {
        mediaPlayer.Control.Play();
    }

    public void Pause()
    {
        mediaPlayer.Control.Pause();
    }

    public void SetRate(float rate)
    {
        mediaPlayer.Control.SetPlaybackRate(rate);
    }

    public void PlaySeek(long ms)
    {
        mediaPlayer.Control.Seek(ms);
    }
}
