/*
 * Java callback proxy whose setUnityMessage only logs the message it receives.
 */
using UnityEngine;

public class UnityMessageCallback :AndroidJavaProxy
{
    public UnityMessageCallback() : base("com.belnelor.vrsdk.callback.UnityMessageCallback") { }

    public void setUnityMessage(string msg)
    {
        Debug.Log("Cb >>> 更新msg: " + msg);

    }
}
