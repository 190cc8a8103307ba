/*
 * Holds the version name that AboutPage shows after its prefix.
 */
using UnityEngine;

namespace UI.Main.Home.Setting
{
    public class AboutPageState
    {
        public string vrVersion { get; set; }
    }
}
