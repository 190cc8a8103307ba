/*
 * Relays Unity pointer clicks on this object to one assignable callback, passing the clicked
 * GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PointEvents : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> OnClickedEvent;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks with no subscriber are ignored.
        if (OnClickedEvent != null)
        {
            OnClickedEvent(this.gameObject);
        }
    }
}
