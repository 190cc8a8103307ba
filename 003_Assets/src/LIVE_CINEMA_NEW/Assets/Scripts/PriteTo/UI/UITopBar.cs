/*
 * Shows the device clock and battery level in a top bar, both read from AndroidInterface. Start
 * requests the battery level once. Update rewrites the time every frame, and writes the battery as
 * a percentage label and an icon fill whenever ElectricQuantity is non-null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriteTo.StanderMobile.AndroidInterface;

public class UITopBar : MonoBehaviour
{
    public TextMeshProUGUI mTimeTxt;        // 时间
    public TextMeshProUGUI mElectricQuantityTxt;        // 电量
    public Image mElectricQuantityImg;      // 电量图标

    string mlastTimeStr = null;     // 最新的时间

    // Use this for initialization
    void Start()
    {
        // Until ElectricQuantity is non-null, Update leaves the battery text and icon at their
        // scene values.
        AndroidInterface.GetElectricQuantity();
    }

    // Update is called once per frame
    void Update()
    {
        // 刷新时间
        mTimeTxt.text = AndroidInterface.GetDate().Substring(11,5);
        // 刷新电量
        if (AndroidInterface.ElectricQuantity != null)
        {
            mElectricQuantityTxt.text = AndroidInterface.ElectricQuantity + "%";
            // fillAmount runs from 0 to 1, so the percent is divided by 100; for example "75"
            // becomes 0.75.
            mElectricQuantityImg.fillAmount = float.Parse(AndroidInterface.ElectricQuantity)/100;
        }
    }
}
