/*
 * Input module that adds two static flags, shared with other code, to the standard drag handling.
 * The drag state is true only while a Slider is being dragged. CameraMoveFlag is set from outside
 * this class and, while it is true, cancels the pending press so that a release after moving the
 * camera is not treated as a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Utils;

namespace Mobile
{
    public class CustomInputModule : StandaloneInputModule
    {
        private static Boolean _dragFlag = false;
        public static Boolean CameraMoveFlag { get; set; }

        public static Boolean GetDragState()
        {
            return _dragFlag;
        }

        protected override void ProcessDrag(PointerEventData pointerEvent)
        {
            base.ProcessDrag(pointerEvent);
            // Only the left mouse button (kMouseLeftId) or the first touch (id 0) updates the
            // flag; other pointers return after the base drag.
            if (pointerEvent.pointerId != kMouseLeftId && pointerEvent.pointerId != 0)
            {
                return;
            }

            if (pointerEvent.pointerDrag != null)
            {
                // Dragging a Slider copies its dragging state into _dragFlag, and dragging
                // anything else resets the flag to false.
                if (pointerEvent.pointerDrag.GetComponent<Slider>() != null)
                {
                    _dragFlag = pointerEvent.dragging;
                }else{
                    _dragFlag = false;
                }
            }else{
                _dragFlag = false;
            }

            // 移动光标一段距离（比较小）之后立即点击，属于鼠标的 点击 操作。
            // 通知 PointerUp 和 PointerDeselect 事件注册对象。
            if (CameraMoveFlag == true && pointerEvent.pointerPress != null)
            {
                ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.deselectHandler);
                // Clearing eligibleForClick and both press fields stops the later release from
                // firing a click on that object.
                pointerEvent.eligibleForClick = false;
                pointerEvent.pointerPress = null;
                pointerEvent.rawPointerPress = null;
            }
        }
    }
}
