using UnityEngine;

namespace GALBENIX
{
    // The SDK's render mode and the eye textures the eye cameras draw into on the headset.
    public static class EVDELIARenderMgrCore
    {
        public static bool mIsSinglePass, mIsFoveatedMode, is2DVisualEnabled;
        public static bool isHVRUILayerCreated = LayerMask.NameToLayer(EVDELIADefCore.m_UILayerName) != -1;
        public static bool isEVDELIAVolumeUILayerCreated = LayerMask.NameToLayer(EVDELIADefCore.m_VolumeUILayerName) != -1;
        public static int m_FrameCount;
        static readonly RenderTexture[] m_EyeTextures = new RenderTexture[5]; // left, right, left foveated, right foveated, single

        static RenderTexture EyeTexture(int i)
        {
            if (m_EyeTextures[i] == null) m_EyeTextures[i] = new RenderTexture(1024, 1024, 24);
            return m_EyeTextures[i];
        }
        public static RenderTexture GetCamTexture(bool left) { return EyeTexture(left ? 0 : 1); }
        public static RenderTexture GetFoveatedCamTexture(bool left) { return EyeTexture(left ? 2 : 3); }
        public static RenderTexture GetSingleCamTexture() { return EyeTexture(4); }

        // A frame is out once its last eye is drawn.
        public static void PostRenderFunc(bool left) { if (!left) m_FrameCount++; }
        public static void PostFoveatedRenderFunc(bool left) { if (!left) m_FrameCount++; }
        public static void PostSingleRenderFunc() { m_FrameCount++; }
    }
}
