/*
 * Shows a recommended video's cover and name, and requests its detail from
 * HttpInterfaceDataManager when the play button is clicked or when the player's next-play
 * countdown reaches zero. SetItemDetail must run first, since it stores the content data and
 * subscribes to the countdown event. The issend flag stops the countdown from sending once any
 * request has gone out, though the button can still send again.
 */
using LitJson;
using PriteTo.StanderMobile.Data;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RecommendVODDetail : MonoBehaviour
{
    public RawImage coverRImage;
    public TextMeshProUGUI vedioDetailTxt;
    public TextMeshProUGUI vedioNameTxt;
    public Button playButton;
    EPGCatagoryContentsData curContentsData;

    VideoPlayerManager videoPlayerManager;
    bool issend;

    private void Start()
    {
        playButton.onClick.AddListener(() =>
        {
            GetDetail();

        });
    }
    private void GetDetail()
    {
        issend = true;
        // Category 9 sets Global.isSerial and every other category clears it, so the flag always
        // matches the latest request.
        if (curContentsData.category == 9)
        {
            Global.isSerial = true;
        }
        else
        {
            Global.isSerial = false;
        }
        MonoSingleton<HttpInterfaceDataManager>.Instance.GetContentsDetailReady(curContentsData.contentNumber, curContentsData.category);
    }

    public void SetItemDetail(VideoPlayerManager playmag, EPGCatagoryContentsData data)
    {
        videoPlayerManager = playmag;
        videoPlayerManager.TipNextPlay += TipNextPlayCall;
        curContentsData = data;

        Debug.Log("推荐 详情");
        PhpShell.Instance.GetTexture(data.posterListPath, onCoverImage, data.id);

        vedioNameTxt.text = data.contentName;
    }
    private void TipNextPlayCall(float time)
    {
        if (!issend)
        {
            if (time <= 0)
            {
                GetDetail();
            }
        }
    }
    private void onCoverImage(Texture data)
    {
        Debug.Log("onCoverImage");
        if (data != null && coverRImage != null)
        {
            coverRImage.texture = data;
        }
    }

    private void OnDestroy()
    {
        // Relies on SetItemDetail having run, since that is the only place videoPlayerManager is
        // assigned.
        videoPlayerManager.TipNextPlay -= TipNextPlayCall;
    }

}
