/*
 * Answers scene-inspection requests from a Java client on Android. Start creates the client,
 * registers a proxy listener, opens the connection and caches the stereo or single camera. When
 * Java calls the listener's getJson with a key starting "getAllGameObjects" or "getHandlerHit",
 * the listener raises a static flag and spins until Update, on Unity's main thread, runs the
 * query, stores the JSON and clears the flag. The scene query finds root transforms, then getChild
 * and writeJson build nested ItemInfo JSON for active objects; the hit query raycasts forward from
 * a controller object. Pausing detaches the listener, resuming reattaches it, and OnDestroy closes
 * the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GALBENIX;

/// <summary>
/// class <c>EVDELIADfx</c>create dfx thread and control create instance physics
/// </summary>
public class EVDELIADfx : MonoBehaviour
{
    /// EVDELIADfx log tag
    private static readonly string TAG = "Unity_EVDELIADfx";
    /// dfx sdk instance
    private static AndroidJavaObject javaPlayer = null;
    /// <summary>
    /// Cameras used by world2ScreenPos. Start fills either the left/right pair or the single
    /// camera, according to EVDELIARenderMgrCore.mIsSinglePass, and world2ScreenPos looks them up
    /// again while any of them is null.
    /// </summary>
    private static Camera leftCamera = null;
    private static Camera rightCamera = null;
    private static Camera singleCamera = null;
    /// <summary>
    /// Result buffers shared by the listener and Update. hitString also carries the requested
    /// object name into Update, where it is overwritten with the JSON reply.
    /// </summary>
    private static string allString = null;
    private static string hitString = null;
    /// <summary>
    /// Request flags: the listener sets one to true and waits, and Update clears it after writing
    /// the matching result string, which ends the wait.
    /// </summary>
    private static bool getAll = false;
    private static bool getHit = false;


    /// <summary>
    /// Created once and reused, so pause and resume re-register the same proxy object.
    /// </summary>
    private static VRUnityListener _listenerInstance = null;

    private void Start()
    {
        // javaPlayer must exist before RegisterJsonCallback and initConnection, because both skip
        // the Java call when it is null. Any failure here, including a missing camera object that
        // makes GetComponent throw, is only logged.
        try
        {
            AndroidJavaObject curtivity = getCurrentActivity();
            javaPlayer = new AndroidJavaObject("com/galvorio/dfx/AidlClient");
            RegisterJsonCallback();
            initConnection(curtivity);
            if(!EVDELIARenderMgrCore.mIsSinglePass)
            {
               GameObject leftCameraGoj =GameObject.Find("Left Camera");
                GameObject rightCameraGoj =GameObject.Find("Right Camera");
                leftCamera=leftCameraGoj.GetComponent<Camera>();
                rightCamera=rightCameraGoj.GetComponent<Camera>();
            }
            else
            {
               GameObject singleCameraGoj =GameObject.Find("Single Camera");
               singleCamera=singleCameraGoj.GetComponent<Camera>();
            }
        }catch(Exception e)
        {
            EVDELIALogCore.LOGE(TAG,e.Message);
            EVDELIALogCore.LOGE(TAG,e.StackTrace);
        }
    }

    void Update()
    {
        // Queries run here on the main thread, where Unity scene and physics calls belong. The
        // result is stored before the flag is cleared, so the waiting listener reads the finished
        // string.
        if(getAll)
        {
            allString=getAllGameObjects();
            getAll = false;
        }
        if(getHit)
        {
            // hitString comes in as the object name parsed by the listener and goes out as the
            // JSON reply.
            hitString=getHandlerHit(hitString);
            getHit = false;
        }
    }

    /// <summary>
    /// method <c>getCurrentActivity</c>get current activity of unity app
    /// </summary>
    /// <returns>AndroidJavaObject android activity java object</returns>
    AndroidJavaObject getCurrentActivity()
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // UnityPlayer.currentActivity is the Activity hosting the Unity player; it is passed to
        // initConnection and unInit.
        return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// method <c>initConnection</c>init dfx det environment
    /// </summary>
    /// <param name="androidJavaObject">AndroidJavaObject android activity java object</param>
    void initConnection(AndroidJavaObject androidJavaObject) {
        EVDELIALogCore.LOGI(TAG, "initConnection");
        if(javaPlayer != null)
        {
           javaPlayer.Call("initConnection",androidJavaObject);
        }
    }

    /// <summary>
    /// method <c>unInit</c>close dfx det env
    /// </summary>
    /// <param name="androidJavaObject">AndroidJavaObject android activity java object</param>
    void unInit(AndroidJavaObject androidJavaObject) {
        EVDELIALogCore.LOGI(TAG, "unInit");
        if(javaPlayer != null)
        {
           javaPlayer.Call("unInit",androidJavaObject);
        }
    }

    /// <summary>
    /// method <c>RegisterJsonCallback</c>register dfx callback
    /// </summary>
    void RegisterJsonCallback() {
        EVDELIALogCore.LOGI(TAG, "RegisterJsonCallback");
        if(_listenerInstance == null)
        {
           _listenerInstance = new VRUnityListener();
        }
        if(javaPlayer != null)
        {
           javaPlayer.Call("registerJsonCallback", _listenerInstance);
        }
        else
        {
           EVDELIALogCore.LOGI(TAG, "java player is null");
        }
    }

    /// <summary>
    /// method <c>UnregisterJsonCallback</c>unregister dfx callback
    /// </summary>
    void UnregisterJsonCallback() {
        EVDELIALogCore.LOGI(TAG, "UnregisterJsonCallback");
        if(javaPlayer != null)
        {
           // Passing null in place of the listener detaches the callback.
           javaPlayer.Call("registerJsonCallback", null);
        }
        else
        {
           EVDELIALogCore.LOGI(TAG, "java player is null");
        }
    }

    /// <summary>
    /// method <c>OnApplicationPause</c>control call when application need pause
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        // true means the app is going to the background, so the listener is detached; false
        // re-registers the cached listener.
        if (pauseStatus)
        {
            UnregisterJsonCallback();
        }
        else
        {
            RegisterJsonCallback();
        }

    }

    /// <summary>
    /// method <c>OnDestroy</c>app destroy
    /// </summary>
    void OnDestroy()
    {
        AndroidJavaObject curtivity = getCurrentActivity();
        unInit(curtivity);
    }



    /// <summary>
    /// method <c>GetAllGameObjects</c> get All GameObject info
    /// </summary>
    public static string getAllGameObjects()
    {
        try
        {
            // unityScene collects root transforms. By default FindObjectsOfType returns only
            // active objects, so roots are reached through active leaves.
            List<Transform> unityScene = new List<Transform>();
            Transform[] objs = FindObjectsOfType<Transform>();
            List<Transform> lastObjs = new List<Transform>();
            // Leaves are transforms with no children; every active transform lies on some path
            // from a leaf up to its root.
            for(int i = 0;i < objs.Length;i++)
            {
                if(objs[i].childCount == 0)
                {
                    lastObjs.Add(objs[i]);
                }
            }
            Dictionary<Transform, bool> map = new Dictionary<Transform, bool>();
            for (int i = 0; i < lastObjs.Count; i++)
            {
                var obj = lastObjs[i];
                // Climbs from each leaf toward its root, marking visited transforms, and stops at
                // the first one already seen, so each root is added once. Example: leaves A and B
                // under parent P, which sits under root R. A marks A, P and R and adds R; B marks
                // B and then stops at P.
                while(!map.ContainsKey(obj))
                {
                    map.Add(obj, true);
                    if(obj.parent == null)
                    {
                        unityScene.Add(obj);
                        break;
                    }
                    obj = obj.parent;
                }
            }
            SceneInfo sceneInfo = new SceneInfo();
            sceneInfo.GameObjects = new List<ItemInfo>();
            // Roots that getChild rejects as inactive return null and are left out.
            for (int i = 0; i < unityScene.Count; i++)
            {
                ItemInfo itemInfo = getChild(unityScene[i]);
                if(itemInfo != null)
                {
                    sceneInfo.GameObjects.Add(itemInfo);
                }
            }
            // JsonUtility writes child as a quoted, escaped string. This chain turns "[ and ]"
            // back into a raw array, unescapes \" to ", and drops the empty child fields written
            // for leaves whose child is null. Example: "child":"[{\"name\":\"A\"}]" becomes
            // "child":[{"name":"A"}].
            return JsonUtility.ToJson(sceneInfo).Replace("\"[","[").Replace("]\"","]").Replace("\\\"","\"").Replace(",\"child\":\"\"","");


        }catch(Exception e)
        {
            EVDELIALogCore.LOGE(TAG,e.Message);
            EVDELIALogCore.LOGE(TAG,e.StackTrace);
            // Any exception yields the literal "fail" instead of JSON.
            return "fail";
        }
    }

    public static string getHandlerHit(string key)
    {
        try
        {
            // Null and empty keys are handled differently. Null returns a plain message. An empty
            // key, which the listener produces for a bare "getHandlerHit", targets
            // "RightController".
            if(key == null)
            {
                return "key is null";
            }
            GameObject go = null;
            if(!("").Equals(key))
            {
               go = GameObject.Find(key);
            }
            else
            {
               go= GameObject.Find("RightController");
            }
            // A failed lookup or a miss returns an ErrorInfo JSON object with an error field.
            if(go == null)
            {
               return JsonUtility.ToJson(new ErrorInfo{ error = "handler not found"});
            }
            RaycastHit hit;
            Transform ray=go.transform;
            // Casts from the object's position along its local forward axis, expressed in world
            // space, with no distance limit or layer filter. The hit transform goes through
            // writeJson alone, so its children are not included.
            if (Physics.Raycast(ray.position, ray.TransformDirection(Vector3.forward), out hit))
            {
                ItemInfo writeObj=writeJson(hit.transform);
                return JsonUtility.ToJson(writeObj);
            }
            return JsonUtility.ToJson(new ErrorInfo{ error = "object not hit"});
        }catch(Exception e)
        {
            EVDELIALogCore.LOGE(TAG,e.Message);
            EVDELIALogCore.LOGE(TAG,e.StackTrace);
            return "fail";
        }
    }

    /// <summary>
    /// method <c>getChild</c>for-each all child GameObject
    /// </summary>
    /// <param name="go">Transform the parent object</param>
    internal static ItemInfo getChild(Transform go)
    {
        // Null or inactive transforms return null, which prunes the whole subtree under an
        // inactive object.
        if (go == null)
        {
            return null;
        }
        if (!go.gameObject.activeInHierarchy)
        {
            return null;
        }
        // Each serialized object is registered with the manager under its instance ID, the same
        // value written to instanceID, so getGameObject can fetch it later.
        EVDELIAGameObjectManager.getManagerInstance().addGameObject(go.gameObject);
        ItemInfo itemInfo = writeJson(go);
        // Leaves keep child null; it serializes as an empty string, which the Replace chain
        // removes.
        if (go.childCount == 0)
        {
            return itemInfo;
        }
        List<ItemInfo> childList = new List<ItemInfo>();
        for (int i = 0; i < go.childCount; i++)
        {
            ItemInfo child = getChild(go.GetChild(i));
            if(child != null)
            {
                childList.Add(child);
            }
        }

        // Builds child as JSON array text from each child's post-processed JSON. If every child is
        // inactive, the result is "[]".
        itemInfo.child="[";
        foreach(ItemInfo each in childList)
        {
            itemInfo.child += JsonUtility.ToJson(each).Replace("\"[","[").Replace("]\"","]").Replace("\\\"","\"").Replace(",\"child\":\"\"","");
            // IndexOf finds each element by reference, since ItemInfo does not override Equals.
            // The comma therefore follows every item except the last; for example, three children
            // give [a,b,c].
            if(childList.IndexOf(each) != childList.Count -1)
            {
               itemInfo.child += ",";
            }
        }
        itemInfo.child +="]";
        return itemInfo;
    }

    /// <summary>
    /// method <c>writeJson</c>write GameObject object from Transform using UI
    /// </summary>
    /// <param name="go">Transform the GameObject object</param>
    internal static ItemInfo writeJson(Transform go)
    {
        if (go == null)
        {
            return null;
        }
        ItemInfo itemInfo = null;
        // A Text component makes this a TextItemInfo carrying text, local scale and font size.
        Text text = go.GetComponents<Text>().FirstOrDefault();
        if (text != null)
        {
            itemInfo = new TextItemInfo();
            ((TextItemInfo)itemInfo).text = text.text;
            ((TextItemInfo)itemInfo).scale = vector2String(go.gameObject.transform.localScale);
            ((TextItemInfo)itemInfo).fontSize = text.fontSize;
        }

        // Image is checked after Text and replaces any TextItemInfo, so an object with both is
        // reported only as an image, named by its main texture.
        Image image = go.GetComponents<Image>().FirstOrDefault();
        if (image != null)
        {
            itemInfo = new ImageItemInfo();
            ((ImageItemInfo)itemInfo).image = image.mainTexture.name;
        }

        // Objects with neither component get a plain ItemInfo.
        if (itemInfo == null)
        {
            itemInfo = new ItemInfo();
        }
        itemInfo.name = go.name;
        itemInfo.instanceID = go.gameObject.GetInstanceID().ToString();
        itemInfo.layer = go.gameObject.layer.ToString();
        Vector3 vec3 = new Vector3();
        // Layer 5 is Unity's built-in UI layer. On it, the reported position is the rect's
        // world-space center from getUIPositionVector3; on other layers it is the transform
        // position.
        if (go.gameObject.layer == 5)  {
            vec3 = getUIPositionVector3(go.gameObject);
        }else  {
            vec3 = go.position;
        }
        itemInfo.position = vector2String(vec3);
        Quaternion quaternion = go.gameObject.transform.rotation;
        // quaternion lists x,y,z,w with default float formatting. rotation below lists w,x,y,z to
        // three decimals. Both come from the same world rotation.
        itemInfo.quaternion = "(" + quaternion.x + "," + quaternion.y + "," + quaternion.z + "," + quaternion.w + ")";

        // screenPos projects the same point used for position, so UI elements report the screen
        // point of their center.
        itemInfo.screenPos = vector2String(world2ScreenPos(vec3));
        itemInfo.rotation = vector2String(go.rotation);
        itemInfo.visible = go.gameObject.activeInHierarchy.ToString();
        // visible and collider hold bool.ToString results, "True" or "False".
        itemInfo.collider = hasCollider(go.gameObject).ToString();
        return itemInfo;
    }

    /// <summary>
    /// Takes the offset from the pivot to the rect's center in local space and converts it to world
    /// space. Example: pivot (0,0), width 100 and height 50 give local (50,25). A centered pivot
    /// (0.5,0.5) gives (0,0), which is the transform position.
    /// </summary>
    internal static Vector3 getUIPositionVector3(GameObject go) {
        if (go == null)
        {
            return new Vector3();
        }
        // If reading the RectTransform throws, falls back to the plain transform position.
        try {
            float pivotX = go.GetComponent<RectTransform>().pivot.x;
            float pivotY = go.GetComponent<RectTransform>().pivot.y;
            float width = go.GetComponent<RectTransform>().rect.width;
            float height = go.GetComponent<RectTransform>().rect.height;
            Vector3 pos3 = go.transform.TransformPoint((0.5f - pivotX) * width, (0.5f - pivotY) * height, 0.0f);
            return pos3;
        }catch(Exception)
        {
            return go.transform.position;
        }
    }

    /// <summary>
    /// method <c>vector2String</c>convert Vector2 to string
    /// </summary>
    /// <param name="vec">Vector2 to convert</param>
    internal static string vector2String(Vector2 vec)
    {
        // N3 gives three decimals plus the current culture's group separators; for example, 1234.5
        // prints as 1,234.500 under en-US.
        String str = String.Format("({0:N3},{1:N3})", vec.x, vec.y);
        return str;
    }
    /// <summary>
    /// method <c>vector2String</c>convert Vector3 to string
    /// </summary>
    /// <param name="vec">Vector3 to convert</param>
    internal static string vector2String(Vector3 vec)
    {
        String str = String.Format("({0:N3},{1:N3},{2:N3})",vec.x,vec.y,vec.z);
        return str;
    }
    /// <summary>
    /// method <c>vector2String</c>convert Quaternion to string
    /// </summary>
    /// <param name="qua">Quaternion to convert</param>
    internal static string vector2String(Quaternion qua)
    {
        // Components are ordered w,x,y,z, unlike the x,y,z,w used for ItemInfo.quaternion.
        String str = String.Format("({0:N3},{1:N3},{2:N3},{3:N3})", qua.w, qua.x, qua.y, qua.z);
        return str;
    }
    /// <summary>
    /// method <c>world2ScreenPos</c>convert world position to screen position
    /// </summary>
    /// <param name="pos">Vector3 to convert</param>
    internal static Vector2 world2ScreenPos(Vector3 pos)
    {
        // Re-finds the cameras while any of the three is null. When only the pair or only the
        // single camera exists, this lookup runs on every call.
        if(leftCamera == null || rightCamera == null || singleCamera == null)
        {
            GameObject leftCameraGoj =GameObject.Find("Left Camera");
            GameObject rightCameraGoj =GameObject.Find("Right Camera");
            GameObject singleCameraGoj =GameObject.Find("Single Camera");
            if(leftCameraGoj != null)
            {
               leftCamera=leftCameraGoj.GetComponent<Camera>();
            }
            if(rightCameraGoj != null)
            {
               rightCamera=rightCameraGoj.GetComponent<Camera>();
            }
            if(singleCameraGoj != null)
            {
               singleCamera=singleCameraGoj.GetComponent<Camera>();
            }
        }
        // With both eyes present, the result is their average; for example, left x 400 and right x
        // 600 give 500. Assigning to Vector2 drops the depth component.
        if (leftCamera != null && rightCamera != null)
        {
            Vector2 leftPos = leftCamera.WorldToScreenPoint(pos);
            Vector2 rightPos = rightCamera.WorldToScreenPoint(pos);
            leftPos.x = (leftPos.x + rightPos.x) / 2;
            leftPos.y = (leftPos.y + rightPos.y) / 2;
            return leftPos;
        }
        else if(singleCamera != null)
        {
            return singleCamera.WorldToScreenPoint(pos);
        }else
        {
            EVDELIALogCore.LOGE(TAG, "world2ScreenPos camera null");
            // With no camera found, the result is (0,0).
            return new Vector2();
        }
    }


    internal static bool hasCollider(GameObject obj)
    {

        // Enabled 3D colliders are checked first, then enabled 2D ones. An object with no
        // colliders, or only disabled ones, returns false.
        Collider[] list = obj.GetComponents<Collider>();

        bool has = list.Any(c => c.enabled == true);
        if (has)
            return has;

        Collider2D[] list2 = obj.GetComponents<Collider2D>();
        has = list2.Any(c2 => c2.enabled == true);
        return has;
    }



    /// <summary>
    /// Java proxy for the callback interface named in the base call. The Java side invokes getJson
    /// by name with a request key.
    /// </summary>
    private class VRUnityListener : AndroidJavaProxy
    {

        public VRUnityListener() : base("com.galvorio.dfx.RegisterCallback")
        {

        }

        string getJson(string key)
        {
            try
            {
                // Sets the flag and busy-waits until Update has written allString and cleared the
                // flag. The result is then taken, and the buffer is reset to null for the next
                // request.
                if(key.StartsWith("getAllGameObjects"))
                {
                    getAll = true;
                    do
                    {
                    }while(getAll);
                    String temp=allString;
                    allString=null;
                    EVDELIALogCore.LOGI(TAG,"allGobj:"+temp);
                    return temp;
                }

                if(key.StartsWith("getHandlerHit"))
                {
                    // The name is the key with its prefix and every space removed; for example,
                    // "getHandlerHit Left Hand" becomes "LeftHand". An empty name means
                    // RightController.
                    hitString = key.Replace("getHandlerHit","").Replace(" ","");
                    getHit = true;
                    do
                    {
                    }while(getHit);
                    String temp=hitString;
                    hitString=null;
                    EVDELIALogCore.LOGI(TAG,"handlerHit:"+temp);
                    return temp;
                }
                // Keys with neither prefix get an empty string, as do exceptions caught below.
                return "";
            }catch(Exception e)
            {
                EVDELIALogCore.LOGE(TAG,e.Message);
                EVDELIALogCore.LOGE(TAG,e.StackTrace);
                return "";
            }
        }
    }
}
/// <summary>
/// Serialized per object by JsonUtility. Every field is a string, so values arrive preformatted.
/// </summary>
[System.Serializable]
public class ItemInfo
{
    public string name;
    public string instanceID;
    public string layer;
    public string position;
    public string quaternion;
    public string screenPos;
    public string rotation;
    public string visible;
    public string collider;
    /// <summary>
    /// Holds prebuilt JSON array text for the children, which the Replace chain splices in as a raw
    /// array; stays null for leaves.
    /// </summary>
    public string child;
}

[System.Serializable]
public class TextItemInfo : ItemInfo
{
    public string text;
    public string scale;
    public int fontSize;
}

[System.Serializable]
public class ImageItemInfo : ItemInfo
{
    /// <summary>
    /// Name of the Image's mainTexture.
    /// </summary>
    public string image;
}

[System.Serializable]
public class SceneInfo
{
    /// <summary>
    /// One entry per active root, each nesting its children through child.
    /// </summary>
    public List<ItemInfo> GameObjects;
}

[System.Serializable]
public class ErrorInfo
{
    /// <summary>
    /// Message such as "handler not found" or "object not hit".
    /// </summary>
    public string error;
}
