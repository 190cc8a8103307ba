/*
 * Times how long a non-live video plays and reports it by starting coroutines on Loom.Current.
 * StartTimingAndReport stores the current resource id and a start time in shared static fields and
 * posts a zero-length record. StopTimingAndReport posts the elapsed milliseconds only if the same
 * resource is still current, then clears the stored id. Start must run before Stop for anything to
 * be reported at stop.
 */
using UI.Main.Utils;
using UnityEngine;
using static Network.DataSource.ResourceDataSource;

namespace UI.Player
{
    /// <summary>
    /// 【预设数据 + 异步执行】的静态工具库 ResourceUsageUtils
    /// </summary>
    public static class ResourceUsageUtils
    {
        /// <summary>
        /// Start time in file-time ticks of 100 nanoseconds, set by StartTimingAndReport.
        /// </summary>
        private static long _beginTime;
        private static string _recordingResourceId; //存储视频的预设位置

        // ================== 数据预设 + 通信异步化的二次调用封装 ================== //

        private const string ResourceTypeVideo = "1";
        private const string ResourceTypeLive = "4";
        /// <summary>
        /// 开始记录此次播放视频时间
        /// </summary>
        public static void StartTimingAndReport()
        {
            //如果是视频直播，则不进行时长统计
            if (VideoInfo.liveFlag)
            {
                return;
            }

            //如果没有视频id，则不进行统计
            string currentResourceId = VideoInfo.VideoDetail?.id;
            if (string.IsNullOrEmpty(currentResourceId))
            {
                return;
            }

            //记录一下
            _recordingResourceId = currentResourceId;
            // Ticks are 100 ns, so Stop divides by 10000: 300,000,000 ticks elapsed gives 30,000
            // ms.
            _beginTime = System.DateTime.Now.ToFileTimeUtc();

            //开始统计 + post信息（本机+时间+视频Id+强制记录状态）
            Loom.Current.StartCoroutine(PostResourceUsageInfo(GetDeviceId(), GenerateSessionId(), currentResourceId, VideoInfo.liveFlag ? ResourceTypeLive : ResourceTypeVideo, 0));
        }

        /// <summary>
        /// 停止时长统计，并上报
        /// </summary>
        public static void StopTimingAndReport()
        {
            //如果是视频直播，则不进行时长统计
            if (VideoInfo.liveFlag)
            {
                return;
            }

            // A Stop with no earlier Start, or after the video changed, finds no match and sends
            // nothing.
            string currentResourceId = VideoInfo.VideoDetail?.id;

            //如果上一次正在统计的时长对应的资源为空或者不匹配，则直接返回
            if (!(_recordingResourceId?.Equals(currentResourceId) ?? false))
            {
                return;
            }

            //如果则计算播放时
            var totalTime = (System.DateTime.Now.ToFileTimeUtc() - _beginTime) / 10000;    //计算播放时长（毫秒）
            

            //上传播放信息【将正在统计的 资源id 保存下来】
            Loom.Current.StartCoroutine(PostResourceUsageInfo(GetDeviceId(), GenerateSessionId(), currentResourceId, VideoInfo.liveFlag ? ResourceTypeLive : ResourceTypeVideo, (long)totalTime));
            // Cleared only after the post so the session id still includes it; a repeated Stop
            // then returns early.
            _recordingResourceId = null;
        }




        /// <summary>
        /// 获取设备唯一id
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        private static string GenerateSessionId()
        {
            // Start and Stop build the same id from the shared fields unless Start runs again in
            // between.
            return $"{_recordingResourceId}-{_beginTime}";
        }
    }
}
