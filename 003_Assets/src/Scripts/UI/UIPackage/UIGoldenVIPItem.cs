/*
 * Holds one golden VIP toggle's month, discounted price and original price texts and its order
 * button, all filled by UIGoldenVIPGrp.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 单个黄金会员套餐item组件
/// </summary>
public class UIGoldenVIPItem : MonoBehaviour
{
    //月份字段
    public TextMeshProUGUI m_monthTxt;
    //实际价格
    public TextMeshProUGUI m_actualPriceTxt;
    //价格
    public TextMeshProUGUI m_priceTxt;
    //订购按钮
    public GameObject m_orderBtnObj;
    void Start()
    {
    }

    void Update()
    {
    }
}
