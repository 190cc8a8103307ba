/*
 * A brightness slider that starts at 0.5 and copies its value into the first child's image fill
 * every frame. It is interactable and highlighted only while the pointer is over it. Its
 * value-change handler has an empty body, so moving it changes only the fill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenBrigthnesScrollbar : Scrollbar, IPointerEnterHandler, IPointerExitHandler
{
    Image image;
    Image handlImage;
    void Start()
    {
        onValueChanged.AddListener(OnValueChenge);
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (handlImage == null)
        {
            // The handle image comes from the first child, so child order matters.
            handlImage = transform.GetChild(0).GetComponent<Image>();
        }
        Transform tf = GameObject.Find("HDScreen/Panel").transform;
        value = 0.5f;
        OnValueChenge(0.5f);

    }
    void OnValueChenge(float vla)
    {
    }
    private void Update()
    {
        handlImage.fillAmount = value;
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        interactable = true;
        image.color = new Color(118f/255, 162f/255, 203f/255, 255f/255);
        Debug.Log(" OnPointerEnter" + eventData.pointerCurrentRaycast.gameObject.name);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        interactable = false;
        image.color = new Color(91f / 255f, 104f / 255f, 116f / 255f, 255f / 255f);
        Debug.Log(" OnPointerExit  禁用交互");
    }
}
