/*
 * Fills the about panel with the app name from the SDK build config, an icon picked by the SDK's
 * default equipment model, and the app version. The check-update button passes the update check to
 * HttpInterface by changing its CurrentEPGStatus.
 */
using UnityEngine;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.Data;
using XLua;
using UnityEngine.Events;
using DG.Tweening;
using PriteTo.StanderMobile.Log;
using System.Diagnostics;
using System.IO;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using PriteTo.StanderMobile.Utilites;

public class UIAppAbout : MonoBehaviour
{
    public TMPro.TextMeshProUGUI m_appVersionTxt;
    public Button m_checkUpdateBtn;

    public Image appicon;
    public TMPro.TextMeshProUGUI appname;
    public Texture2D[] appiconarr;

    private void Start()
    {
        Texture2D tmpTex2d = null;

        appname.text = MonoSingleton<SDKGlobalManager>.Instance.buildConfig.AppName;

        // Models map to icon slots 0–2 of appiconarr; any other model leaves tmpTex2d null, so the
        // icon already on the Image stays.
        switch (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel)
        {
            case EquipmentModel.Pico:
            case EquipmentModel.PicoLauncher:
                tmpTex2d = appiconarr[0];
                break;
            case EquipmentModel.EVDELIA:
                tmpTex2d = appiconarr[1];
                break;
            case EquipmentModel.GVR:
            case EquipmentModel.GVRSDK:
                tmpTex2d = appiconarr[2];
                break;
            default:
                break;
        }

        if (tmpTex2d != null)
        {
            // The sprite spans the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            appicon.sprite = Sprite.Create(tmpTex2d, new Rect(0, 0, tmpTex2d.width, tmpTex2d.height), Vector2.zero);
        }
        m_checkUpdateBtn.onClick.AddListener(CheckUpdateBtnClick);

        // The "V" prefix is tinted light grey when Unity logging is enabled and white otherwise,
        // so a build's logging state shows in the version text.
        string logenable = Debug.unityLogger.logEnabled ? "CCCCCCFF" : "FFFFFFFF";
        string str = "<color=#" + logenable + ">V</color>";
        m_appVersionTxt.text = str + CustomUtilites.GetAPPVersion();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {

    }

    void CheckUpdateBtnClick()
    {
        // Only the status is set here; no request is made in this method.
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetAppUpdateinfo;
    }
}
