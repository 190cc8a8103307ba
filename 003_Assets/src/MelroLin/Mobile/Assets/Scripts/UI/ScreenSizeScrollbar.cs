/*
 * A slider that scales the HDScreen/Panel transform. Each frame, Update passes the slider value to
 * OnValueCheng, which sets the handle fill and, for values above zero, the panel scale. It is
 * interactable and highlighted only while the pointer is over it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenSizeScrollbar : Scrollbar, IPointerEnterHandler, IPointerExitHandler
{
    float zoomSpeed = 150;
    Transform bigSceneUI;
    Image image;
    Image handlImage;
    Vector3 targetPos;
    // Start is called before the first frame update
    void Start()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (handlImage == null)
        {
            handlImage = transform.GetChild(0).GetComponent<Image>();
        }
        bigSceneUI = GameObject.Find("HDScreen/Panel").GetComponent<Transform>();
        value = 0;
    }

    // Update is called once per frame
    void Update()
    {
        OnValueCheng(value);
    }

    //更新屏幕大小
    public void OnValueCheng(float vla)
    {
        handlImage.fillAmount = vla;
        if (bigSceneUI && vla > 0)
        {
            // Scale grows linearly from just above 0.71 by 0.7 near value 0 to 1.01 by 1.0 at
            // value 1, since 1/3.33333 ≈ 0.3; value 0.5 gives x 0.86 and y 0.85. At 0 the scale is
            // left unchanged.
            bigSceneUI.localScale = new Vector3(0.7f + vla / 3.33333f + 0.01f, vla / 3.33333f + 0.7f, 1);
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        interactable = true;
        image.color = new Color(118f / 255, 162f / 255, 203f / 255, 255f / 255);
        Debug.Log(" OnPointerEnter" + eventData.pointerCurrentRaycast.gameObject.name);
    }
    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        interactable = false;
        image.color = new Color(91f / 255f, 104f / 255f, 116f / 255f, 255f / 255f);
        Debug.Log(" OnPointerExit  禁用交互");
    }
}
