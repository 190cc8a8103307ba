/*
 * Builds the play-scene backgrounds that match the active scene and switches which one is visible.
 * Awake takes the IMAX or 180 prefabs from the ResourcesManager background list and keeps
 * instances under the first child. Start then finds VideoPlayerManager and picks a default
 * background from the video type, both at once and on every replay event. ChangePlayBG shows the
 * matching background and hides the rest.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlaySceneBGManager:MonoBehaviour {
  /// <summary>
  /// 在播放场景背景管理类,切换背景;
  /// </summary>
  /// <summary>
  /// 所有播放场景的背景对象;
  /// </summary>
  private List<GameObject> m_BGObjList = new List<GameObject>();

  /// <summary>
  /// 当前 active的播放场景背景;
  /// </summary>
  private GameObject m_currentBG;
  private VideoPlayerManager videoPlayerManager;

  private void Awake() {
    m_currentBG = null;
    m_BGObjList.Clear();
    // Turns the background root on, and sets Global.ligthisopen to true, before the list is
    // filled.
    BGSetActiv(true);
    for (int i = 0; i < MonoSingleton<ResourcesManager>.Instance.bgSceneObjList.Count; i++) {
      GameObject BGObj = MonoSingleton<ResourcesManager>.Instance.bgSceneObjList[i];
      //正在加载IMAX播放器
      if (SceneManager.GetActiveScene().name.Contains("IMAX") && BGObj.name.Contains("IMAX")) {
        //实例化背景：判断是否可以先取，否则实例化；
        GameObject tempBgObj = null;
        // Reuses the existing child at resource index i; if GetChild throws, a new instance of the
        // prefab is made under the root instead.
        try {
          tempBgObj = transform.GetChild(0).GetChild(i).gameObject;
        } catch (System.Exception) {
          tempBgObj = Instantiate(BGObj, transform.GetChild(0));
        }

        // The first IMAX background whose name contains "Cinema" becomes current, and every other
        // one starts hidden.
        if (m_currentBG == null && tempBgObj.name.Contains("Cinema")) {
          m_currentBG = tempBgObj;
          m_currentBG.gameObject.SetActive(true);
        } else {
          tempBgObj.SetActive(false);
        }
        m_BGObjList.Add(tempBgObj);
      } else if (SceneManager.GetActiveScene().name.Contains("180") &&
                 BGObj.name.Contains("180")) { //正在加载180播放器

        GameObject tempBgObj = Instantiate(BGObj, transform.GetChild(0));
        // In a 180 scene the first matching prefab becomes current.
        if (m_currentBG == null) {
          m_currentBG = tempBgObj;
          m_currentBG.gameObject.SetActive(true);
        } else {
          tempBgObj.SetActive(false);
        }
        m_BGObjList.Add(tempBgObj);
      }
    }
  }

  void Start() {
    videoPlayerManager = GameObject.Find("VideoPlayerManager").GetComponent<VideoPlayerManager>();
    videoPlayerManager.replay += SetDefultBG;
    SetDefultBG();
  }

  private void SetDefultBG() {
    // For example, type 4 or 11 selects the Stadium background and type 6 or 7 selects Logo; any
    // other type leaves the backgrounds unchanged.
    switch (videoPlayerManager.playSceneVideoDetail.contentsDetailData.videoType) {
    case 4:
    case 11:
      ChangePlayBG(PlaySceneBG.PlaySceneBG180_Stadium.ToString());
      break;
    case 6:
    case 7:
      ChangePlayBG(PlaySceneBG.PlaySceneBG180_Logo.ToString());
      break;
    default:
      break;
    }
  }
  /// <summary>
  /// 切换播放背景;
  /// </summary>
  /// <param name="changeBG">要切换的背景</param>
  public void ChangePlayBG(string changeBG) {
    // Resets the player to the origin unless the SDK model name contains "GVR" and GVR is not in
    // VR mode.
    if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") && !MonoSingleton<SDKGlobalManager>.Instance.GVR_IsVRMode) {} else {
      MonoSingleton<SDKGlobalManager>.Instance.SetPlayerPositon(Vector3.zero);
    }

    for (int i = 0; i < m_BGObjList.Count; i++) {
      // The match is by substring, so each name containing changeBG is shown and the last match
      // ends up current; if nothing matches, all are hidden.
      if (m_BGObjList[i].name.Contains(changeBG.ToString())) {
        m_currentBG = m_BGObjList[i];
        m_currentBG.SetActive(true);
      } else {
        m_BGObjList[i].SetActive(false);
      }
    }
  }

  public void BGSetActiv(bool bol) {
    Global.ligthisopen = bol;
    // Shows or hides every background at once by toggling the shared root.
    transform.GetChild(0).gameObject.SetActive(bol);
  }
}
