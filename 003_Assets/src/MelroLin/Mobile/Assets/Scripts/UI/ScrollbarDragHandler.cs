/*
 * While dragging, clears the selection and raycast result when the pointer is over this object
 * itself, and selects any other object under the pointer except the first child of this object's
 * parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollbarDragHandler : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            if (gameObject == eventData.pointerCurrentRaycast.gameObject)
            {
                eventData.selectedObject = null;
                eventData.pointerCurrentRaycast.Clear();
            }
            if (gameObject != eventData.pointerCurrentRaycast.gameObject)
            {
                if (gameObject.transform.parent.GetChild(0).gameObject != eventData.pointerCurrentRaycast.gameObject)
                {
                    eventData.selectedObject = eventData.pointerCurrentRaycast.gameObject;
                }
            }
        }
    }
}
