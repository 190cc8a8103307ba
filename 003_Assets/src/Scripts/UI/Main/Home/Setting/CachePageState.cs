/*
 * Carries the used, total and cache sizes that CachePage fills and shows, in kilobytes.
 */
using System;
using UnityEngine;

namespace UI.Main.Home.Setting
{
    public class CachePageState
    {
        public Int64 usedSpace { get; set; }

        public Int64 totalSpace { get; set; }

        public Int64 remmainSpace { get; set; }
        
    }
}
