/*
 * Reads one handheld controller through the GALBENIX API each frame and turns its input into
 * static events and a press flag. Init picks the controller and attaches this class's own handlers
 * to the back-button events. Update then polls swipes, tracks whether the trigger or touchpad is
 * held, and times presses of the application menu button. Once 0.3 seconds pass after the last
 * press, the press count decides between the double-click and single-click events.
 */
using PriteTo.StanderMobile.Interface;
using System;
using UnityEngine;

namespace PriteTo.StanderMobile.HardwareInterface
{
    public class HardwareControler : IModule
    {
        public static System.Action BackSingleClickEvent;
        public static Action BacKDoubleClickEvent;
        public static Action TouchpadSwipeUpEvent;
        public static Action TouchpadSwipeDownEvent;
        public static Action TouchpadSwipeLeftEvent;
        public static Action TouchpadSwipeRightEvent;

        /// <summary>
        /// Shared by all instances. It stays null when no controller handle is found, and Update
        /// then skips all polling.
        /// </summary>
        private static GALBENIX.IController mController = null;

        //单点和双击事件
        private static float timecount = 0f;
        private int clickcount = 0;
        /// <summary>
        /// Set on each menu press and cleared only by SingleClick or DoubleClick, so a pending
        /// click is reported once.
        /// </summary>
        private bool isclick = false;

        [HideInInspector]
        public static bool isPress = false;
        public HardwareControler()
        {
        }

        public override void Init()
        {
            //获取当前已连接的所有可用的手柄
            GALBENIX.IControllerHandle handle = GALBENIX.EvdeliaApi.GetControllerHandle();
            if (handle == null)
            {
                return;
            }
            int[] idxs = handle.GetValidIndices();
            // With more than one valid index the second one is used, otherwise the first.
            mController = handle.GetControllerByIndex(idxs.Length > 1 ? idxs[1] : idxs[0]);
            Debug.Log("手柄 状态：" + mController);

            // These handlers clear isclick. Without them, the click event would be raised again on
            // every frame once the timer is negative.
            BacKDoubleClickEvent += DoubleClick;
            BackSingleClickEvent += SingleClick;
        }

        public override void Update()
        {
            if (mController != null)
            {
                //按键平滑滑动触发
                if (mController.IsTouchpadSwipeUp())
                {
                    if (TouchpadSwipeUpEvent != null)
                    {
                        TouchpadSwipeUpEvent();
                    }
                }
                else if (mController.IsTouchpadSwipeDown())
                {
                    if (TouchpadSwipeDownEvent != null)
                    {
                        TouchpadSwipeDownEvent();
                    }
                }
                else if (mController.IsTouchpadSwipeLeft())
                {
                    if (TouchpadSwipeLeftEvent != null)
                    {
                        TouchpadSwipeLeftEvent();
                    }
                }
                else if (mController.IsTouchpadSwipeRight())
                {
                    if (TouchpadSwipeRightEvent != null)
                    {
                        TouchpadSwipeRightEvent();
                    }
                }


                //按下
                if (mController.IsButtonUp(GALBENIX.ButtonType.TRIGGER)
                    || mController.IsButtonUp(GALBENIX.ButtonType.TOUCHPAD))
                {
                    isPress = false;
                }

                if (mController.IsButtonPressed(GALBENIX.ButtonType.TRIGGER)
                    || mController.IsButtonPressed(GALBENIX.ButtonType.TOUCHPAD))
                {
                    isPress = true;
                }
                else if (mController != null && mController.IsButtonDown(GALBENIX.ButtonType.APPLICATION_MENU))
                {
                    isclick = true;
                    // Each press restarts the 0.3 s window. For example, two presses 0.2 s apart
                    // give clickcount 2.
                    timecount = 0.3f;
                    clickcount += 1;
                }
            }

            if (timecount > 0)
            {
                timecount -= Time.deltaTime;
            }
            else
            {
                clickcount = 0;
            }

            // Fires on the first frame after the window runs out, about 0.3 s after the last
            // press. The branch above clears clickcount one frame later.
            if (isclick && timecount < 0f)
            {
                if (clickcount > 1)
                {
                    BacKDoubleClickEvent();
                }
                else
                {
                    BackSingleClickEvent();
                }
            }
        }

        private void DoubleClick()
        {
            isclick = false;
            Debug.Log("双击");
        }
        private void SingleClick()
        {
            Debug.Log("点击了手柄返回----------------");
            isclick = false;
        }
    }
}
