/*
 * Rendering controls: eye image capture to a file path, chromatic aberration and monocular display
 * toggles, and frame statistics.
 */
namespace GALBENIX {
    public interface IRenderHandle {
        int CaptureEyeImage(string filePath);
        void EnableChromaticAberration(bool enable);
        int GetRenderStatics(ref RenderStatistics renderStatics);
        void EnableMonocularDisplay(bool enable);
    }
}
