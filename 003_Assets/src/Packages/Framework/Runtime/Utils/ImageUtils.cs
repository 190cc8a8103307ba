/*
 * Puts images into RawImages in two steps: a placeholder goes in at once, then the real texture
 * from Resources or over HTTP. Each image keeps at most one downloaded texture in a static
 * dictionary. The earlier texture is destroyed when a new one arrives, and entries whose image was
 * destroyed are purged on each successful download. LoadImage runs the coroutine on ImageRecycler,
 * a lazily made object kept across scene loads, so a load outlives the page that asked for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Utils.Image
{
    // Images of the content: "resource://path" from Resources, a URL from the web, an image id from the server's files.
    public static class ImageUtils
    {
        private const string ResourcePrefix = "resource://";
        private const string DefaultImage = "Image/Main/default_img";
        private static readonly Dictionary<RawImage, Texture> DownloadedTextures = new Dictionary<RawImage, Texture>();

        public static string GetImageUrl(string idOrUrl)
        {
            // Null or empty gives "", and full URLs and resource paths pass through unchanged. Any
            // other value counts as a file id: "abc" becomes SERVER_URL +
            // "/customer-consumer/v1/files/abc".
            if (string.IsNullOrEmpty(idOrUrl) || idOrUrl.StartsWith("http") || idOrUrl.StartsWith(ResourcePrefix)) return idOrUrl ?? "";
            return $"{Network.UrlConstants.SERVER_URL}/customer-consumer/v1/files/{idOrUrl}";
        }

        public static IEnumerator SetImage(RawImage image, string url, Texture defaultTexture) => SetImage(image, url, -1, -1, defaultTexture);

        public static IEnumerator SetImage(RawImage image, string url, int width = -1, int height = -1, Texture defaultAvatar = null)
        {
            // The placeholder goes in before any waiting, so the image never keeps showing an
            // older picture while a download runs.
            if (defaultAvatar != null) image.texture = defaultAvatar;
            else SetDefaultImg(image);
            if (string.IsNullOrEmpty(url)) yield break;
            if (url.StartsWith(ResourcePrefix))
            {
                image.texture = Resources.Load<Texture>(url.Substring(ResourcePrefix.Length));
                yield break;
            }
            using (var www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();
                // On a failed request the placeholder stays. The image may also have been
                // destroyed while the request ran, which Unity's null check catches.
                if (string.IsNullOrEmpty(www.error) && image != null)
                {
                    // Destroyed RawImages compare equal to null under Unity's ==. The keys are
                    // copied with ToList because removing entries while enumerating would throw.
                    foreach (var gone in DownloadedTextures.Keys.Where(key => key == null).ToList())
                    {
                        Object.Destroy(DownloadedTextures[gone]);
                        DownloadedTextures.Remove(gone);
                    }
                    // Only textures this class downloaded are destroyed; placeholders and
                    // Resources textures are never stored here.
                    if (DownloadedTextures.TryGetValue(image, out var previous) && previous != null) Object.Destroy(previous);
                    image.texture = DownloadedTextures[image] = DownloadHandlerTexture.GetContent(www);
                }
            }
        }

        public static void SetDefaultImg(RawImage image, bool keepRatio = false)
        {
            // Without keepRatio, the uvRect is reset to show the whole texture.
            if (!keepRatio) image.uvRect = new Rect(0, 0, 1, 1);
            image.texture = Resources.Load<Texture>(DefaultImage);
        }

        public static void LoadImage(RawImage image, string url, int width, int height, Texture defaultTexture, bool keepRatio)
        {
            ImageRecycler.GetInstance().StartCoroutine(SetImage(image, url, width, height, defaultTexture));
        }
    }
}

// The object that runs image loads and other tasks that outlive a page; kept across scenes.
public class ImageRecycler : MonoBehaviour
{
    private static ImageRecycler _instance;

    public static ImageRecycler GetInstance()
    {
        // The object is recreated after it has been destroyed, because Unity's == treats a
        // destroyed object as null.
        if (_instance == null)
        {
            var go = new GameObject("ImageRecycler");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<ImageRecycler>();
        }
        return _instance;
    }
}

// Runs coroutines for code that has no object of its own; kept across scenes.
public class Loom : MonoBehaviour
{
    private static Loom _current;

    public static Loom Current
    {
        get
        {
            Initialize();
            return _current;
        }
    }

    /// <summary>
    /// This call can be repeated safely, and Current calls it, so the first use creates the object.
    /// </summary>
    public static void Initialize()
    {
        if (_current != null) return;
        var go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        _current = go.AddComponent<Loom>();
    }
}
