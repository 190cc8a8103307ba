using UnityEngine;

namespace Host
{
    // The MAIN program's scenes, as the scenes would hold them.
    public static class MainScenes
    {
        public static void Register()
        {
        }
    }
}
