/*
 * When enabled, shows or hides the first child of HouseSence to match Global.ligthisopen, if that
 * object exists.
 */
using UnityEngine;

public class PlayBGSceneCtroller : MonoBehaviour
{

    private void OnEnable()
    {
        GameObject obj = GameObject.Find("HouseSence");
        if (obj)
        {
            obj.transform.GetChild(0).gameObject.SetActive(Global.ligthisopen);
        }
    }
}
