using System.Collections.Generic;
using UnityEngine;

namespace GALBENIX
{
    // The app's own cameras drawing into the eye textures beside the SDK's; while there are any, they clear the eyes.
    public static class EVDELIAExtCamContainer
    {
        static readonly List<Camera> m_ExtCams = new List<Camera>();
        public static int GetNums() { return m_ExtCams.Count; }
    }
}
