/*
 * Holds the program's shared state as static fields that screens read and write directly: the
 * current EPG and VSP users, server config, the content in view, the series being played, and
 * payment needs. The saved login lives in PlayerPrefs. SaveLoginState writes it with a time stamp,
 * CheckSaveLoginState drops it once that stamp is too old, and DelectLoginState removes it. The
 * helpers at the end reset the user and series state and map product codes to display text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.AndroidInterface;

// App-wide state of the OLD program: the signed-in user, the server's config values, the content being shown or played.
public static class Global
{
    public const string c_appId = "1";
    private const string c_thirdPassKey = "<THIRD_PASS_KEY>";

    // users: CVR (the EPG server's account; type "0" user, "3" guest) and VSP (the play server's account)
    public static string s_currentCvrUserID = string.Empty, s_currentCvrUserPwd = string.Empty, s_currentCvrUserType = "3";
    public static string s_currentVspUserID, s_currentVspUserPwd, s_currentVspUserType, s_lastUserID, s_lastUserType;
    public static string CurrentUserToken = string.Empty, s_mac = string.Empty, s_loginTime, s_bussinessFlowNumber, s_prodId, s_serviceId;
    public static LoginState s_loginState;
    public static EPGUserLoginData s_epgUserLoginData;
    public static bool s_isGoldVIP, s_isQUANEMEXPhoneNum, isAgreePermissions;

    // config from bmsClient/api/configList
    public static string filmId = string.Empty, filmlistUrl, imageListUrl = string.Empty, s_panoramaListUrl = string.Empty, trySeeTime;
    public static int s_biLoginTimeInterval = 60, s_biViedoTimeInterval = 60;

    // content
    public static string columnId, s_allViewName, s_youLikeName;
    public static List<EPGCatagoryContentsData> allViewContentsData = new List<EPGCatagoryContentsData>();
    public static List<EPGCatagoryContentsData> youLikeContentsData = new List<EPGCatagoryContentsData>();
    public static List<EPGCatagoryContentsData> aiRecommendData = new List<EPGCatagoryContentsData>();
    public static Dictionary<int, List<EPGCatagoryContentsData>> currentCatagoryContentsDataDict = new Dictionary<int, List<EPGCatagoryContentsData>>();
    public static Dictionary<int, string> currentCatagoryContentsNameDict = new Dictionary<int, string>();
    public static Dictionary<int, Texture2D> s_adTextures = new Dictionary<int, Texture2D>();
    public static EPGCatagoryContentsData s_cvrPlayAuthNeedContentData, SelcedScenicspotContents;
    public static EPGContentsDetailsData currentVedioDetailData, playSceneCurrentVedioDetail, s_cvrPlayAuthNdContentDetialData;
    public static AppUpdateInfo AppUpdateinfo;

    // series being played
    public static bool isSerial;
    public static EPGContentsDetailsData SitcomRoot, cursitdetail;
    public static SeriesVideo currentCatagoryData;
    public static List<SeriesVideo> sitcomClassification = new List<SeriesVideo>();
    public static Dictionary<string, List<Everyepisode>> sitcomVideoDic = new Dictionary<string, List<Everyepisode>>();
    public static Everyepisode nextSitcoms;

    // playing
    public static string currentVspVedioURL, playSceneURL, playSceneBG;
    public static PlayContinuationData playCotinuationInfo;
    public static float currentplaytime, SingleModeTouchX, SingleModeTouchY;
    public static bool GVR_IsVRMode = true, ligthisopen, IMAXScreenislock, HistoryDeleteStatus;

    // payment
    public static EnumProductPackage s_needProductPackage;
    public static List<PlayAuthenticateData> s_playAnthenticateDataLst = new List<PlayAuthenticateData>();

    // the saved login (PlayerPrefs)
    public static string UserNameInSave => PlayerPrefs.GetString("UserNameInSave");
    public static string UserPwdInSave => PlayerPrefs.GetString("UserPwdInSave");
    public static bool AccountFlgInSave
    {
        // This is false when the key was never stored, since the default 0 is not 1.
        get { return PlayerPrefs.GetInt("AccountFlgInSave", 0) == 1; }
        // Save is called right away so the flag is written to storage without waiting for the app
        // to quit.
        set { PlayerPrefs.SetInt("AccountFlgInSave", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static void SaveLoginState(string userId, string pwd, string userType)
    {
        PlayerPrefs.SetString("UserNameInSave", userId);
        PlayerPrefs.SetString("UserPwdInSave", pwd);
        PlayerPrefs.SetString("UserTypeInSave", userType);
        // This time stamp is what CheckSaveLoginState parses to age the saved login.
        PlayerPrefs.SetString(PlayerPrefsKeys.SavePwdTime, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();
    }

    // True when the saved login is missing or older than the given days (it is then dropped).
    public static bool CheckSaveLoginState(int days)
    {
        DateTime saved;
        // A missing or unparseable stamp counts as expired. Otherwise, with days 7, a login saved
        // 8 days ago gives TotalDays 8, which is greater than 7, so it is expired; one saved
        // exactly 7 days ago is kept.
        bool expired = !DateTime.TryParse(PlayerPrefs.GetString(PlayerPrefsKeys.SavePwdTime), out saved) || (DateTime.Now - saved).TotalDays > days;
        if (expired) DelectLoginState();
        return expired;
    }

    /// <summary>
    /// This removes the same four keys SaveLoginState writes; AccountFlgInSave is left as it was.
    /// </summary>
    public static void DelectLoginState()
    {
        PlayerPrefs.DeleteKey("UserNameInSave");
        PlayerPrefs.DeleteKey("UserPwdInSave");
        PlayerPrefs.DeleteKey("UserTypeInSave");
        PlayerPrefs.DeleteKey(PlayerPrefsKeys.SavePwdTime);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// This restores the CVR user to the guest values the fields start with (type "3"). The VSP
    /// user fields are not touched.
    /// </summary>
    public static void DefaultCvrUserToGuester()
    {
        s_currentCvrUserID = string.Empty;
        s_currentCvrUserPwd = string.Empty;
        s_currentCvrUserType = "3";
        CurrentUserToken = string.Empty;
        s_epgUserLoginData = null;
        s_isGoldVIP = false;
    }

    public static void ClearSitcomdata()
    {
        isSerial = false;
        SitcomRoot = null;
        cursitdetail = null;
        currentCatagoryData = null;
        nextSitcoms = null;
        // The list is replaced rather than cleared, so code still holding the old list keeps its
        // contents. The episode dictionary, by contrast, is cleared in place.
        sitcomClassification = new List<SeriesVideo>();
        sitcomVideoDic.Clear();
    }

    // The EPG account's password on the VSP server, decrypted by the phone's AES tool.
    public static string AESDecryptThirdPwd(string thirdPass)
    {
        // The fixed c_thirdPassKey is passed as the key to the phone-side decrypt.
        return AndroidInterface.AESDecrypt(thirdPass, c_thirdPassKey);
    }

    public static string GetProductPeroid(EnumProductPeriod p)
    {
        switch (p)
        {
            // These are the Chinese unit words for day, month and year, used after a product's
            // period. None and undefined values give an empty string.
            case EnumProductPeriod.Day: return "天";
            case EnumProductPeriod.Month: return "月";
            case EnumProductPeriod.Year: return "年";
            default: return string.Empty;
        }
    }

    // The first product the content needs decides which package is offered.
    public static void CheckProductPackageType(int productType)
    {
        // Only the first call after a reset to None takes effect. For example, codes 3 then 2
        // leave PlayCouponAdd. An undefined code such as 5 is ignored and leaves None in place for
        // a later call.
        if (s_needProductPackage == EnumProductPackage.None && Enum.IsDefined(typeof(EnumProductPackage), productType))
        {
            s_needProductPackage = (EnumProductPackage)productType;
        }
    }
}
