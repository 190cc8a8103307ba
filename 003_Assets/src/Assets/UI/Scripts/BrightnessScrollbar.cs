/*
 * A scrollbar that sets a scene point light's range, scaling the bar's 0 to 1 value to 0 to 100,
 * and fills its handle image to match. Pointer enter turns interaction on and pointer exit turns
 * it off, so the bar can be dragged only while the pointer is over it. Each of these also changes
 * the bar's tint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BrightnessScrollbar : Scrollbar, IPointerEnterHandler, IPointerExitHandler
{

    Transform bigSceneUI;
    Vector3 targetPos;
    float zoomSpeed = 150;

    Image image;
    Image handlImage;
    Light CanSettingPointlight;

    private void Start()
    {
        onValueChanged.AddListener(OnValueChenge);
        if (CanSettingPointlight == null)
        {
            CanSettingPointlight = GameObject.Find("CanSettingPointlight").GetComponent<Light>();
        }
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (handlImage == null)
        {
            handlImage = transform.GetChild(0).GetComponent<Image>();
        }
        // Starts the bar at the light's current range, so a range of 40 gives 0.4. If the value
        // changes, the listener added above writes the range back and sets the fill to 0.4.
        value = CanSettingPointlight.range / 100;
    }


    void OnValueChenge(float vla)
    {
        Debug.Log(" 设置亮度");
        CanSettingPointlight.range = vla * 100;
        handlImage.fillAmount = vla;
    }



    #region UI颜色变化相应 代码

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        interactable = true;
        image.color = new Color(0x76 / 255f, 0xa2 / 255f, 0xcb / 255f);
        Debug.Log(" OnPointerEnter" + eventData.pointerCurrentRaycast.gameObject.name);

    }



    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        interactable = false;
        image.color = new Color(91 / 255f, 104 / 255f, 116 / 255f);
        Debug.Log(" OnPointerExit  禁用交互");

    }
    #endregion

}
