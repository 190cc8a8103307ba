/*
 * Sets the shader keywords of this object's mesh material to match the stereo layout in VideoInfo
 * each time the object is enabled, so a layout change shows only after the next enable.
 */
using static Model.ModelSwitchData;
using System;
using UnityEngine;

namespace UI.Player
{
    public class Vr180MaterialHolder : MonoBehaviour
    {
        private Material _material;

        /// <summary>
        /// The three sets differ only in the stereo keyword; assigning shaderKeywords replaces the
        /// whole keyword list, so each set carries all four.
        /// </summary>
        private readonly string[] _keywordNormal = { "ALPHAPACK_NONE", "FORCEEYE_NONE", "LAYOUT_EQUIRECT180", "STEREO_NONE" };
        private readonly string[] _keywordTopBottom = { "ALPHAPACK_NONE", "FORCEEYE_NONE", "LAYOUT_EQUIRECT180", "STEREO_TOP_BOTTOM" };
        private readonly string[] _keywordLeftRight = { "ALPHAPACK_NONE", "FORCEEYE_NONE", "LAYOUT_EQUIRECT180", "STEREO_LEFT_RIGHT" };

        void Awake()
        {
            _material = transform.GetComponent<MeshRenderer>().material;
        }

        private void OnEnable()
        {
            switch (VideoInfo.videoType)
            {
                case VideoTypeEnum.Normal:
                    _material.shaderKeywords = _keywordNormal;
                    break;
                case VideoTypeEnum.Vr3dLr:
                    _material.shaderKeywords = _keywordLeftRight;
                    break;
                case VideoTypeEnum.Vr3dTb:
                    _material.shaderKeywords = _keywordTopBottom;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
