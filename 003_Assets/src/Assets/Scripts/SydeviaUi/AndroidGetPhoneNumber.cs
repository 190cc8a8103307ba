using System;
using UnityEngine;

// On the "AndroidMgr" object: the phone's one-key login SDK sends its answer (JSON with securityphone) here.
public class AndroidGetPhoneNumber : MonoBehaviour
{
    public Action<string> QuickLogin4G;

    public void GetPhoneNumberCallback(string result)
    {
        if (QuickLogin4G != null) QuickLogin4G(result);
    }
}
