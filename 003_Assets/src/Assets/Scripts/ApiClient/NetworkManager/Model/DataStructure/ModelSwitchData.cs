/*
 * Serializable pairing of a title with a VR projection mode and a stereo layout.
 */
using System;

namespace Model
{
    [Serializable]
    public class ModelSwitchData
    {
        public enum VideoTypeEnum
        {
            Normal = 0, //平面普通视频
            Vr3dLr = 1, //3d_左右输出视频
            Vr3dTb = 2, //3d_上下输出视频
        }

        public enum VrModelEnum
        {
            Normal = 0, //普通
            Vr360 = 1,  // VR360
            Vr180 = 2,  //VR180
            /// <summary>
            /// CloseVrModel shares the value 0 with Normal, so the two compare equal and name the
            /// same mode.
            /// </summary>
            CloseVrModel = Normal, //VR 关闭（普通模式）
        }

        public string Title { get; set; }
        public VrModelEnum VrModel { get; set; }
        public VideoTypeEnum VideoType { get; set; }
    }
}
