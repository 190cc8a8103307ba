/*
 * Shows the golden VIP products as a sliding strip of toggles and handles ordering one of them.
 * Each time the panel is enabled, it resets its scroll state, subscribes to three callbacks and
 * requests the product list. The product callback keeps entries of type 2, reuses or creates
 * toggles, and fills in the price and period texts. Selecting a toggle records its index and opens
 * the right info panel. Its order button either sends an order sync directly (third product code
 * "0") or first calls ECOPSERVICE0009, whose success callback sends the sync. A successful sync
 * sets the golden VIP flag and redraws the toggles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using DG.Tweening;
using UnityEngine.Events;
using LitJson;
using Newtonsoft.Json;

/// <summary>
/// 黄金会员界面
/// </summary>
public class UIGoldenVIPGrp : MonoBehaviour
{
    //黄金会员Toggle生成组
    public ToggleGroup m_goldenVIPToggleGrp;
    //黄金会员权益格子生成组
    public GridLayoutGroup m_privilegeLayoutGroup;
    //切换箭头按钮
    public Button[] m_switchArrowBtn;
    //右侧信息面板
    public GameObject m_rightInfoPanelObj;
    //右侧信息面板的名字说明字段
    public TextMeshProUGUI m_rightInfoNameTxt;
    //右侧信息面板的详细说明字段
    public TextMeshProUGUI m_rightInfoDetailTxt;
    //订购按钮
    public Button m_rightInfoOrderBtn;
    //取消按钮
    public Button m_rightInfoCancleBtn;

    /// <summary>
    /// Captured once in Start and restored in OnEnable, so every opening starts with the strip
    /// unscrolled.
    /// </summary>
    private Vector3 m_goldenVIPInitPos; //黄金会员toggle缺省坐标
    private List<Toggle> m_goldenVIPPackageItemList = new List<Toggle>();  //黄金会员Toggle列表
    private List<ProductData> m_productDataList = new List<ProductData>();  //产品数据列表
    private AllProductGroup m_allProductGrp; //所有的产品数据
    /// <summary>
    /// Start of the window of toggles that can be interacted with; SwitchGoldVIP moves it and
    /// UpdateGoldenVIPToggle applies it.
    /// </summary>
    private byte m_firstDisplayGlodenVIPIndex = 0; //第一个显示的黄金会员产品数列表的index
    private byte m_maxDisplayGlodenVIPNum = 4;     //最多一次显示的黄金会员产品数量
    /// <summary>
    /// Cleared when a slide starts and set again by SwitchGlodVIPDone when the tween finishes, so
    /// arrow presses during the animation are ignored.
    /// </summary>
    private bool m_canSwitchFlg = true;            //黄金会员toggle能否切换状态
    /// <summary>
    /// Stays -1 until a toggle is selected; both the order button and the order sync callback index
    /// m_productDataList with it.
    /// </summary>
    private int m_readyOrderVipIndex = -1;             //准备订购的黄金会员index

    private void Start()
    {
        SwitchArrowBtnOnClick();
        // Read after Start has registered the arrow listeners and before any slide, so it holds
        // the unscrolled position that OnEnable restores.
        m_goldenVIPInitPos = m_goldenVIPToggleGrp.gameObject.transform.localPosition;
        m_rightInfoOrderBtn.onClick.AddListener(OnRightInfoOrderBtnClick);
        m_rightInfoCancleBtn.onClick.AddListener(OnRightInfoCancleBtnClick);
    }

    private void OnEnable()
    {
        m_firstDisplayGlodenVIPIndex = 0;
        // GetAllGoldenVIPProduct appends to this list, so clearing it here keeps a reopened panel
        // from listing each product twice.
        m_productDataList.Clear();
        m_canSwitchFlg = true;
        // Each of these subscriptions is removed in OnDisable, so the callbacks only reach this
        // panel while it is active.
        HttpInterface.OnGetProductByFilmIdDlgt += GetAllGoldenVIPProduct;
        RestfulInterface.Instance.OnECOPSERVICE0009Dlgt += ECOPSERVICE0009Callback;
        HttpInterface.OnOrderSyncDlgt += OrderSyncCallback;
        m_rightInfoPanelObj.SetActive(false);
        m_goldenVIPToggleGrp.gameObject.transform.localPosition = m_goldenVIPInitPos;

        // Sets the EPG status to Waiting and then requests the products; the answer arrives in
        // GetAllGoldenVIPProduct.
        HttpInterface.Instance.CurrentEPGStatus = EPGStatus.Waiting;
        HttpInterfaceDataManager.Instance.GetProductByFilmIdReady();
    }

    public void OnDisable()
    {
        HttpInterface.OnGetProductByFilmIdDlgt -= GetAllGoldenVIPProduct;
        RestfulInterface.Instance.OnECOPSERVICE0009Dlgt -= ECOPSERVICE0009Callback;
        HttpInterface.OnOrderSyncDlgt -= OrderSyncCallback;
    }

    void Update()
    {
    }

    /// <summary>
    /// 更新黄金会员的toggle状态
    /// </summary>
    private void UpdateGoldenVIPToggle()
    {
        // Only indices in [first, first + 4) stay interactable. Example: first = 2 with 7 products
        // gives 2, 3, 4 and 5 as interactable, and 0, 1 and 6 as not. The loop indexes the toggle
        // list by product index, which ShowAllGlodenVIPProduct has already grown to at least that
        // length.
        for (int i = 0; i < m_productDataList.Count; i++)
        {
            if (i < m_firstDisplayGlodenVIPIndex)
            {
                m_goldenVIPPackageItemList[i].interactable = false;
            }
            else if (i >= m_firstDisplayGlodenVIPIndex && i < (m_firstDisplayGlodenVIPIndex + m_maxDisplayGlodenVIPNum))
            {
                m_goldenVIPPackageItemList[i].interactable = true;
            }
            else
            {
                m_goldenVIPPackageItemList[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// 切换黄金会员套餐
    /// </summary>
    /// <param name="flg">ture左移 false右移</param>
    public void SwitchGoldVIP(bool flg)
    {
        // Acts as a lock while a slide tween runs.
        if (m_canSwitchFlg == false)
        {
            return;
        }
        m_canSwitchFlg = false;
        // A true value moves the strip +180 on x, and false moves it -180; the window index moves
        // in the opposite sense below.
        int length = 180;
        if (flg == false)
        {
            length = -length;
        }
        Vector3 localSourcePos = m_goldenVIPToggleGrp.gameObject.transform.localPosition;
        Vector3 localDestPos = localSourcePos + new Vector3(length, 0, 0);

        var goldenVIPToggleGrpLocalPos = m_goldenVIPToggleGrp.gameObject.GetComponent<XTweenPosition>();
        goldenVIPToggleGrpLocalPos.Play(localSourcePos, localDestPos, 0.5f, 0.0f, true);
        // SwitchGlodVIPDone releases the lock when the tween reports that it has finished.
        goldenVIPToggleGrpLocalPos.onFinishedEvent += SwitchGlodVIPDone;
        // The index never drops below 0 and only rises while it is below Count - 1. Example: with
        // 5 products and first = 4, a right move leaves it at 4; with first = 0, a left move
        // leaves it at 0.
        if (m_firstDisplayGlodenVIPIndex > 0 && flg == true)
        {
            m_firstDisplayGlodenVIPIndex--;
        }
        else if ((m_firstDisplayGlodenVIPIndex < (m_productDataList.Count - 1)) && flg == false)
        {
            m_firstDisplayGlodenVIPIndex++;
        }
        UpdateGoldenVIPToggle();
    }

    /// <summary>
    /// 切换黄金toggle完毕
    /// </summary>
    private void SwitchGlodVIPDone()
    {
        m_canSwitchFlg = true;
    }

    //切换按钮的响应
    private void SwitchArrowBtnOnClick()
    {
        // Arrow 0 calls SwitchGoldVIP(false), which raises the first index, and arrow 1 calls
        // SwitchGoldVIP(true), which lowers it.
        m_switchArrowBtn[0].onClick.AddListener(() =>
        {
            SwitchGoldVIP(false);
        });
        m_switchArrowBtn[1].onClick.AddListener(() =>
        {
            SwitchGoldVIP(true);
        });
    }

    /// <summary>
    /// 获取黄金会员产品数据列表
    /// </summary>
    /// <param name="flg">请求回调是否</param>
    /// <param name="data">产品数据列表的json数据字段</param>
    private void GetAllGoldenVIPProduct(bool flg, string data)
    {
        Debug.Log("  获取所有的黄金会员产品的回调处理");
        // The response is parsed before flg is checked. When flg is false, the parsed group is
        // stored, but nothing is added or shown.
        m_allProductGrp = JsonConvert.DeserializeObject<AllProductGroup>(data);
        if (flg == true)
        {
            for (int i = 0; i < m_allProductGrp.data.Count; i++)
            {
                // Only products of type 2 are listed. They are appended, which relies on OnEnable
                // having cleared the list.
                if (m_allProductGrp.data[i].type == 2)
                {
                    m_productDataList.Add(m_allProductGrp.data[i]);
                }
            }
            ShowAllGlodenVIPProduct(m_productDataList);
        }
    }

    /// <summary>
    /// 显示所有黄金会员的产品
    /// </summary>
    /// <param name="data">产品数据</param>
    private void ShowAllGlodenVIPProduct(List<ProductData> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            UIGoldenVIPItem goldVIPGetCpt;
            Toggle m_tempToggle;
            // Toggles are pooled by position. One is created from the Resources prefab only when
            // there are more products than existing toggles, and new toggles join the toggle group
            // so that only one can be on.
            if (i < m_goldenVIPPackageItemList.Count)
            {
                m_goldenVIPPackageItemList[i].gameObject.SetActive(true);
                goldVIPGetCpt = m_goldenVIPPackageItemList[i].gameObject.GetComponent<UIGoldenVIPItem>();
                m_tempToggle = m_goldenVIPPackageItemList[i];
            }
            else
            {
                var itemToggle = Resources.Load<GameObject>("Prefabs/GoldenVIPItemToggle");
                var item = GameObject.Instantiate<GameObject>(itemToggle, m_goldenVIPToggleGrp.gameObject.transform);
                goldVIPGetCpt = item.GetComponent<UIGoldenVIPItem>();
                m_tempToggle = item.GetComponent<Toggle>();
                m_tempToggle.group = m_goldenVIPToggleGrp;

                m_goldenVIPPackageItemList.Add(m_tempToggle);
            }
            // Copying i gives each listener its own index instead of the loop variable's final
            // value.
            int index = i;
            // ShowAllGlodenVIPProduct runs again after each successful order sync, so reused
            // toggles would otherwise collect one extra listener per redraw.
            m_tempToggle.onValueChanged.RemoveAllListeners();
            // When the user is already a golden VIP, a product with code "0" gets its order button
            // hidden and no selection listener.
            if (data[i].thirdProductCode == "0" && Global.s_isGoldVIP == true)
            {
                goldVIPGetCpt.m_orderBtnObj.gameObject.SetActive(false);
                m_tempToggle.interactable = false;
            }
            else
            {
                goldVIPGetCpt.m_orderBtnObj.gameObject.SetActive(true);
                m_tempToggle.interactable = true;
                m_tempToggle.onValueChanged.AddListener((bool bol) =>
                {
                    if (bol == true)
                    {
                        OnVIPToggleClick(index);
                    }
                });
            }

            // The original price, the period label and the discounted price come straight from the
            // product record, and OnVIPToggleClick later reads the period text back.
            goldVIPGetCpt.m_priceTxt.text = "￥" + data[i].originalPrice.ToString();
            goldVIPGetCpt.m_monthTxt.text = Global.GetProductPeroid((EnumProductPeriod)data[i].periodType);
            goldVIPGetCpt.m_actualPriceTxt.text = "￥" + data[i].discountPrice.ToString();
        }
        // This runs after the loop, so the scroll window's interactable values are the ones left
        // on the toggles.
        UpdateGoldenVIPToggle();
        // Surplus toggles from a longer earlier list are hidden rather than destroyed, so later
        // redraws can reuse them.
        if (m_goldenVIPPackageItemList.Count > m_productDataList.Count)
        {
            for (int i = m_productDataList.Count; i < m_goldenVIPPackageItemList.Count; i++)
            {
                m_goldenVIPPackageItemList[i].gameObject.SetActive(false);
            }
        }

    }

    private void OnVIPToggleClick(int index)
    {
        // Guards against an index with no toggle behind it.
        if (m_goldenVIPPackageItemList.Count > index)
        {
            m_readyOrderVipIndex = index;
            m_rightInfoPanelObj.gameObject.SetActive(true);
            var group = m_goldenVIPPackageItemList[index].gameObject.GetComponent<UIGoldenVIPItem>();
            // Reuses the period text that ShowAllGlodenVIPProduct wrote into the item.
            m_rightInfoDetailTxt.text = "有效期：" + group.m_monthTxt.text;
        }
    }

    private void OnRightInfoOrderBtnClick()
    {
        // Products with code "0" are synced directly at price "0". Both order ids start with a
        // yyyyMMddHHmmss timestamp, then the app id and user id, and the third-party id also
        // appends the MAC value.
        if (m_productDataList[m_readyOrderVipIndex].thirdProductCode == "0")
        {
            var orderId = DateTime.Now.ToString("yyyyMMddHHmmss") + Global.c_appId + Global.s_currentCvrUserID;
            var thirdOrderId = DateTime.Now.ToString("yyyyMMddHHmmss") + Global.c_appId + Global.s_currentCvrUserID + Global.s_mac;
            var productPrice = "0";
            var productChildCode = m_productDataList[m_readyOrderVipIndex].thirdProductCode;
            var productName = "个人中心";
            var opTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            var productChildChargeArea = "1";
            var productType = "2";
            HttpInterfaceDataManager.Instance.OrderSyncReady("0", 0, orderId, thirdOrderId, productPrice, productChildCode, productName, opTime, productChildChargeArea, productType, string.Empty, string.Empty);
        }
        else
        {
            // For any other code, the ECOPSERVICE0009 request carries the user id and product
            // code. Its result comes back through ECOPSERVICE0009Callback.
            RestfulInterface.Instance.ECOPSERVICE0009Ready(Global.s_currentCvrUserID, m_productDataList[m_readyOrderVipIndex].thirdProductCode);
        }
    }

    /// <summary>
    /// 集团订购
    /// </summary>
    /// <param name="flg">订购是否成功</param>
    /// <param name="str">带有必要信息的字段</param>
    private void ECOPSERVICE0009Callback(bool flg, string str)
    {
        // The response is parsed before flg is checked.
        JsonData data = JsonMapper.ToObject(str);
        if (flg == true)
        {
            m_rightInfoPanelObj.gameObject.SetActive(false);
            MessageBox.Instance.ShowNoBtnBox("订购成功", Color.white, 3.0f);
            var contentNumber = Global.s_cvrPlayAuthNdContentDetialData.contentNumber;
            var category = Global.s_cvrPlayAuthNdContentDetialData.category;

            // On success, the order sequence from result.orderinfo.orderseq becomes the order id.
            // The sync is sent with an empty child code and a name built from the current video's
            // name and content number.
            var orderId = data["result"]["orderinfo"]["orderseq"].ToString();
            var thirdOrderId = DateTime.Now.ToString("yyyyMMddHHmmss") + Global.c_appId + Global.s_currentCvrUserID + Global.s_mac;
            var productPrice = "0";
            var productChildCode = string.Empty;
            var productName = Global.currentVedioDetailData.cnName + Global.currentVedioDetailData.contentNumber;
            var opTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            var productChildChargeArea = "1";
            var productType = "2";
            HttpInterfaceDataManager.Instance.OrderSyncReady("0", 0, orderId, thirdOrderId, productPrice, productChildCode, productName, opTime, productChildChargeArea, productType, string.Empty, string.Empty);
        }
        else
        {
            MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white, 3.0f);
        }
    }

    private void OnRightInfoCancleBtnClick()
    {
        m_rightInfoPanelObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 订单同步回调
    /// </summary>
    /// <param name="flg">状态</param>
    /// <param name="requestStr">请求回来的字段</param>
    private void OrderSyncCallback(bool flg, string requestStr)
    {
        if (flg == true)
        {
            // The success message appears only on the code "0" path, because
            // ECOPSERVICE0009Callback has already shown one for other products.
            if (m_productDataList[m_readyOrderVipIndex].thirdProductCode == "0")
            {
                m_rightInfoPanelObj.gameObject.SetActive(false);
                MessageBox.Instance.ShowNoBtnBox("订购成功！", Color.white, 3.0f);
            }
            // Setting the flag and redrawing makes the code "0" product lose its order button
            // through the check in ShowAllGlodenVIPProduct.
            Global.s_isGoldVIP = true;
            Debug.Log("订单同步成功！");
            ShowAllGlodenVIPProduct(m_productDataList);
        }
        else
        {
            if (m_productDataList[m_readyOrderVipIndex].thirdProductCode == "0")
            {
                MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white, 3.0f);
            }
            Debug.Log("订单同步失败！");
        }
    }
}
