/*
 * Static store of what the player is about to play, read by player components such as the settings
 * page and the 180 material holder. InitVideoType turns one integer code into a viewing mode and a
 * stereo layout. Those two fields then decide which panels and which shader keywords are used.
 */
using Model;
using static Model.ModelSwitchData;
using Model.Response;
using System.Collections.Generic;

namespace UI.Player
{
    /// <summary>
    /// 视频信息
    /// </summary>
    public static class VideoInfo
    {
        public static List<ResolutionData> resolutionDataList;//可选择的档位信息
        public static ResolutionData defaultData;//当前选中的档位信息，退出播放器没有保存
        public static bool liveFlag = false;//是否为视频直播，false 代表了是否是视频
        public static bool RecordFlag = false;//是否为回放，false代表了是否为直播
        public static string title;//播放视频的标题
        public static string MediaId;//视频直播的参数
        public static bool m3u8Flag = false;//视频直播是否是m3u8格式的
        public static GetVideoDetailResult.BodyBean VideoDetail;//根据媒资id查询的媒资详情，请求失败或者liveFlag=true时为null

        // 观看模式（180、360）
        public static VrModelEnum vrModel = VrModelEnum.Vr180;
        // 视频类型（2d、3d上下、3d左右）
        public static VideoTypeEnum videoType = VideoTypeEnum.Vr3dLr;

        //0 横屏, 1 竖屏
        public static int isVertical = -1;

        /// <summary>
        /// Codes 1–3 are the flat mode, 4–6 the 180 mode, and 0, 7 and 8 the 360 mode; within each
        /// group the layout is mono, then left-right, then top-bottom. Any other code changes
        /// nothing, so the previous values, or the Vr180 and left-right defaults, stay in place.
        /// Example: 5 gives Vr180 with left-right stereo.
        /// </summary>
        public static void InitVideoType(int type)
        {
            switch (type)
            {
                case 0:
                    vrModel = VrModelEnum.Vr360;
                    videoType = VideoTypeEnum.Normal;
                    break;
                case 1:
                    vrModel = VrModelEnum.Normal;
                    videoType = VideoTypeEnum.Normal;
                    break;
                case 2:
                    vrModel = VrModelEnum.Normal;
                    videoType = VideoTypeEnum.Vr3dLr;
                    break;
                case 3:
                    vrModel = VrModelEnum.Normal;
                    videoType = VideoTypeEnum.Vr3dTb;
                    break;
                case 4:
                    vrModel = VrModelEnum.Vr180;
                    videoType = VideoTypeEnum.Normal;
                    break;
                case 5:
                    vrModel = VrModelEnum.Vr180;
                    videoType = VideoTypeEnum.Vr3dLr;
                    break;
                case 6:
                    vrModel = VrModelEnum.Vr180;
                    videoType = VideoTypeEnum.Vr3dTb;
                    break;
                case 7:
                    vrModel = VrModelEnum.Vr360;
                    videoType = VideoTypeEnum.Vr3dLr;
                    break;
                case 8:
                    vrModel = VrModelEnum.Vr360;
                    videoType = VideoTypeEnum.Vr3dTb;
                    break;
            }
        }
    }
}
