using UnityEngine.Networking;

namespace Network
{
    public delegate void CallBack();
    public delegate void CallBack<T>(T data);
    public delegate void CallBack<T1, T2>(T1 a, T2 b);
    public delegate void ErrorCallBack(string errorHint);
    public delegate void RequestHandler(UnityWebRequest www);

    // The kinds of content, numbered as the server's related_type.
    public enum DataType
    {
        video = 1,
        game = 2,
        app = 3,
        live = 4
    }
}

namespace App
{
    public static class ApplicationConstants
    {
        // Whether the video files are on OSS storage (their URLs are played directly), set from the server's answer.
        public static bool VideoStorageOssFlag;
    }
}
