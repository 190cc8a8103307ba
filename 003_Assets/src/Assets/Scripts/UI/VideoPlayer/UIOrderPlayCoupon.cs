/*
 * Controls the trial-viewing and purchase UI over the video player. On every frame, Update sends
 * any queued order sync or play authentication once the EPG interface is waiting, pauses playback
 * past six minutes of media time, and chooses the trial tip, the order tip or no panel from Global
 * purchase state and m_stepEnum. VIP purchases go to the user center. Play-coupon purchases go
 * through the order panel, which either syncs the order over HttpInterface directly or starts the
 * RestfulInterface 30005 flow, whose 30008 callback queues the sync. A successful sync waits two
 * seconds, then requests play authentication, whose callback resets the step.
 */
using System;
using System.Collections.Generic;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using LitJson;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DbgLog;
using System.Collections;

/// <summary>
/// 用户观看票相关UI控制
/// </summary>
public class UIOrderPlayCoupon : MonoBehaviour
{
    public GameObject m_trySeeTipsObj;
    public GameObject m_orderPlayCouponTipsObj;
    public GameObject m_orderPlayCouponPanelObj;
    public TextMeshProUGUI m_trySeeTipsTxt;
    public TextMeshProUGUI m_trySeeBtnTxt;
    public Button m_trySeeTipsBtn;
    public TextMeshProUGUI m_orderTipsTxt;
    public Button m_orderTispBtn;
    public TextMeshProUGUI m_orderTipsBtnTxt;
    public TextMeshProUGUI m_orderPanelNickNameTxt;
    public TextMeshProUGUI m_orderPanelVideoNameTxt;
    public TextMeshProUGUI m_orderPanelExpTxt;
    public TextMeshProUGUI m_orderPanelPriceTxt;
    public Button m_orderPanelSureBtn;
    public Button m_orderPanelCancleBtn;

    /// <summary>
    /// Trial tip texts, picked by UpdateShoworHideTips according to user and package.
    /// </summary>
    private string m_noQUANEMEXPhoneNumTips = "\n可试看6分钟，观看完整视频请订购会员";
    private string m_noGoldenVIPTips = "\n可试看6分钟，观看完整视频请订购会员";
    private string m_noPlayCouponTips = "可试看6分钟，观看完整视频请购买影片\n（仅面向示例运营商手机用户）";

    /// <summary>
    /// Order tip texts shown after the trial ends. The live one is not used in this class.
    /// </summary>
    private string m_orderTipsInLive = "尊敬的用户：\n该直播为付费内容，应版权方要求，观看该直播请付费";
    private string m_orderTipsInPlay = "尊敬的用户：\n试看已结束，由于版权方要求，观看完整版请购买本片";
    private string m_orderTipsInVIP = "尊敬的用户：\n试看已结束，由于版权方要求，观看完整版请购买会员";

    /// <summary>
    /// VIPOrdering and PlyCpnOrdering freeze UpdateShoworHideTips so that it stops overriding
    /// panels while a purchase is in progress.
    /// </summary>
    private StepEnum m_stepEnum;
    private VideoPlayerManager m_videoPlayerManager;
    private MediaPlayer m_mediaPlayer;
    private PlayAuthenticateData m_playCouponPlayAuthenticateData;
    private bool m_isPcaOrdering;//是否正在订购券
    private bool m_showTrySeeTipsFlg = true; //如需屏蔽点播试看提示，设置为false
    /// <summary>
    /// Taken when the 30008 callback succeeds, then used by WaitAndOrderSync as the order time and
    /// as the prefix of cUserId.
    /// </summary>
    private string m_restPCOrderSDateTime;
    /// <summary>
    /// Raised by a successful 30008 callback and cleared once WaitAndOrderSync sends the sync.
    /// </summary>
    private bool m_waitForOrderSyncFlg;
    private string m_orderseq;
    /// <summary>
    /// Raised two seconds after a successful sync, or when the VIP user center closes. Cleared when
    /// the authentication request is sent.
    /// </summary>
    private bool m_waitForCVRPlayAhth;

    /// <summary>
    /// 当前UI所处步
    /// </summary>
    public StepEnum CurrentStep
    {
        get
        {
            return m_stepEnum;
        }
    }
    /// <summary>
    /// 步骤
    /// </summary>
    public enum StepEnum
    {
        None = 0,//不显示任何内容
        TrySeeTips = 1,
        OrderTips = 2,
        VIPOrdering = 3,//VIP重新获取鉴权
        PlyCpnOrdering = 4//重新获取鉴权
    }

    private void Start()
    {
        m_trySeeTipsBtn.onClick.AddListener(TrySeeTipsBtnOnClick);
        m_orderTispBtn.onClick.AddListener(OrderTipsBtnOnClick);
        m_orderPanelSureBtn.onClick.AddListener(OrderPaneSurelBtnOnClick);
        m_orderPanelCancleBtn.onClick.AddListener(OrderPanelCancleBtnOnClick);
        // Needs a scene object named VideoPlayerManager that carries this component. m_mediaPlayer
        // is then read on every frame by IsTrySeeEnd and CheckAndPausePlay.
        m_videoPlayerManager = GameObject.Find("VideoPlayerManager").GetComponent<VideoPlayerManager>();
        m_mediaPlayer = m_videoPlayerManager.mediaPlayer;

    }

    private void OnEnable()
    {

        // Panels start hidden. The next Update decides what to show.
        DontShowTipsAndOrderPanel();
        //订单同步结果回调
        HttpInterface.OnOrderSyncDlgt += OrderSyncCallback;
        //票卷订单回调
        RestfulInterface.Instance.OnECOPSERVICE30008Dlgt += ECOPSERVICE30008Callback;
        //订购失败
        RestfulInterface.Instance.OnECOPSERVICE30005_7_26Dlgt += ECOPSERVICE30005_7_26Callback;
        //播放鉴权回调
        HttpInterface.OnPlayAuthenticateDlgt += CVRPlayAuthenticateCallback;
        // Clears any purchase left marked as in progress from before the component was disabled.
        m_isPcaOrdering = false;

    }

    private void OnDisable()
    {
        HttpInterface.OnOrderSyncDlgt -= OrderSyncCallback;
        RestfulInterface.Instance.OnECOPSERVICE30008Dlgt -= ECOPSERVICE30008Callback;
        RestfulInterface.Instance.OnECOPSERVICE30005_7_26Dlgt -= ECOPSERVICE30005_7_26Callback;
        HttpInterface.OnPlayAuthenticateDlgt -= CVRPlayAuthenticateCallback;
    }

    private void Update()
    {
        // Queued requests go out first, then the trial pause is enforced, then panels are
        // refreshed from the resulting state.
        WaitAndOrderSync();
        WaitAndCVRPlayAuthenticate();
        CheckAndPausePlay();
        UpdateShoworHideTips();
    }
    /// <summary>
    /// 显示订购提示
    /// </summary>
    public void ShowOrderTips()
    {
        m_orderPlayCouponPanelObj.SetActive(false);
        m_trySeeTipsObj.SetActive(false);
        m_orderPlayCouponTipsObj.SetActive(true);

        // Every entry whose productType equals the needed package's int value sets the texts, so a
        // later match overwrites an earlier one. With PlayCouponAdd, gold VIPs see discountPrice
        // and other users see originalPrice. With no matching entry, the texts keep whatever they
        // held before.
        for (int i = 0; i < Global.s_playAnthenticateDataLst.Count; i++)
        {
            if (Global.s_needProductPackage == EnumProductPackage.PlayCoupon || Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
            {
                if (Global.s_playAnthenticateDataLst[i].productType == (int)Global.s_needProductPackage)
                {
                    Debug.Log("111111");
                    m_orderTipsTxt.text = m_orderTipsInPlay;
                    if (Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
                    {
                        if (Global.s_isGoldVIP)
                        {
                            m_orderTipsBtnTxt.text = Global.s_playAnthenticateDataLst[i].discountPrice + "元订购";
                        }
                        else
                        {
                            m_orderTipsBtnTxt.text = Global.s_playAnthenticateDataLst[i].originalPrice + "元订购";
                        }
                    }
                    else
                    {
                        m_orderTipsBtnTxt.text = Global.s_playAnthenticateDataLst[i].originalPrice + "元订购";
                    }
                }
            }
            if (Global.s_needProductPackage == EnumProductPackage.VIPMonth || Global.s_needProductPackage == EnumProductPackage.VIPYear)
            {
                if (Global.s_playAnthenticateDataLst[i].productType == (int)Global.s_needProductPackage)
                {
                    Debug.Log("22222");
                    m_orderTipsTxt.text = m_orderTipsInVIP;
                    m_orderTipsBtnTxt.text = "开通会员";
                }
            }
        }

    }
    /// <summary>
    /// 显示订购面板
    /// </summary>
    public void ShowOrderPanel()
    {
        m_orderPlayCouponTipsObj.SetActive(false);
        m_isPcaOrdering = false;
        m_trySeeTipsObj.SetActive(false);
        m_orderPlayCouponPanelObj.SetActive(true);
        // Only entries with productType 1 or 3 fill the panel, and the last one wins. The price is
        // written as "￥" plus a number, and OrderPaneSurelBtnOnClick later parses it by dropping
        // the first character.
        for (int i = 0; i < Global.s_playAnthenticateDataLst.Count; i++)
        {
            if (Global.s_playAnthenticateDataLst[i].productType == 1 || Global.s_playAnthenticateDataLst[i].productType == 3)
            {
                m_orderPanelNickNameTxt.text = Global.s_epgUserLoginData.nickname;
                m_orderPanelVideoNameTxt.text = Global.currentVedioDetailData.cnName;
                if (Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
                {
                    if (Global.s_isGoldVIP)
                    {
                        m_orderPanelPriceTxt.text = "￥" + Global.s_playAnthenticateDataLst[i].discountPrice;
                    }
                    else
                    {
                        m_orderPanelPriceTxt.text = "￥" + Global.s_playAnthenticateDataLst[i].originalPrice;
                    }
                }
                else
                {
                    m_orderPanelPriceTxt.text = "￥" + Global.s_playAnthenticateDataLst[i].originalPrice;
                }
                m_orderPanelExpTxt.text = Global.GetProductPeroid((EnumProductPeriod)Global.s_playAnthenticateDataLst[i].periodType);
            }
        }
    }
    /// <summary>
    /// 显示试看提示
    /// </summary>
    public void ShowTrySeeTips()
    {

        m_orderPlayCouponTipsObj.SetActive(false);
        // m_showTrySeeTipsFlg can suppress the trial tip while the other two panels are still
        // hidden.
        m_trySeeTipsObj.SetActive(m_showTrySeeTipsFlg);
        m_orderPlayCouponPanelObj.SetActive(false);
    }
    /// <summary>
    /// 不显示提示
    /// </summary>
    public void DontShowTipsAndOrderPanel()
    {

        m_orderPlayCouponTipsObj.SetActive(false);
        m_trySeeTipsObj.SetActive(false);
        m_orderPlayCouponPanelObj.SetActive(false);

    }

    private void OrderTipsBtnOnClick()
    {
        // VIP packages hand off to the user center and set VIPOrdering, which UpdateShoworHideTips
        // ends once that UI closes. Play coupons open the order panel and set PlyCpnOrdering,
        // which holds until cancel or the play authentication callback.
        if (Global.s_needProductPackage == EnumProductPackage.VIPMonth || Global.s_needProductPackage == EnumProductPackage.VIPYear)
        {
            MonoSingleton<UIMainCenter>.Instance.ShowUserCenterGlodenVIP();
            DontShowTipsAndOrderPanel();
            m_stepEnum = StepEnum.VIPOrdering;
        }
        else if (Global.s_needProductPackage == EnumProductPackage.PlayCoupon || Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
        {
            ShowOrderPanel();
            m_stepEnum = StepEnum.PlyCpnOrdering;
        }

    }



    private void OrderPaneSurelBtnOnClick()
    {
        // The price is the panel text without its leading ￥, multiplied by 100 and truncated to
        // int. For example, "￥12.5" gives 1250.
        Debug.Log("订购界面的按键响应   价格：" + (int)(float.Parse(m_orderPanelPriceTxt.text.Substring(1)) * 100));
        // The flag blocks a second confirm until cancel, a 30005 failure, a new ShowOrderPanel or
        // the play authentication callback clears it.
        if (m_isPcaOrdering)
        {
            MessageBox.Instance.ShowNoBtnBox("当前订购尚未完成，请勿重复点击", Color.white);
            return;
        }
        // Picks the last entry with productType 1 or 3. If none exists, the click does nothing.
        GetPlayCouponPlayAuthenticateData();
        if (m_playCouponPlayAuthenticateData != null)
        {
            m_isPcaOrdering = true;
            // A thirdProductCode of "0", "-1" or "-2" sends the order sync to HttpInterface
            // immediately. Any other code goes through the RestfulInterface 30005 request with the
            // price times 100, and its 30008 callback later queues the sync.
            if (m_playCouponPlayAuthenticateData.thirdProductCode == "0" || m_playCouponPlayAuthenticateData.thirdProductCode == "-1" || m_playCouponPlayAuthenticateData.thirdProductCode == "-2")
            {
                string contentNumber = Global.s_cvrPlayAuthNdContentDetialData.contentNumber;
                int category = Global.s_cvrPlayAuthNdContentDetialData.category;
                // orderSeq is the yyyyMMddHHmmss time followed by app id and user id. cUserId is
                // the same string with the MAC appended.
                string orderSeq = DateTime.Now.ToString("yyyyMMddHHmmss") + Global.c_appId + Global.s_currentCvrUserID;
                string cUserId = DateTime.Now.ToString("yyyyMMddHHmmss") + Global.c_appId + Global.s_currentCvrUserID + Global.s_mac;
                string orderType = "0";
                string oProductId = m_playCouponPlayAuthenticateData.thirdProductCode;
                string contentName = Global.currentVedioDetailData.cnName + Global.currentVedioDetailData.contentNumber;
                string orderTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                string payChannel = "1";//暂定1
                string payGW = "2";//暂定2
                MonoSingleton<HttpInterfaceDataManager>.Instance.OrderSyncReady(contentNumber, category, orderSeq, cUserId, orderType, oProductId, contentName, orderTime, payChannel, payGW, string.Empty, string.Empty);
            }
            else
            {
                MonoSingleton<RestfulInterface>.Instance.ECOPSERVICE30005Ready(Global.s_currentCvrUserID, ((int)(float.Parse(m_orderPanelPriceTxt.text.Substring(1)) * 100)).ToString());
            }
        }
    }

    private void OrderPanelCancleBtnOnClick()
    {
        m_isPcaOrdering = false;
        // Returns to the order tip if the trial is over, otherwise to the trial tip. Setting None
        // lets UpdateShoworHideTips take over again on the next frame.
        if (IsTrySeeEnd())
        {
            ShowOrderTips();
            m_stepEnum = StepEnum.None;
        }
        else
        {
            ShowTrySeeTips();
            m_stepEnum = StepEnum.None;
        }
    }



    private void UpdateShoworHideTips()
    {
        // During an order, panel updates are frozen. VIPOrdering ends as soon as the user center
        // UI is no longer shown, and this also queues a play authentication so that a new
        // membership is picked up. PlyCpnOrdering stays frozen until it is cancelled or the
        // authentication callback arrives.
        if (m_stepEnum == StepEnum.VIPOrdering || m_stepEnum == StepEnum.PlyCpnOrdering)
        {
            if (m_stepEnum == StepEnum.VIPOrdering)
            {
                if (!MonoSingleton<UIMainCenter>.Instance.IsUserCenterUIShow())
                {
                    m_waitForCVRPlayAhth = true;
                    m_stepEnum = StepEnum.None;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        // A user type of "3" leaves the panels as they are.
        if (Global.s_currentCvrUserType == "3")
        {
            return;
        }
        // Before six minutes, users without a QUANEMEX phone number get the membership trial tip.
        // Otherwise the needed package picks the VIP or play-coupon trial text, and when no
        // package is needed every panel is hidden. After six minutes, the same checks pick the
        // order tip instead.
        if (!IsTrySeeEnd())
        {
            if (!Global.s_isQUANEMEXPhoneNum)
            {
                ShowTrySeeTips();
                m_trySeeTipsTxt.text = m_noQUANEMEXPhoneNumTips;
                m_trySeeBtnTxt.text = "开通会员";
                m_stepEnum = StepEnum.TrySeeTips;
            }
            else if (Global.s_needProductPackage == EnumProductPackage.VIPMonth ||
                Global.s_needProductPackage == EnumProductPackage.VIPYear)
            {
                ShowTrySeeTips();
                m_trySeeTipsTxt.text = m_noGoldenVIPTips;
                m_trySeeBtnTxt.text = "开通会员";
                // Pre-fills the order tip, which ShowOrderTips overwrites later when it finds a
                // matching entry.
                m_orderTipsTxt.text = m_orderTipsInVIP;
                m_orderTipsBtnTxt.text = "订购";
                m_stepEnum = StepEnum.TrySeeTips;
            }
            else if (Global.s_needProductPackage == EnumProductPackage.PlayCoupon ||
                Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
            {
                ShowTrySeeTips();
                m_trySeeTipsTxt.text = m_noPlayCouponTips;
                m_trySeeBtnTxt.text = "购买影片";
                m_stepEnum = StepEnum.TrySeeTips;
            }
            else
            {
                DontShowTipsAndOrderPanel();
            }
        }
        else
        {
            if (!Global.s_isQUANEMEXPhoneNum)
            {
                ShowOrderTips();
                m_stepEnum = StepEnum.OrderTips;
            }
            else if (Global.s_needProductPackage == EnumProductPackage.VIPMonth ||
    Global.s_needProductPackage == EnumProductPackage.VIPYear)
            {
                ShowOrderTips();
                m_stepEnum = StepEnum.OrderTips;
            }
            else if (Global.s_needProductPackage == EnumProductPackage.PlayCoupon ||
    Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
            {
                ShowOrderTips();
                m_stepEnum = StepEnum.OrderTips;
            }
            else
            {
                DontShowTipsAndOrderPanel();
            }

        }
    }

    /// <summary>
    /// Routes the same way as OrderTipsBtnOnClick.
    /// </summary>
    private void TrySeeTipsBtnOnClick()
    {
        if (Global.s_needProductPackage == EnumProductPackage.VIPMonth || Global.s_needProductPackage == EnumProductPackage.VIPYear)
        {
            MonoSingleton<UIMainCenter>.Instance.ShowUserCenterGlodenVIP();
            DontShowTipsAndOrderPanel();
            m_stepEnum = StepEnum.VIPOrdering;
        }
        else if (Global.s_needProductPackage == EnumProductPackage.PlayCoupon || Global.s_needProductPackage == EnumProductPackage.PlayCouponAdd)
        {
            ShowOrderPanel();
            m_stepEnum = StepEnum.PlyCpnOrdering;
        }
    }
    ///试看是否结束（已播放6分钟）
    private bool IsTrySeeEnd()
    {
        // Compares the media playback position, not elapsed time, with 360000 ms (6 × 60 × 1000).
        // Seeking back below six minutes therefore makes the trial count as running again.
        if (m_mediaPlayer.Control.GetCurrentTimeMs() >= 6 * 60 * 1000)
        {
            return true;
        }
        return false;
    }

    private void CheckAndPausePlay()
    {
        if (IsTrySeeEnd())
        {
            // Only a QUANEMEX phone-number user who needs no package may keep playing past six
            // minutes. Anyone else is paused on every frame while past the mark.
            if (!(Global.s_isQUANEMEXPhoneNum && Global.s_needProductPackage == EnumProductPackage.None))
            {
                if (m_mediaPlayer.Control.IsPlaying() == true)
                    m_mediaPlayer.Control.Pause();
            }
        }
    }

    private void GetPlayCouponPlayAuthenticateData()
    {
        // Resets to null first, so a list without productType 1 or 3 leaves no stale entry. The
        // last match wins.
        m_playCouponPlayAuthenticateData = null;
        for (int i = 0; i < Global.s_playAnthenticateDataLst.Count; i++)
        {
            if (Global.s_playAnthenticateDataLst[i].productType == 1 || Global.s_playAnthenticateDataLst[i].productType == 3)
            {
                m_playCouponPlayAuthenticateData = Global.s_playAnthenticateDataLst[i];
            }
        }

    }

    private void ECOPSERVICE30005_7_26Callback(bool flg, string requestStr)
    {
        // Only failure is handled: it shows a message and unlocks the confirm button.
        if (flg)
        {
        }
        else
        {
            Debug.Log("订购失败在30005_7_26接口！");
            MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white);
            m_isPcaOrdering = false;
        }
    }

    private void ECOPSERVICE30008Callback(bool flg, string str, string orderseq)
    {
        try
        {
            // JSON that cannot be parsed is caught and logged before either branch runs, so the
            // sync flag stays unchanged.
            JsonData jsd = JsonMapper.ToObject(str);
            if (flg)
            {
                // Success only records the time and sequence and raises the flag. WaitAndOrderSync
                // sends the sync on a later frame.
                m_restPCOrderSDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                m_waitForOrderSyncFlg = true;
                m_orderseq = orderseq;
            }
            else
            {
                Debug.Log("订购失败在30008接口！");
                GameObject s = MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white);
                if (s != null)
                {
                    Debug.Log("显示报错窗口成功");
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("ECOPSERVICE30008Callback error =" + e.Message);
        }

    }

    private void WaitAndOrderSync()
    {
        if (m_waitForOrderSyncFlg)
        {
            // The flag is cleared before sending, so each successful 30008 callback produces one
            // sync, sent on the first frame the EPG status is Waiting.
            if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus == EPGStatus.Waiting)
            {
                m_waitForOrderSyncFlg = false;
                string contentNumber = Global.s_cvrPlayAuthNdContentDetialData.contentNumber;
                int category = Global.s_cvrPlayAuthNdContentDetialData.category;
                string orderSeq = m_orderseq;
                string cUserId = m_restPCOrderSDateTime + Global.c_appId + Global.s_currentCvrUserID + Global.s_mac;
                string orderType = "0";
                // Uses the entry chosen by the most recent confirm click.
                string oProductId = m_playCouponPlayAuthenticateData.thirdProductCode;
                string contentName = Global.currentVedioDetailData.cnName + Global.currentVedioDetailData.contentNumber;
                string orderTime = m_restPCOrderSDateTime;
                string payChannel = "1";//暂定1
                string payGW = "2";//暂定2
                MonoSingleton<HttpInterfaceDataManager>.Instance.OrderSyncReady(contentNumber, category, orderSeq, cUserId, orderType, oProductId, contentName, orderTime, payChannel, payGW, string.Empty, string.Empty);
            }
        }
    }

    private void OrderSyncCallback(bool flg, string requestStr)
    {
        // Results are ignored until a confirm click has chosen a play-coupon entry.
        if (m_playCouponPlayAuthenticateData == null)
        {
            return;
        }
        if (flg)
        {
            StartCoroutine(WaitSecondsAndCVRPlayAuthenticate());
            MessageBox.Instance.ShowNoBtnBox("订购成功！", Color.white);
            Debug.Log("订单同步成功！");
        }
        else
        {
            if (!string.IsNullOrEmpty(requestStr))
            {
                JsonData a = JsonMapper.ToObject(requestStr);
                // A failed sync whose JSON code is "1002" is handled exactly like a success.
                if (a["code"].ToString() == "1002")
                {
                    StartCoroutine(WaitSecondsAndCVRPlayAuthenticate());
                    MessageBox.Instance.ShowNoBtnBox("订购成功！", Color.white);
                    Debug.Log("订单同步成功！");
                    return;
                }
            }
            // Only the direct-sync product codes show a failure box. On the RestfulInterface path
            // only the log line is written.
            if (m_playCouponPlayAuthenticateData.thirdProductCode == "0" || m_playCouponPlayAuthenticateData.thirdProductCode == "-1" || m_playCouponPlayAuthenticateData.thirdProductCode == "-2")
            {
                MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white);
            }
            Debug.Log("订单同步失败！");
        }

    }

    IEnumerator WaitSecondsAndCVRPlayAuthenticate()
    {
        // Waits two seconds before raising the flag. WaitAndCVRPlayAuthenticate then sends the
        // request once the EPG interface is waiting.
        yield return new WaitForSeconds(2);
        m_waitForCVRPlayAhth = true;

    }

    private void WaitAndCVRPlayAuthenticate()
    {
        if (m_waitForCVRPlayAhth)
        {
            if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus == EPGStatus.Waiting)
            {
                // Cleared before sending, so each raised flag produces exactly one request.
                m_waitForCVRPlayAhth = false;
                MonoSingleton<HttpInterfaceDataManager>.Instance.PlayAuthenticateReady(Global.s_cvrPlayAuthNdContentDetialData.contentNumber, 1);
            }
        }
    }

    /// <summary>
    /// 如需屏蔽点播试看提示，设置为关闭
    /// </summary>
    /// <param name="flg"></param>
    public void ShowAndHideTrySeeTips(bool flg)
    {
        // Takes effect the next time ShowTrySeeTips runs, which UpdateShoworHideTips does on later
        // frames during the trial.
        m_showTrySeeTipsFlg = flg;
    }

    private void CVRPlayAuthenticateCallback(bool flg, string requestStr)
    {
        // Any result, success or failure, ends the ordering step and unlocks the confirm button,
        // so panel selection resumes on the next frame.
        m_stepEnum = StepEnum.None;
        m_isPcaOrdering = false;
    }
}
