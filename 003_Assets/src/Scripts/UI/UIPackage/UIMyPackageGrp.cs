/*
 * Shows the products the user has already ordered. Enabling the panel requests the order list and
 * subscribes to its callback, and disabling it unsubscribes. The callback deserializes an
 * OrderList and passes its data to ShowAllOrderList. That method reuses item views by position,
 * creates new ones from a Resources prefab, and hides any surplus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using Newtonsoft.Json;

/// <summary>
/// 我的套餐界面组件（已订购）
/// </summary>
public class UIMyPackageGrp : MonoBehaviour
{
    //已订购列表展示生成面板
    public GameObject m_orderPackageGrpObj;

    //列表列表
    private List<UIOrderPackageItem> m_orderPackageItemLst = new List<UIOrderPackageItem>();

    void Start()
    {
    }

    private void OnEnable()
    {
        HttpInterfaceDataManager.Instance.GetOrderListReady();
        HttpInterface.OnGetOrderListDlgt += GetOrederListCallBack;
    }

    private void OnDisable()
    {
        HttpInterface.OnGetOrderListDlgt -= GetOrederListCallBack;
    }

    void Update()
    {
    }

    /// <summary>
    /// 获取已经订购的套餐回调
    /// </summary>
    /// <param name="flg">请求状态</param>
    /// <param name="requestStr">请求回来的字符</param>
    private void GetOrederListCallBack(bool flg, string requestStr)
    {
        if (flg == true)
        {
            // Any exception, whether from a malformed response or from a null data list, is only
            // logged, and the items already on screen stay as they were.
            try
            {
                OrderList result = JsonConvert.DeserializeObject<OrderList>(requestStr);

                ShowAllOrderList(result.data);
            }
            catch (System.Exception ex)
            {
                Debug.Log("GetOrederListCallBack Error = " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 显示所有已经订购的
    /// </summary>
    /// <param name="data">订购的列表数据</param>
    private void ShowAllOrderList(List<OrderData> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            UIOrderPackageItem orderPackageItem;
            // Existing views are reused by position, so the list only grows. A list that once held
            // 5 orders and now holds 3 reuses items 0 to 2 and hides items 3 and 4.
            if (i < m_orderPackageItemLst.Count)
            {
                orderPackageItem = m_orderPackageItemLst[i];
                orderPackageItem.gameObject.SetActive(true);
                orderPackageItem = orderPackageItem.gameObject.GetComponentInChildren<UIOrderPackageItem>();
            }
            else
            {
                GameObject vodItemPrefab = Resources.Load<GameObject>("Prefabs/OrderedPackageItemToggle");
                GameObject vodItemGo = GameObject.Instantiate(vodItemPrefab, m_orderPackageGrpObj.transform);
                orderPackageItem = vodItemGo.GetComponent<UIOrderPackageItem>();
                m_orderPackageItemLst.Add(orderPackageItem);
            }
            // The item itself chooses the icon and title from the product type.
            orderPackageItem.SetOrderPackage(data[i].contentName, data[i].serviceEndTime, data[i].productType);
        }
        // Hidden views stay in m_orderPackageItemLst for the next refresh.
        if (m_orderPackageItemLst.Count > data.Count)
        {
            for (int i = data.Count; i < m_orderPackageItemLst.Count; i++)
            {
                m_orderPackageItemLst[i].gameObject.SetActive(false);
            }
        }
    }
}
