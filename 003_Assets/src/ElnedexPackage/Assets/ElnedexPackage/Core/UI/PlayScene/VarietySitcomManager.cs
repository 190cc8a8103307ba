/*
 * Drives the episode picker shown while a series plays: classification tabs in pages of three, and
 * a scrolling list of episodes under the selected tab. Detail data enters through
 * VideoDetailhandler, from Start and from the detail HTTP callback, which sets up the paging and
 * shows the tab page. Selecting a tab loads its episodes from Global.sitcomVideoDic or requests
 * them, and GetCatagoryContents caches the reply and builds the items. Clicking an item requests
 * that episode's detail, which comes back through VideoDetailCallback. At the first video frame
 * the episode after curtsitcomindex is offered to VideoPlayerManager, whose PlayNextSitcoms event
 * advances the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PriteTo.StanderMobile.Common;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.View;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MediaPlayer = RenderHeads.Media.AVProVideo.MediaPlayer;

public class VarietySitcomManager : MonoBehaviour
{
    public Button                     previousPageBtn;
    public Button                     nextPageBtn;
    public GameObject                 tabButtons;
    public Transform                  episodesCountParent;
    public Transform                  episodesItemParent;
    private GameObject                scrollview;
    public Scrollbar                  scrollbar;
    public GameObject                 itemObj;
    private Toggle[]                  episodesCountList;
    /// <summary>
    /// Number of three-tab pages, set in VideoDetailhandler as the ceiling of episodestotal / 3.
    /// </summary>
    private int                       pageCount       = 0;
    private int                       episodestotal   = 1;
    private int                       currentPageindex;
    /// <summary>
    /// True until the first detail after enabling; selects the initial positioning path instead of
    /// the authentication path in VideoDetailhandler.
    /// </summary>
    private bool                      isfrist         = true;
    /// <summary>
    /// Scroll position saved when an episode is clicked, restored when the list is rebuilt with the
    /// playing episode highlighted.
    /// </summary>
    private float                     scrollbarvalue  = 1;
    private int                       episodesAtpage  = 0;
    public  VideoPlayerManager        voidePlayManager;
    public  PlayUIManager             playUIManager;
    public  MediaPlayer               mediaPlayer;
    private EPGContentsDetailsData    videoDetail;
    /// <summary>
    /// Instantiated items in the same order as curtcontenlist, so item i belongs to episode i.
    /// </summary>
    private List<GameObject>          itemobjlist = new List<GameObject>();
    /// <summary>
    /// Classification of the last selected tab; compared by reference with
    /// Global.currentCatagoryData to tell whether the shown list holds the playing episode.
    /// </summary>
    private SeriesVideo               clickedNote;
    /// <summary>
    /// Episode list of the current classification; the object is also stored in
    /// Global.sitcomVideoDic.
    /// </summary>
    private List<Everyepisode>        curtcontenlist;
    private int                       classificationindex;
    /// <summary>
    /// Index in curtcontenlist of the episode playing now.
    /// </summary>
    private int                       curtsitcomindex;
    /// <summary>
    /// Set when an episode list is requested and cleared after the reply, so replies with no
    /// pending request are ignored.
    /// </summary>
    private string                    classificationId;
    private string                    contentNumber;
    private void OnEnable()
    {
        // Reset on every enable so the next detail repositions the picker; the HTTP events are
        // subscribed only while enabled and removed in OnDisable.
        isfrist = true;
        scrollbarvalue = 1f;
        HttpInterface.OnSeriesContentListDlgt       += GetCatagoryContents;
        HttpInterface.GetCatagoryContentsDetailGlgt += VideoDetailCallback;
        voidePlayManager.PlayNextSitcoms          += PlayNextSitcom;
    }

    void Start()
    {
        // The scrollbar's parent is taken as the scroll view so ShowhideUI hides the whole list.
        scrollview = scrollbar.transform.parent.gameObject;
        playUIManager.ShowhideUIEvent+=ShowhideUI;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent   += TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent += TouchpadSwipeDown;
        // ShowEpisodesCountList indexes the first three toggles, so at least three must exist
        // under episodesCountParent.
        episodesCountList = episodesCountParent.GetComponentsInChildren<Toggle>();
        previousPageBtn.onClick.AddListener(() =>
        {
            EpisodesCountPageBtnClick(-1);
        });
        nextPageBtn.onClick.AddListener(() =>
        {
            EpisodesCountPageBtnClick(1);
        });

        // Paging buttons start hidden; ShowEpisodesCountList sets their visibility once a page is
        // shown.
        previousPageBtn.gameObject.SetActive(false);
        nextPageBtn.gameObject.SetActive(false);
        mediaPlayer.Events.AddListener(OnPlayerEvent);
        // The first build uses the detail stored in Global before this scene began.
        VideoDetailhandler(Global.playSceneCurrentVedioDetail);
    }
    private void ShowhideUI(bool bol)
    {
        scrollview.SetActive(bol);
    }

    private void OnPlayerEvent(MediaPlayer arg0, MediaPlayerEvent.EventType arg1, ErrorCode arg2)
    {
        // Only FirstFrameReady matters: the next episode is worked out once playback has actually
        // started.
        if (arg1 != MediaPlayerEvent.EventType.FirstFrameReady) return;
        
        GetNextSitcomsList();
    }

    private void VideoDetailCallback(EPGCatagoryContentDetailsResponse data)
    {
        // Any exception while handling is swallowed, leaving the previous picker state.
        try
        {
            VideoDetailhandler(data.data);
        }
        catch (Exception e)
        {

        }
    }

    private void VideoDetailhandler(EPGContentsDetailsData data)
    {
        // Next-episode availability is cleared for every detail and set again by
        // GetNextSitcomsList at the first frame.
        voidePlayManager.HaveNextSitcoms(false);

        if (Global.isSerial == false) return;

        // A detail with the same contentNumber as the current one changes nothing.
        if (videoDetail != null && videoDetail.contentNumber == data.contentNumber)
        {
            Debug.Log("是 同一个节目---------");
            return;
        }

        Global.playSceneCurrentVedioDetail        = data;
        videoDetail                               = Global.playSceneCurrentVedioDetail;
        Global.s_cvrPlayAuthNdContentDetialData   = Global.playSceneCurrentVedioDetail;
        currentPageindex                          = 0;
        episodesAtpage                            = 0;

        episodestotal                             = Global.sitcomClassification.Count;
        // For example 7 classifications give ceil(7 / 3) = 3 pages, indexes 0 to 2.
        pageCount                                 = Mathf.CeilToInt((float)episodestotal / 3f);
        
        
        Debug.Log("分类总数：" + episodestotal + "    页数：" + pageCount);
       // After the first detail, a new detail only starts authentication: category 2 with vodId,
       // category 4 with channelId; resourceType 0 skips both.
       if (isfrist == false)
        {
            if (videoDetail.resourceType != 0)
            {
                if (videoDetail.category == 2)
                {
                    MonoSingleton<VSPInterface>.Instance.PlayAuthenticateReady(videoDetail.vodId, videoDetail.mediaId, 0);
                }
                else if (videoDetail.category == 4)
                {
                    MonoSingleton<VSPInterface>.Instance.LiveAuthenticateReady(videoDetail.channelId, videoDetail.mediaId, 0);
                }
            }

        }
        else
        {
            classificationindex = 0;

            if (Global.currentCatagoryData != null)
            {
                 // The episode list is taken from the cache under the current classification's
                 // contentNumber, or under the series root when no classification is set.
                 Global.sitcomVideoDic.TryGetValue(Global.currentCatagoryData.contentNumber, out curtcontenlist);
            }
            else
            {
                 Global.sitcomVideoDic.TryGetValue(Global.SitcomRoot.contentNumber.ToString(), out curtcontenlist);
            }
            

            curtsitcomindex = 0;


            string curtcontenid;
            // The id of the episode to resume comes from the continuation info, preferring the
            // child level over the level itself.
            if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren != null)
            {
                curtcontenid = Global.playCotinuationInfo.DramaSeriesLevelInfo.dramaSeriesLevelChildren.contentNumber;
            }
            else if (Global.playCotinuationInfo != null && Global.playCotinuationInfo.DramaSeriesLevelInfo != null)
            {
                curtcontenid = Global.playCotinuationInfo.DramaSeriesLevelInfo.contentNumber;
            }
            else
            {
                curtcontenid = string.Empty;
            }

            // The last matching episode wins; with no match curtsitcomindex stays 0.
            for (int i = 0; curtcontenlist != null && i < curtcontenlist.Count; i++)
            {
                if (curtcontenlist[i].contentNumber == curtcontenid)
                {
                    curtsitcomindex = i;
                }
            }

        }


        isfrist = false;
        if (classificationindex > 3)
        {
            episodesAtpage =  Mathf.FloorToInt((float) classificationindex / 3f);
        }
        // currentPageindex must be set before ShowEpisodesCountList, which reads it to show or
        // hide the paging buttons.
        currentPageindex = episodesAtpage;
        ShowEpisodesCountList(episodesAtpage);
    }

    /// <summary>
    /// 选集分类页切换  由当前页前后翻
    /// </summary>
    /// <param name="pagenumber"></param>
    private void EpisodesCountPageBtnClick(int pagenumber)
    {
        int pageid = currentPageindex + pagenumber;
        if (pageid > pageCount)
        {
            currentPageindex = 0;
        }
        else
        {
            currentPageindex = pageid;
        }

        if (pageid < 0)
        {
            currentPageindex = pageCount;
        }
        else
        {
            currentPageindex = pageid;
        }

        Debug.Log("   页数：" + currentPageindex);
        ShowEpisodesCountList(currentPageindex);
    }

    /// <summary>
    /// 展示分类列表
    /// </summary>
    /// <param name="pageindex"></param>
    private void ShowEpisodesCountList(int pageindex)
    {
        // The tab bar is hidden when there is at most one classification; the toggles are still
        // filled below.
        if (Global.sitcomClassification != null && Global.sitcomClassification.Count > 1)
        {
            tabButtons.SetActive(true);
        }
        else
        {
            tabButtons.SetActive(false);
        }

        // A null toggle resets every tab text to the unselected style before the page is filled.
        ToggleTextHanlder(null, 1);

        Debug.Log(" 当前页" + pageindex);
        // Slot i shows classification pageindex * 3 + i, so page 1 slot 2 shows index 5; slots
        // past the end of the list stay hidden.
        for (int i = 0; i < 3; i++)
        {
            Toggle itemtoggle = episodesCountList[i];
            // Listeners are removed first so a reused toggle does not keep the handler of a
            // classification from another page.
            itemtoggle.onValueChanged.RemoveAllListeners();
            itemtoggle.gameObject.SetActive(false);
            episodesCountList[i].isOn = false;
            var index = pageindex * 3 + i;
            SeriesVideo curtcontent = null;
            if (index < Global.sitcomClassification.Count)
            {
                itemtoggle.gameObject.SetActive(true);
                curtcontent = Global.sitcomClassification[index];
                Debug.Log(episodesCountList[i].transform.Find("Background/Text").name);
                var curttext = episodesCountList[i].transform.Find("Background/Text").GetComponent<TextMeshProUGUI>();
                curttext.text = curtcontent.levelName.ToString();
                
                // The object name becomes the contentNumber and is compared just below to find the
                // playing classification.
                itemtoggle.gameObject.name = curtcontent.contentNumber.ToString();
                // Only a change to on acts; a toggle turning off does nothing here.
                itemtoggle.onValueChanged.AddListener((bool bol) =>
                {
                    if (bol)
                    {
                        Debug.Log(" 点击了");
                        ToggleTextHanlder(itemtoggle, 1);
                        clickedNote = curtcontent;
                        EpisodesCounToggleClick(curtcontent);
                    }
                });

                

                
                // The tab of the playing classification is selected automatically; since isOn was
                // set false above, setting it true also invokes the listener just added.
                if (Global.currentCatagoryData != null && itemtoggle.gameObject.name == Global.currentCatagoryData.contentNumber.ToString())
                {
                    Debug.Log(" 首次 找到");
                    itemtoggle.isOn = true;
                    clickedNote     = curtcontent;
                    ToggleTextHanlder(itemtoggle, 1);
                    EpisodesCounToggleClick(curtcontent);
                }
            }
        }

        
        
        Debug.Log(" 显隐翻页 按钮" );
        // Next is hidden on the last page: with 3 pages, index 2 gives 2 + 1 >= 3. Previous is
        // hidden on page 0.
        if (currentPageindex + 1 >= pageCount)
        {
            nextPageBtn.gameObject.SetActive(false);
        }
        else
        {
            nextPageBtn.gameObject.SetActive(true);
        }

        if (currentPageindex - 1 < 0)
        {
            previousPageBtn.gameObject.SetActive(false);
        }
        else
        {
            previousPageBtn.gameObject.SetActive(true);
        }
    }

    IEnumerator SetIson(Toggle toggle, bool bol)
    {
        yield return new WaitForSeconds(.1f);
        toggle.isOn = bol;
    }

    /// <summary>
    /// Old items are destroyed, then the cached list is shown or requested; a request answers
    /// through GetCatagoryContents. Destroy is deferred to the end of the frame, so childCount
    /// stays fixed during the loop.
    /// </summary>
    private void EpisodesCounToggleClick(SeriesVideo catagory)
    {
        
        for (int i = 0; i < episodesItemParent.childCount; i++)
        {
            Destroy(episodesItemParent.GetChild(i).gameObject);
        }

        itemobjlist.Clear();

     
        Global.sitcomVideoDic.TryGetValue(catagory.contentNumber.ToString(), out curtcontenlist);
        // Marks the pending classification so GetCatagoryContents accepts the reply and knows the
        // cache key.
        classificationId = catagory.contentNumber;
        if (curtcontenlist == null)
        {
           MonoSingleton<HttpInterfaceDataManager>.Instance.GetDramaSeriesContentList(catagory.contentNumber);
        }
        else
        {
            CearteItemList();
        }
    }

    private void GetCatagoryContents(SeriesContentList data)
    {
        Debug.Log("*111***获得列表内容返回");
        // A reply arriving with no pending classification is dropped.
        if (classificationId == null)
        {
            return;
        }

        try
        {
            Debug.Log("*222***获得列表内容返回");
            // A missing or empty list leaves the current items in place and builds nothing.
            if (data.data != null&&data.data.Count>0)
            {

                if (curtcontenlist == null)
                {
                    curtcontenlist = new List<Everyepisode>();
				}
                curtcontenlist.Clear();
                for (int i = 0; i < data.data.Count; i++)
                {
                    curtcontenlist.Add(data.data[i]);
                }

                // Cached under the classification id, so selecting this tab again builds from the
                // cache without a request.
                Global.sitcomVideoDic[classificationId.ToString()] = curtcontenlist;
                
                CearteItemList();
            }
        }
        catch (Exception e)
        {Debug.Log("有错");}
        
        // Cleared even when an exception was caught, so later replies are ignored until the next
        // request.
        classificationId = null;
    }

    private void CearteItemList()
    {
        for (int i = 0; i < episodesItemParent.childCount; i++)
        {
            Destroy(episodesItemParent.GetChild(i).gameObject);
        }

        itemobjlist.Clear();
        // Scroll position 1 is used unless the playing episode is in this list, in which case the
        // position saved at the last click is restored.
        var scrollbarindex = 1f;
        for (int i = 0; i < curtcontenlist.Count; i++)
        {
            Everyepisode contentitem = curtcontenlist[i];

            GameObject itemgameobj = Instantiate(itemObj, episodesItemParent);
            itemobjlist.Add(itemgameobj);

            itemgameobj.GetComponent<VarietySitcomItem>().SetItemData(contentitem);
            Button itembtn = itemgameobj.GetComponent<Button>();
            itembtn.onClick.RemoveAllListeners();

            // Highlights only when the index matches and the shown tab is the playing
            // classification, compared by reference.
            if (i==curtsitcomindex  && clickedNote==Global.currentCatagoryData)
            {
                Debug.Log("找到了对应的节目");
                ButtonTextHanlder(itemgameobj);
                scrollbarindex = scrollbarvalue;
            }

            // A per-iteration copy so each click handler keeps its own index rather than the
            // loop's final value.
            int temp = i;
            itembtn.onClick.AddListener(() =>
            {
                // Saves the scroll position, records the episode and its classification as
                // playing, then requests the detail, which returns through VideoDetailCallback.
                scrollbarvalue = scrollbar.value;
                Debug.Log("           点击了多少集    "+ temp);
                voidePlayManager.HaveNextSitcoms(false);
                curtsitcomindex = temp;
                Global.currentCatagoryData = clickedNote;
                ButtonTextHanlder(itemgameobj);
                MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(contentitem.contentNumber.ToString(),contentitem.category);
            });

        }

        Debug.Log("  刷新列表  ");
        // The scroll position is applied half a second later through SetScrllorvalue rather than
        // right away.
        StartCoroutine(SetScrllorvalue(scrollbarindex));

    }
    IEnumerator SetScrllorvalue(float val)
    {
        yield return new WaitForSeconds(.5f);
        scrollbar.value = val;
    }
    /// <summary>
    /// Any tag other than 2 restyles all tabs, highlighting only the given toggle; every call
    /// rebuilds the layout.
    /// </summary>
    private void ToggleTextHanlder(Toggle toggle,int tag)//tag =1 未选中效果   tag=2 移入 移出效果
    {
        Debug.Log(" tab按钮刷新");
        if (tag!=2)
        {
            for (int i = 0; i < episodesCountList.Length; i++)
            {
                TextMeshProUGUI texttext = episodesCountList[i].transform.Find("Background/Text").GetComponent<TextMeshProUGUI>();
                if (toggle != null && toggle == episodesCountList[i])
                {
                    texttext.color = new Color(29f / 255f, 184f / 255f, 247f / 255f, 1);
                    texttext.fontStyle = FontStyles.Bold;
                }
                else
                {
                    texttext.fontStyle = FontStyles.Normal;
                    Color tempcolor = Color.white;
                    tempcolor.a = 0.5f;
                    texttext.color = tempcolor;
                }
            }
        }

        // Forces the layout of the list's parent to rebuild at once so the style changes take
        // effect this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)episodesItemParent.transform.parent.transform);
    }

    private void ButtonTextHanlder(GameObject item)
    {
        Debug.Log(" 按钮刷新");
        for (int i = 0; i <  itemobjlist.Count; i++)
        {
            GameObject obj = itemobjlist[i];
            // Destroyed or inactive items are skipped.
            if (obj == null || obj.activeSelf == false)
            {
                continue;
            }

            // Each item needs the children "Title Text Hover" and "Selected_Effect"; Find returns
            // null without them and the next access throws.
            TextMeshProUGUI texttext      = obj.transform.Find("Title Text Hover").GetComponent<TextMeshProUGUI>();
            GameObject      Highlighticon = obj.transform.Find("Selected_Effect").gameObject;
            if (item == itemobjlist[i])
            {
                texttext.color     = new Color(29f / 255f, 184f / 255f, 247f / 255f, 1);
                texttext.fontStyle = FontStyles.Bold;
                Highlighticon.SetActive(true);
            }
            else
            {
                
                Highlighticon.SetActive(false);
                texttext.fontStyle = FontStyles.Normal;
                Color tempcolor = Color.white;
                tempcolor.a     = 0.5f;
                texttext.color  = tempcolor;
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)episodesItemParent.transform.parent.transform);
    }
    
    
    private void PlayNextSitcom(Everyepisode sitcomsList)
    {
        voidePlayManager.HaveNextSitcoms(false);
        // The index advances before the highlight; with 5 episodes, moving to index 3 highlights
        // item 3 because 4 < 5, while moving to index 4 leaves the highlight where it was.
        curtsitcomindex++;
        if (sitcomsList != null)
        {
            MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(sitcomsList.contentNumber.ToString(),sitcomsList.category);
        }

        if (clickedNote==Global.currentCatagoryData)
        {
            if ((curtsitcomindex + 1) < curtcontenlist.Count)
            {
                ButtonTextHanlder(itemobjlist[curtsitcomindex]);
            }
        }
        
    }

    private void GetNextSitcomsList()
    {
        // Cleared first so an episode offered earlier is not offered again.
        Global.nextSitcoms = null;
        if (Global.isSerial == false)
        {
            voidePlayManager.HaveNextSitcoms(false);
            return;
        }

        try
        {
            Debug.Log(" 当前集index" + curtsitcomindex+"    总数："+ curtcontenlist.Count);
            if (curtcontenlist != null)
            {
                // For example index 2 of 5 episodes offers index 3; at index 4 nothing follows and
                // no next episode is reported.
                if (curtsitcomindex + 1 < curtcontenlist.Count)
                {
                    Global.nextSitcoms = curtcontenlist[curtsitcomindex + 1];
                    voidePlayManager.HaveNextSitcoms(true);
                    Debug.Log(" 有下一集：" + Global.nextSitcoms.cnName +"     "+ Global.nextSitcoms.contentNumber);
                }
            }

            if (Global.nextSitcoms == null)
            {
                voidePlayManager.HaveNextSitcoms(false);
            }

        }
        catch (Exception e)
        {
            // On any exception no next episode is reported unless one was already set.
            if (Global.nextSitcoms == null)
            {
                voidePlayManager.HaveNextSitcoms(false);
            }
        } 
        
        
    }

    private void OnDisable()
    {
        // Only the events subscribed in OnEnable are removed here; the touchpad events from Start
        // stay until OnDestroy.
        HttpInterface.GetCatagoryContentsDetailGlgt -= VideoDetailCallback;
        voidePlayManager.PlayNextSitcoms -= PlayNextSitcom;
        HttpInterface.OnSeriesContentListDlgt -= GetCatagoryContents;

    }

    private void OnDestroy()
    {
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeUpEvent -= TouchpadSwipeUp;
        MonoSingleton<SDKGlobalManager>.Instance.TouchpadSwipeDownEvent -= TouchpadSwipeDown;
    }

    void TouchpadSwipeUp()
    {
        // Each swipe moves the scrollbar by 0.3; Unity's Scrollbar clamps value to the range 0 to
        // 1.
        if (scrollbar)
        {
            scrollbar.value += 0.3f;
        }
    }

    void TouchpadSwipeDown()
    {
        if (scrollbar)
        {
            scrollbar.value -= 0.3f;
        }
    }
}
