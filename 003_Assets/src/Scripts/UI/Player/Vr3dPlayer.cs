/*
 * Keeps this player's stereo material in step with the shared 3D flag: true renders both eyes,
 * false forces the right eye.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;

namespace UI.Player
{
    public class Vr3dPlayer : MonoBehaviour
    {
        /// <summary>
        /// Kept in a field so the same delegate instance is added on enable and found again by
        /// RemoveListener on disable.
        /// </summary>
        private Vr3dFlagHolder.On3dFlagChange _listener;
        private UpdateStereoMaterial _material;

        //播放器初始化（）
        void Awake()
        {
            //在你初始化一个播放器的时候，这个播放器绑定的回调中带了一个【Vr3dFlagHolder.On3dFlagChange】类型的回调，
            //这个回调就是在3d播放器中播放视频时触发的的回调(如果观看过3D视频的话，在3D播放场景，底部有一个【2D/3D】切换按钮)
            _listener = delegate (bool flag)        //这回调是和点击2d3d有关的
            {
                _material.ForceEyeMode =
                    flag ? StereoEye.Both : StereoEye.Right;
            };
            _material = transform.GetComponent<UpdateStereoMaterial>();     //播放器绑定的材质
        }

        //播放器启用时
        private void OnEnable()
        {
            _listener.Invoke(Vr3dFlagHolder.Is3dEnable());//默认就是3d的播放视频状态
            Vr3dFlagHolder.AddListener(_listener);//添加Vr3dFlagHolder.On3dFlagChange对应的listener
        }

        private void OnDisable()
        {
            Vr3dFlagHolder.RemoveListener(_listener);
        }
    }
}
