/*
 * A background that reports whether the pointer is over it without blocking raycasts. Raycast
 * stores the base hit result in FocusFlag, invokes the focus callback and always returns false,
 * while Hide clears the flag and notifies too.
 */
using Network;
using UnityEngine;
using Utils;

namespace UI.Player.New.View
{
    public class MenuBackground : AutoHideBackground
    {
        public bool FocusFlag { get; private set; }
        private CallBack _onFocusChange;

        public CallBack OnFocusChange
        {
            set { _onFocusChange = value; }
        }

        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            var rayCast = base.Raycast(sp, eventCamera);
            FocusFlag = rayCast;
            _onFocusChange?.Invoke();
            return false;
        }

        public override void Hide()
        {
            base.Hide();
            FocusFlag = false;
            _onFocusChange?.Invoke();
        }
    }
}
