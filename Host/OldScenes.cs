using UnityEngine;

namespace Host
{
    // The OLD program's scenes, as the scenes would hold them.
    public static class OldScenes
    {
        public static void Register()
        {
        }
    }
}
