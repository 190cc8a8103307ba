/*
 * Frame-rate, frame-count and render-cost figures, all doubles, filled by
 * IRenderHandle.GetRenderStatics.
 */
namespace GALBENIX {
    public struct RenderStatistics {
        public double SubmitFrameRate;
        public double RenderFrameRate;
        public double ATWFrameCnt;
        public double AvgRenderCost;
        public double TimeoutFrameCnt;
        public double ContinousTimeoutCnt;
    }
}
