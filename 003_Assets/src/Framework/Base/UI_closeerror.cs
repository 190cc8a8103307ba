/*
 * Destroys its own GameObject once five seconds of frame time pass, or when CloseError runs after
 * asking an Android Java helper to open a package.
 */
using UnityEngine;
using UnityEngine.VR;
using PriteTo.StanderMobile;

public class UI_closeerror : MonoBehaviour
{
    // Use this for initialization
    private float time = 0;
    void Start()
    {
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time > 5)
        {
            Destroy(gameObject);
            return;
        }
    }
    
    public void CloseError()
    {
        string packageName = "com.huawei.appmarket.vr";
        try
        {
            using (var jb = new AndroidJavaObject("com.priteto.utils.IntentUtlis"))
            {
                var result = jb.Call<bool>("openAPK", packageName);
            }

        }
        catch
        {
            Destroy(gameObject);
        }
        // Runs after the try block as well, so the object is removed even when the Java call
        // succeeds.
        Destroy(gameObject);
    }
}
