/*
 * Fills the play scene's left list with up to eight entries from Global.allViewContentsData. Each
 * shown button gets a click handler that clears the series data, reports the column, and then asks
 * for either a column or a single content's details.
 */
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Data;
public class PlaySceneLeftVideoList: MonoBehaviour {
  public GameObject videoListGroup;
  public PlaySceneVideoDetail playSceneVideoDetail;
  private VideoPlayerManager videoPlayerManager;
  private UICatagoryBtn[] videolist = new UICatagoryBtn[8];

  void Start() {
    for (int i = 0; i < videoListGroup.transform.childCount; i++) {
      videolist[i] = videoListGroup.transform.GetChild(i).GetComponent<UICatagoryBtn>();
    }
    ShowVideolist();
  }

  private void ShowVideolist(){
    if(Global.allViewContentsData!=null){
      Debug.Log($" 猜你喜欢节目数量：{Global.allViewContentsData.Count}");
        for (int i = 0; i < Global.allViewContentsData.Count; i++) {
            // For example, with 12 entries only the first 8 buttons are filled; buttons past the
            // entry count keep their current active state.
            if (i >= videolist.Length) {
                break;//最多显示8个btn
            }
            videolist[i].gameObject.SetActive(true);
            videolist[i].ContentsData = Global.allViewContentsData[i];
            // The entry is copied to a local so each click handler keeps its own item.
            EPGCatagoryContentsData data = Global.allViewContentsData[i];
            Button btn = videolist[i].gameObject.GetComponent<Button>();
            // Clearing the listeners first leaves one handler per button if the list is filled
            // again.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate (){
          Global.ClearSitcomdata();
          
          BiReportInterface.SetVideoPlayInfoData("firstColumn", data.columnId + "");
          // Category 9 with a non-null columnType counts as a series and loads the column by
          // columnId; anything else loads the content by number and category.
          if (data.category == 9 && data.columnType!=null) {
            Global.isSerial = true;
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetCatagoryReady(data.columnId);
          }
          else {
            Global.isSerial = false;

            MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(data.contentNumber,data.category);
          }

            });
        }
    }
  }
}
