using System;
using UnityEngine;

// On the "SydeviaUpdate" object: the phone's updater sends its progress messages here ("DownloadProgress|42%", "Installing|path", ...).
public class AndroidMgr : MonoBehaviour
{
    public Action<string> UpdateCallback;

    public void AndroidUpdateMessage(string msg)
    {
        if (UpdateCallback != null) UpdateCallback(msg);
    }
}

// An installed app market as the phone lists it.
public class AppMarketInfo
{
    public string packname;
    public string appname;
}
