/*
 * Records whether the pointer is over this background in a static FocusFlag shared by every
 * instance, while never blocking raycasts. Hide clears the flag.
 */
using UnityEngine;
using Utils;

namespace UI.Player.New.View
{
    // 更多菜单按钮背景
    public class SystemButtonBackground : AutoHideBackground
    {

        public static bool FocusFlag { get; private set; }
        
        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            FocusFlag = base.Raycast(sp, eventCamera);
            return false;
        }

        public override void Hide()
        {
            base.Hide();
            FocusFlag = false;
        }
    }
}
