/*
 * Fills one ordered-product row: the end time is always shown. Types 2 and 4 show the golden icon
 * and a fixed golden VIP title; any other type shows the cinema icon and the product's own name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单条已经订购的套餐item
/// </summary>
public class UIOrderPackageItem : MonoBehaviour
{
    //订购的套餐名字
    public TextMeshProUGUI m_packageNameTxt;
    //订购套餐的时间
    public TextMeshProUGUI m_packageDateTxt;
    //黄金图标
    public Image m_packageIconImg1;
    //影院图标
    public Image m_packageIconImg2;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// 设置已经订购的套餐
    /// </summary>
    /// <param name="name">套餐的名字</param>
    /// <param name="time">套餐的时间</param>
    /// <param name="type">套餐的类型 2.季度 4.包月</param>
    public void SetOrderPackage(string name, string time, int type)
    {
        m_packageDateTxt.text = time;
        if (type == 2 || type == 4)
        {
            m_packageIconImg1.gameObject.SetActive(true);
            m_packageIconImg2.gameObject.SetActive(false);
            m_packageNameTxt.text = "黄金会员";
        }
        else
        {
            m_packageIconImg1.gameObject.SetActive(false);
            m_packageIconImg2.gameObject.SetActive(true);
            m_packageNameTxt.text = name;
        }
    }
}
