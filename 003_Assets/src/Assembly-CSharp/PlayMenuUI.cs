/*
 * Drives the video player's on-screen controls. It wires buttons and toggles to a PlayUIManager
 * and a VideoPlayerManager found in the scene, and keeps the play/pause toggle, its icons and the
 * loading indicator in step with the AVPro MediaPlayer. OnEnable binds the control listeners, and
 * Start, which runs after it, takes the media player from VideoPlayerManager, subscribes to its
 * events and replay, and resets the UI through Init. Playback changes reach the UI two ways:
 * MediaPlayerEventCallback reacts to player events, and Update polls IsPlaying and routes each
 * change through PlayPauseStatuse to PlayOrPause.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using RenderHeads.Media.AVProVideo;
using System.Collections.Generic;

public class PlayMenuUI: MonoBehaviour {
  private GameObject playImage;
  private GameObject pauseImage;
  public GameObject m_vedioListBtnObj;
  public GameObject m_menuClosebutton;
  public GameObject m_nextvideoBtnobj;
  public GameObject m_lightBtnObj;
  public GameObject m_playBtnObj;
  public GameObject m_lockBtnObj;
  public GameObject m_setBtnObj;
  public GameObject m_backBtnobj;
  public GameObject m_settings_Panel;
  [Header("以下对象 直播不用")]
  public GameObject m_speedBtnObj;
  public GameObject m_speedPanelObj;
  public TextMeshProUGUI m_speedTipText;
  private PlayUIManager m_playUIMgr;

  private PlaySceneBGManager playSceneBGManager;
  private VideoPlayerManager videoPlayerManager;
  private PlaySceneVideoDetail playSceneVideoDetail;
  private MediaPlayer mediaPlayer;
  private IMediaControl mediaControl;
  /// <summary>
  /// Invoked from Update whenever the polled playing state changes; Start adds PlayOrPause to it
  /// before the first Update runs.
  /// </summary>
  private Action<bool> PlayPauseStatuse;

  /// <summary>
  /// Last IsPlaying value seen by Update; it starts false, so nothing fires until playback actually
  /// begins.
  /// </summary>
  private bool isplaying;
  private bool isfirst;
  /// <summary>
  /// OnEnable runs on every activation, so without this flag each re-enable would add another copy
  /// of every control listener.
  /// </summary>
  private bool listenersAdded;
  private void OnEnable(){
        if (m_playBtnObj) {
      playImage = m_playBtnObj.transform.Find("playImage").gameObject;
      pauseImage = m_playBtnObj.transform.Find("pauseImage").gameObject;
        }
    // Both managers are read from the same scene object named "VideoPlayerManager".
    m_playUIMgr = GameObject.Find("VideoPlayerManager").GetComponent<PlayUIManager>();
        videoPlayerManager = GameObject.Find("VideoPlayerManager").GetComponent<VideoPlayerManager>();

    // The background manager is optional; when it is absent the light toggle gets no listener.
    GameObject bgObj= GameObject.Find("BGManager");
    if ( bgObj){
      playSceneBGManager = bgObj.GetComponent<PlaySceneBGManager>();
        }
    // This subscription comes before the listenersAdded check, so it runs on every enable.
    videoPlayerManager.HaveNextSitcoms += NextVideobtnhandle;

    playSceneVideoDetail = videoPlayerManager.playSceneVideoDetail;
    if (listenersAdded) {
      return;
    }
    listenersAdded = true;
    if (m_playBtnObj != null){
      m_playBtnObj.GetComponent<Toggle>().onValueChanged.AddListener(
        delegate(bool bol) {m_playUIMgr.PlayButtonClick(bol);}
      );
    }

    if (m_lockBtnObj != null){
      m_lockBtnObj.GetComponent<Toggle>().onValueChanged.AddListener(
        delegate (bool bol){
          m_playUIMgr.LockButtonClick(bol);

          // Locking forces the light toggle off and disables it, so the light cannot change while
          // locked; unlocking only re-enables it and leaves it off.
          if (bol){
            m_lightBtnObj.GetComponent<Toggle>().isOn = !bol;
            m_lightBtnObj.GetComponent<Toggle>().enabled = false;
          }
          else{
            m_lightBtnObj.GetComponent<Toggle>().enabled = true;
          }
        }
      );
    }

    if (m_lightBtnObj != null && playSceneBGManager != null){
      m_lightBtnObj.GetComponent<Toggle>().onValueChanged.AddListener(
        delegate (bool bol) {playSceneBGManager.BGSetActiv(bol);
        });
    }

    if (m_vedioListBtnObj != null){
      m_vedioListBtnObj.GetComponent<Button>( ).onClick.AddListener(m_playUIMgr.VedioListButtonClick);
    }

    if (m_menuClosebutton != null){
      m_menuClosebutton.GetComponent<Button>().onClick.AddListener(()=>{ m_playUIMgr.OnMenuClosebutton(false); });
    }

    if (m_backBtnobj != null){
      m_backBtnobj.GetComponent<Button>().onClick.AddListener(m_playUIMgr.BackButtonClick);
    }

    if (m_nextvideoBtnobj != null){
      // Global.nextSitcoms is read when the button is clicked, not when the listener is bound.
      m_nextvideoBtnobj.GetComponent<Button>().onClick.AddListener(()=>{ videoPlayerManager.PlayNextSitcoms(Global.nextSitcoms);});
    }

    if (m_setBtnObj != null){
      // The settings and speed panels exclude each other: opening one hides the other (see the
      // speed button in Start).
      m_setBtnObj.GetComponent<Button>().onClick.AddListener(()=>{
        if (m_speedPanelObj) {
          m_speedPanelObj.SetActive(false);
        }
        if (m_settings_Panel) {
          m_settings_Panel.SetActive(!m_settings_Panel.activeSelf);
        }
            });
    }

    }

  /// <summary>
  /// Enables or disables the next-video Button and tints its NextImage white or dark grey to match.
  /// </summary>
  void NextVideobtnhandle(bool bol){
    Button nextbtn= m_nextvideoBtnobj.GetComponent<Button>();
    Image nextimage= m_nextvideoBtnobj.transform.Find("NextImage").GetComponent<Image>();
    if (bol){
      nextbtn.enabled= true;
      nextimage.color= Color.white;
    }
    else{
      nextbtn.enabled= false;
      nextimage.color= new Color(0.3647059f,0.3647059f,0.3647059f,1);
    }
  }
  private void Start() {
    if (m_speedPanelObj) {
      m_speedPanelObj.SetActive(false);
    }
    // Resets playback to 1x and selects the first speed toggle, so the label and rate agree at
    // start.
    SetPlaySpeed(1);
    if (m_speedBtnObj) {
      m_speedBtnObj.GetComponent<Button>().onClick.AddListener(()=>{
        if (m_settings_Panel) {
          m_settings_Panel.SetActive(false);
        }
        if (m_speedPanelObj) {
          m_speedPanelObj.SetActive(!m_speedPanelObj.activeSelf);
        }
            });
    }

    // Setting isOn raises onValueChanged only if the value changes; in that case the background is
    // switched on through BGSetActiv.
    m_lightBtnObj.GetComponent<Toggle>().isOn = true;

    if (m_settings_Panel && m_settings_Panel.activeSelf) {
      m_settings_Panel.SetActive(false);
    }

    // The media player is taken here rather than in OnEnable.
    mediaPlayer = videoPlayerManager.mediaPlayer;
    mediaControl = mediaPlayer.Control;
    mediaPlayer.Events.AddListener(MediaPlayerEventCallback);
    videoPlayerManager.replay += Init;
    Init();

    PlayPauseStatuse += PlayOrPause;

    if (m_playBtnObj != null){
      // This click hook only reports; play and pause themselves go through the Toggle listener
      // added in OnEnable.
      AddListener(m_playBtnObj, EventTriggerType.PointerClick, PlayBtnClick);
    }
  }

    private void Update(){
    // Example: playback starts, IsPlaying returns true while isplaying is false, so isplaying
    // becomes true and PlayOrPause(true) calls OnPaly.
    if (mediaControl != null && isplaying != mediaControl.IsPlaying()){
      isplaying = mediaControl.IsPlaying();
      PlayPauseStatuse(isplaying);
        }
    }


  private void PlayOrPause(bool bol){
    Debug.Log("  播放暂停 状态 ;" + bol);
    if (bol){
      OnPaly();
    }
    else{
      OnPause();
    }
  }

    /// <summary>
    /// Called at start and on every replay: it shows the loading indicator and disables the play
    /// toggle until an event such as Started or FirstFrameReady runs OnPaly and re-enables it.
    /// </summary>
    private void Init(){
    playSceneVideoDetail = videoPlayerManager.playSceneVideoDetail;
    LoadingManager.Instance.LoadingSetActiv(true, -1);
    if (m_playBtnObj) {
      m_playBtnObj.GetComponent<Toggle>().enabled = false;
    }
    OnPause();
  }


  void MediaPlayerEventCallback(MediaPlayer arg0, MediaPlayerEvent.EventType arg1, ErrorCode arg2) {
    switch (arg1) {
    case MediaPlayerEvent.EventType.MetaDataReady:
      break;
    case MediaPlayerEvent.EventType.ReadyToPlay:
      break;
    case MediaPlayerEvent.EventType.Started:
      OnPaly();
      break;
    case MediaPlayerEvent.EventType.FirstFrameReady:
      // The first frame hides the loading indicator and resets the rate to 1x for the new video.
      isfirst= true;
      LoadingManager.Instance.LoadingSetActiv(false, -1);
      OnPaly();
      SetPlaySpeed(1);
      break;
    case MediaPlayerEvent.EventType.FinishedPlaying:
      OnPause();
      if (playSceneVideoDetail.contentsDetailData.category == 4) {
        mediaPlayer.m_VideoPath = "";
      }
      break;
    case MediaPlayerEvent.EventType.Closing:
      Debug.Log("--------Closing------");
      break;
    case MediaPlayerEvent.EventType.Error:
      LoadingManager.Instance.LoadingSetActiv(false, -1);
      break;
    case MediaPlayerEvent.EventType.SubtitleChange:
      break;
    // Stalling swaps the icons and hides the tooltip but leaves isOn untouched, so PlayButtonClick
    // is not called, unlike OnPause.
    case MediaPlayerEvent.EventType.Stalled:
      LoadingManager.Instance.LoadingSetActiv(true, -1);
      playImage.SetActive(false);
      pauseImage.SetActive(true);
      m_playBtnObj.transform.Find("Tooltip/Content").gameObject.SetActive(false);
      break;
    case MediaPlayerEvent.EventType.Unstalled:
      LoadingManager.Instance.LoadingSetActiv(false, -1);
      playImage.SetActive(true);
      pauseImage.SetActive(false);
      m_playBtnObj.transform.Find("Tooltip/Content").gameObject.SetActive(true);
      break;
    case MediaPlayerEvent.EventType.ResolutionChanged:
      break;
    case MediaPlayerEvent.EventType.StartedSeeking:
      // The toggle stays disabled while seeking; OnPaly on FinishedSeeking turns it back on.
      m_playBtnObj.GetComponent<Toggle>().enabled = false;
      LoadingManager.Instance.LoadingSetActiv(true, -1);

      OnPause();
      break;
    case MediaPlayerEvent.EventType.FinishedSeeking:
      OnPaly();
      break;
    case MediaPlayerEvent.EventType.StartedBuffering:
      OnPause();
      LoadingManager.Instance.LoadingSetActiv(true, -1);

      break;
    case MediaPlayerEvent.EventType.FinishedBuffering:
      OnPaly();
      LoadingManager.Instance.LoadingSetActiv(false, -1);
      break;
    case MediaPlayerEvent.EventType.PropertiesChanged:
      break;
    case MediaPlayerEvent.EventType.PlaylistItemChanged:
      break;
    case MediaPlayerEvent.EventType.PlaylistFinished:
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Changing isOn raises the toggle's onValueChanged, which passes the new state to
  /// PlayUIManager.PlayButtonClick. Nothing happens when no play button is assigned.
  /// </summary>
  private void OnPaly(){
    if (m_playBtnObj ) {
      LoadingManager.Instance.LoadingSetActiv(false, -1);
      m_playBtnObj.GetComponent<Toggle>().enabled = true;
      m_playBtnObj.GetComponent<Toggle>().isOn = true;
      pauseImage.SetActive(false);
      playImage.SetActive(true);
      m_playBtnObj.transform.Find("Tooltip/Content").gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Unlike OnPaly, this neither re-enables the toggle nor hides the loading indicator.
  /// </summary>
  private void OnPause(){
    if (m_playBtnObj) {
      m_playBtnObj.GetComponent<Toggle>().isOn = false;
      playImage.SetActive(false);
      pauseImage.SetActive(true);
      m_playBtnObj.transform.Find("Tooltip/Content").gameObject.SetActive(false);
    }
  }

  public void SetPlaySpeed(float speed) {
    Debug.Log(" 速度：" + speed);
    // Only 1x syncs a toggle, the first child under SpeedBtns; other speeds are expected to come
    // from their own toggles.
    if (speed == 1) {
      Toggle toggle = null;
      if (m_speedPanelObj) {
        toggle = m_speedPanelObj.transform.Find("SpeedBtns").GetChild(0).GetComponent<Toggle>();
      }
      if (toggle != null && !toggle.isOn) {
        toggle.isOn = true;
      }
    }
    if (m_speedTipText) {
      // The label keeps one decimal: 2 shows as "2.0" and 1.5 as "1.5".
      m_speedTipText.text = speed.ToString("0.0");
    }
    videoPlayerManager.SetRate(speed);
  }

  /// <summary>
  /// The loading indicator is hidden so it does not stay on screen after this menu is destroyed.
  /// </summary>
  private void OnDestroy() {
    videoPlayerManager.replay -= Init;
    LoadingManager.Instance.LoadingSetActiv(false, -1);
  }

  private void PlayBtnClick(BaseEventData data) {
    // isplaying holds the state from the last Update poll, so a report is sent only if the video
    // was playing before this click.
    if (isplaying) {
      BiReportInterface.ReportVideoPlayInfo(4,
                                            mediaPlayer.Control.GetCurrentTimeMs());
    }
  }

  /// <summary>
  /// Subscribes a callback to an EventTrigger event on obj, adding the EventTrigger component if
  /// needed and reusing any existing entry of the same event type.
  /// </summary>
  public void AddListener(GameObject obj, EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback) {
    // 获取EventTrigger组件
    var trigger = obj.GetComponent<EventTrigger>();
    // 没有就添加
    if (trigger == null) {
      Debug.LogWarningFormat("组件未添加EventTrigger，已为其添加，请注意");
      trigger = obj.gameObject.AddComponent<EventTrigger>();
    }

    // 获取Triggers成员
    var triggers = trigger.triggers;
    // 若无Triggers成员，为其创建一个List
    if (triggers == null) {
      triggers = new List<EventTrigger.Entry>();
    }
    /* 通过eventTriggerType指定的类型来寻找已经存在的Entry
     * 如果找到，可以直接添加
     * 如果没找到，新建一个Entry，并且将其添加到trigger.triggers这个列表中*/
    var entry = new EventTrigger.Entry();
    // 在变量Triggers中寻找指定类型的Entry
    var isExist = false;
    // The loop does not stop at the first match, so if several entries share the type, the last
    // one receives the callback.
    for (int i = 0; i < triggers.Count; i++) {
      if (triggers[i].eventID == eventTriggerType) {
        entry = triggers[i];
        isExist = true;
      }
    }

    // 向其事件订阅列表中添加事件
    entry.callback.AddListener(callback);
    // 如果不存在，则向其列表中添加这个Entry
    if (!isExist) {
      // A new entry is appended only when no entry of this type exists, which avoids duplicate
      // entries for the same event.
      trigger.triggers.Add(entry);
    }
  }
}
