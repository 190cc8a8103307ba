using PriteTo.StanderMobile.Data;
using UnityEngine;

// The panorama viewer of ImagePlayScene: loads the chosen panorama picture (from the panorama CDN of the config).
public class ImagePlayManager : MonoBehaviour
{
    public PanoramaData currentPanorama;
    public Texture2D panoramaTexture;

    public void InitPanoramaData(PanoramaData data)
    {
        currentPanorama = data;
        PhpShell.Instance.GetTexture(Global.s_panoramaListUrl + data.storagePath, texture =>
        {
            if (currentPanorama == data) panoramaTexture = texture;
        }, data.id);
    }
}
