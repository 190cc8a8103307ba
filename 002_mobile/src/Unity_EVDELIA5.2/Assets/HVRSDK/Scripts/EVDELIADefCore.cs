namespace GALBENIX
{
    // Names and draw order of the SDK's eye cameras, and its UI layers.
    public static class EVDELIADefCore
    {
        public static string m_LeftCamName = "Left Camera", m_RightCamName = "Right Camera", m_SingleCamName = "Single Camera";
        public static string m_LeftFoveatedCamName = "Left Foveated Camera", m_RightFoveatedCamName = "Right Foveated Camera";
        public static string m_UILayerName = "EVDELIAUI", m_VolumeUILayerName = "EVDELIAVolumeUI";
        public static float m_LeftCamDepth = 1, m_RightCamDepth = 2, m_SingleCamDepth = 1, m_LeftFoveatedCamDepth = 3, m_RightFoveatedCamDepth = 4;
    }
}
