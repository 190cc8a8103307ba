/*
 * Static publisher of one combined boolean, true only when the 3D flag is set and the menu is
 * hidden. Each setter stores its input and pushes the combined value to every listener, even when
 * that value did not change.
 */
using System.Collections.Generic;

namespace UI.Player
{
    /// <summary>
    /// 使他成为静态工具类【监听回调的发布】
    /// </summary>
    public static class Vr3dFlagHolder
    {
        public delegate void On3dFlagChange(bool flag);

        private static bool _vr3dFlag = true;//在VideoPlayFragment中，播放器初始化之前setVr3dFlag为真正的3d的值
        private static bool _menuFlag = false;//默认菜单是关着的

        private static readonly List<On3dFlagChange> ListenerList =
            new List<On3dFlagChange>(); //e这是监听回调的成员变量，保存了成为一个回调函数的当事人

        public static void AddListener(On3dFlagChange listener)
        {
            // Delegate equality means the same method on the same target counts as a duplicate.
            if (ListenerList.Contains(listener)) //防止重复添加监听，其实也无所谓
            {
                return;
            }

            ListenerList.Add(listener);//添加完了
        }

        public static void RemoveListener(On3dFlagChange listener)
        {
            ListenerList.Remove(listener);
        }

        //e设置当前侦听器【挂载的视频类型】
        public static void On3dFlagValueChange(bool flag)
        {
            _vr3dFlag = flag;
            Init3dState();
        }

        public static void OnMenuStateChange(bool menuShowFlag)
        {
            // Stored inverted, so showing the menu makes the combined value false. Because it
            // starts false, Is3dEnable stays false until this is called with false.
            _menuFlag = !menuShowFlag;
            Init3dState();
        }


        public static bool Is3dEnable()
        {
            return _menuFlag && _vr3dFlag;
        }

        private static void Init3dState()
        {
            var _flag = _menuFlag && _vr3dFlag;
            foreach (var listener in ListenerList)
            {
                listener.Invoke(_flag);
            }
        }
    }
}
