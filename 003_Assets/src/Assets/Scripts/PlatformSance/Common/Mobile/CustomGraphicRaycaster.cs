/*
 * Graphic raycaster that, on a frame where the left mouse button is released, calls Hide on every
 * AutoHideBackground attached to a graphic of its canvas, then runs the normal UI raycast.
 */
using System.Collections.Generic;
using UI.Player.New.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;


namespace Mobile
{
    public class CustomGraphicRaycaster : GraphicRaycaster
    {
        private Canvas mCanvas;
        /// <summary>
        /// The first read looks up the Canvas on this GameObject and caches it, and later reads
        /// reuse the cached reference.
        /// </summary>
        Canvas canvas
        {
            get
            {
                if (mCanvas != null)
                    return mCanvas;

                mCanvas = GetComponent<Canvas>();
                return mCanvas;
            }
        }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if(Input.GetMouseButtonUp(0))
            {
                var graphic = GraphicRegistry.GetGraphicsForCanvas(canvas);
                for (int i = 0; i < graphic.Count; i++)
                {
                    AutoHideBackground autoCom = graphic[i].GetComponent<AutoHideBackground>();
                    if (autoCom != null)
                    {
                        autoCom.Hide();
                    }
                }
            }
            // Hiding runs first and the base raycast always runs afterwards, so hits are still
            // reported on release frames.
            base.Raycast(eventData, resultAppendList);
        }
    }
}
