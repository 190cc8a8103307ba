// Stand-ins for asset-store namespaces the project imports without using any of their types
// (CurvedUI, XLua, SuperScrollView, MarchingBytes EasyObjectPool, Unity XR VR Template): one placeholder type each.
namespace CurvedUI { internal static class Placeholder { } }
namespace XLua { internal static class Placeholder { } }
namespace SuperScrollView { internal static class Placeholder { } }
namespace MarchingBytes { internal static class Placeholder { } }
namespace Unity.VRTemplate { internal static class Placeholder { } }
