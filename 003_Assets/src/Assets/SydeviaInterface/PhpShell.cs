/*
 * Sends HTTP requests through UnityWebRequest, each as a coroutine on this singleton. The public
 * methods build the request, then Send adds any extra headers and waits for the response. Send
 * logs a warning on network or HTTP errors and then calls the callback, which gets the request
 * whether or not it failed. Textures take the same path, but are first looked up in
 * ImageCacheManager and stored there after a successful load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

// The OLD program's HTTP helper: each request runs as a coroutine and hands the finished request to its callback.
public class PhpShell : MonoSingleton<PhpShell>
{
    // GET; the JsonData's fields go into the query string.
    public void Get(string url, Action<UnityWebRequest> onDone, JsonData data)
    {
        Get(url, onDone, null, data);
    }

    public void Get(string url, Action<UnityWebRequest> onDone, Dictionary<string, string> headers, JsonData data = null)
    {
        if (data != null)
        {
            List<string> query = new List<string>();
            // The LitJson data is parsed again with Newtonsoft to walk its top-level fields, and
            // each name and value is escaped. For example, {"id":5,"q":"a b"} gives id=5&q=a%20b.
            foreach (var field in Newtonsoft.Json.Linq.JObject.Parse(data.ToJson()).Properties())
            {
                query.Add(Uri.EscapeDataString(field.Name) + "=" + Uri.EscapeDataString(field.Value.ToString()));
            }
            // Appends with & when the URL already has a query, otherwise starts one with ?.
            url += (url.Contains("?") ? "&" : "?") + string.Join("&", query);
        }
        StartCoroutine(Send(UnityWebRequest.Get(url), onDone, headers));
    }

    public void PostJson(string url, JsonData data, Action<UnityWebRequest> onDone = null, Dictionary<string, string> headers = null)
    {
        PostJsonStr(url, data == null ? null : data.ToJson(), onDone, headers);
    }

    public void PostJsonStr(string url, string json, Action<UnityWebRequest> onDone, Dictionary<string, string> headers)
    {
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        // With null JSON the POST goes out with no body, though it is still marked as JSON.
        if (json != null)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        }
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        StartCoroutine(Send(request, onDone, headers));
    }

    public void Post(string url, List<IMultipartFormSection> form, Action<UnityWebRequest> onDone)
    {
        StartCoroutine(Send(UnityWebRequest.Post(url, form), onDone, null));
    }

    // Images are kept in ImageCacheManager by URL; a failed load hands on null.
    public void GetTexture(string url, Action<Texture2D> onDone, int id)
    {
        GetTexture(url, (texture, i) => onDone(texture), id);
    }

    public void GetTexture(string url, Action<Texture2D, int> onDone, int id)
    {
        Texture2D cached = ImageCacheManager.GetCacheImage(url);
        // A cache hit calls back at once, before GetTexture returns. A miss calls back later, from
        // the coroutine.
        if (cached != null)
        {
            onDone(cached, id);
            return;
        }
        StartCoroutine(Send(UnityWebRequestTexture.GetTexture(url), request =>
        {
            // A failed load gives null, and only loaded textures are cached, so a URL that failed
            // is requested again next time.
            Texture2D texture = request.isNetworkError || request.isHttpError ? null : DownloadHandlerTexture.GetContent(request);
            if (texture != null)
            {
                ImageCacheManager.SaveCacheImage(url, texture);
            }
            onDone(texture, id);
        }, null));
    }

    private IEnumerator Send(UnityWebRequest request, Action<UnityWebRequest> onDone, Dictionary<string, string> headers)
    {
        if (headers != null)
        {
            foreach (KeyValuePair<string, string> header in headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
        }
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogWarning("PhpShell " + request.url + ": " + request.error);
        }
        if (onDone != null)
        {
            onDone(request);
        }
        // The request is disposed right after the callback returns, so a callback must read the
        // request's text, data or error before it returns.
        request.Dispose();
    }
}
