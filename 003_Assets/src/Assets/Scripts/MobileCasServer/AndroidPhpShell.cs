/*
 * Sends a JSON POST through the Android native layer. PostJson sets the headers, serializes the
 * JsonData and hands a new AndroidHttpResponseCallback to the Java side. Java later calls
 * onResponse or onFailure, which store the outcome on the proxy and pass the string to the
 * caller's delegate.
 */
using PriteTo.StanderMobile.AndroidInterface;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class AndroidPhpShell :MonoSingleton<AndroidPhpShell> {
    void Start () {
		
	}
	
	
	void Update () {
		
	}

    public static void PostJson(string serverUrl,JsonData postJson, AndroidHttpResponseCallback.OnResponseDelegate actionResult,Dictionary<string, string> dicList)
    {
        AndroidHttpResponseCallback responseCallback = new AndroidHttpResponseCallback();
        AndroidInterface.PutHeader(dicList);
        Debug.Log("======:" + (dicList != null ? string.Join(",", new List<string>(dicList.Keys).ToArray()) : string.Empty));
        string jsonDic = JsonMapper.ToJson(postJson);
        Debug.Log("++++++"+jsonDic);
        AndroidInterface.PostJson(serverUrl, jsonDic, responseCallback);
        // The caller's delegate is attached to this call's own proxy, so each request reports only
        // to its own handler.
        responseCallback.OnResponseDlgt += actionResult;
    }
}
public class AndroidHttpResponseCallback : AndroidJavaProxy {
    public delegate void OnResponseDelegate(string data);
    public OnResponseDelegate OnResponseDlgt;


    public bool m_isGetResponse;
    public bool m_isSuccess;
    public string m_responseStr;

    /// <summary>
    /// This string names the Java interface the proxy implements, and Java reaches onFailure and
    /// onResponse by these exact names.
    /// </summary>
    public AndroidHttpResponseCallback() : base("com.priteto.utils.http_callback.HttpResponseCallback") {
    }
    public void onFailure(string error) {
        Debug.Log(error);
        m_isGetResponse = true;
        m_isSuccess = false;
        m_responseStr = error;

        if (OnResponseDlgt != null) {
            // Errors reach the same delegate as successful results, so a handler that must tell
            // them apart has to read m_isSuccess.
            OnResponseDlgt(error);
        }
    }

    public void onResponse(string result) {
        Debug.Log("android返回结果：" + result);
        m_isGetResponse = true;
        m_isSuccess = true;
        m_responseStr = result;
        if (OnResponseDlgt != null) {
            OnResponseDlgt(result);
        }
    }
}
