/*
 * Button that also attaches the pointer-enter sound to itself when it wakes.
 */
using UnityEngine.UI;

namespace UI.Views
{
    public class CustomButton : Button
    {
        //绑定点击声音播放
        protected override void Awake()
        {
            base.Awake();
            AudioSourceCommon.AttachPointEnterAudio(this.transform);
        }
    }
}
