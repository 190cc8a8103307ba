/*
 * Sets an AVPro MediaPlayer's projection mapping and stereo packing from a VR model and a video
 * type, then records both choices in VideoInfo. The two settings are applied one after the other
 * on the same player.
 */
using Model;
using RenderHeads.Media.AVProVideo;

namespace UI.Player.Uitls {
    public static class AvPlayerUtils {
        private static bool _vrFlag;

        public static void SwitchModel(MediaPlayer videoPlayer, ModelSwitchData.VrModelEnum vrModel,
            ModelSwitchData.VideoTypeEnum videoType) {
            // A vrModel value not listed here leaves VideoLayoutMapping as it was, with no error.
            switch (vrModel) {
                case ModelSwitchData.VrModelEnum.Normal:
                    videoPlayer.VideoLayoutMapping = VideoMapping.Normal;
                    break;
                case ModelSwitchData.VrModelEnum.Vr360:
                    videoPlayer.VideoLayoutMapping = VideoMapping.EquiRectangular360;
                    break;
                case ModelSwitchData.VrModelEnum.Vr180:
                    videoPlayer.VideoLayoutMapping = VideoMapping.EquiRectangular180;
                    break;
            }

            switch (videoType) {
                case ModelSwitchData.VideoTypeEnum.Normal:
                    videoPlayer.m_StereoPacking = StereoPacking.None;
                    break;
                case ModelSwitchData.VideoTypeEnum.Vr3dLr:
                    videoPlayer.m_StereoPacking = StereoPacking.LeftRight;
                    break;
                case ModelSwitchData.VideoTypeEnum.Vr3dTb:
                    videoPlayer.m_StereoPacking = StereoPacking.TopBottom;
                    break;
                default:
                    // An unlisted videoType throws. The mapping above has already been changed by
                    // then, and VideoInfo is not updated.
                    throw new System.ArgumentOutOfRangeException();
            }

            // Reached only after both switches succeed, so VideoInfo matches what was set on the
            // player.
            VideoInfo.vrModel = vrModel;
            VideoInfo.videoType = videoType;
        }
    }
}
