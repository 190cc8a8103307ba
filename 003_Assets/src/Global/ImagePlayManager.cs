using System.Collections;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using UnityEngine;

// The panorama viewer of ImagePlayScene: asks the detail of the chosen panorama (UICatagoryBtn.GotoImagePlay sets
// Global.SelcedScenicspotContents), hands its pictures to the scene's picture toggles and shows the first one
// (loaded from the panorama CDN of the config).
public class ImagePlayManager : MonoBehaviour
{
    public PanoramaData currentPanorama;
    public Texture2D panoramaTexture;

    IEnumerator Start()
    {
        EPGCatagoryContentsData chosen = Global.SelcedScenicspotContents;
        if (chosen == null) yield break;
        HttpInterfaceDataManager dataManager = MonoSingleton<HttpInterfaceDataManager>.Instance;
        // Asks again until the detail arrives. Each pass waits for HttpInterface to go back to
        // Waiting, so an answer without a detail leads to another request, not a stop.
        while (dataManager.EGPContentsDetailData == null)
        {
            dataManager.GetContentsDetailReady(chosen.contentNumber, chosen.category); // waits its turn while HttpInterface is busy
            yield return new WaitUntil(() => HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting);
        }
        EPGContentsDetailsData detail = dataManager.EGPContentsDetailData;
        BiReportInterface.GetPanoramaPlayInfo(detail);
        UICatagoryToggle[] toggles = GetComponent<ImagePlayUIManager>().controllerUI.GetComponentsInChildren<UICatagoryToggle>(true);
        // Toggles beyond the number of pictures get null, so none keeps a picture of an earlier
        // panorama.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].PanoramaData = i < detail.panoramaFileList.Count ? detail.panoramaFileList[i] : null;
        }
        if (detail.panoramaFileList.Count > 0) InitPanoramaData(detail.panoramaFileList[0]);
    }

    public void InitPanoramaData(PanoramaData data)
    {
        currentPanorama = data;
        PhpShell.Instance.GetTexture(Global.s_panoramaListUrl + data.storagePath, texture =>
        {
            // Only the picture chosen last sets the texture. A slower answer for an earlier choice
            // is dropped.
            if (currentPanorama == data) panoramaTexture = texture;
        }, data.id);
    }
}
