/*
 * Shapes the server's recommended-topic answer as a list of bodies, each with a display_type and
 * its content items. It also holds small home-screen types: the app package kinds, and the 2D
 * values of the VR mode and video type.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetTopicContentsRcmdListResponse : BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            public int display_type { get; set; }
            public List<GetTopicContentsListResponse.TopicItem> contents { get; set; }
        }
    }

    // How a list shows its covers (display_type).
    public enum ResourceDisplayType
    {
        Auto = -1,
        Vertical = 2
    }
}

namespace UI.Main.Home
{
    public enum AppType
    {
        Unknown,
        Apk,
        X3P,
        Vrb
    }

    public static class Constants
    {
        public static class VrMode
        {
            /// <summary>
            /// Type2D is an alias of VrModelEnum.Normal, so a check against it matches the Normal
            /// mode.
            /// </summary>
            public const Model.ModelSwitchData.VrModelEnum Type2D = Model.ModelSwitchData.VrModelEnum.Normal;
        }

        public static class VideoType
        {
            public const Model.ModelSwitchData.VideoTypeEnum Mode2D = Model.ModelSwitchData.VideoTypeEnum.Normal;
        }
    }
}
