// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest and its handlers) and UnityEngine.WWW.
// Real HTTP through one shared HttpClient. Where the environment variable GAME_SERVER is set
// (e.g. http://127.0.0.1:5080) every request goes to it, keeping path and query, so no host the code names is called;
// where it is not set the device has no network and every request fails as a network error.
// The body is read on a background task; the request completes on the frame thread (EngineHost.Post).
// Network failure: isNetworkError, error text, responseCode 0. HTTP >= 400: isHttpError, error "HTTP/1.1 <code> <reason>",
// body still readable. Texture requests give a blank Texture2D.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpRequestOptionsKey<UnityWebRequest> OwnerKey = new HttpRequestOptionsKey<UnityWebRequest>("owner");
        static readonly HttpClient Client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (msg, cert, chain, errors) =>
                msg.Options.TryGetValue(OwnerKey, out var r) && r.certificateHandler != null
                    ? r.certificateHandler.Validate(cert.RawData)
                    : errors == System.Net.Security.SslPolicyErrors.None
        }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource _cts = new CancellationTokenSource();
        volatile float _progress;
        volatile bool _aborted;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public float downloadProgress => isDone ? 1f : _progress;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) =>
            new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Delete(string url) => new UnityWebRequest(url, "DELETE");

        public static UnityWebRequest Post(string url, Dictionary<string, string> formFields) =>
            Post(url, SerializeSimpleForm(formFields), "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
        {
            var boundary = Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            void Write(string s) { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
            foreach (var s in multipartFormSections)
            {
                Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{s.sectionName}\"" +
                      (s.fileName != null ? $"; filename=\"{s.fileName}\"" : "") +
                      $"\r\nContent-Type: {s.contentType ?? "text/plain; charset=utf-8"}\r\n\r\n");
                body.Write(s.sectionData, 0, s.sectionData.Length);
                Write("\r\n");
            }
            Write($"--{boundary}--\r\n");
            return Post(url, body.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        static UnityWebRequest Post(string url, byte[] body, string contentType) => new UnityWebRequest(url, "POST")
        {
            uploadHandler = new UploadHandlerRaw(body) { contentType = contentType },
            downloadHandler = new DownloadHandlerBuffer()
        };

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var parts = new List<string>();
            foreach (var kv in formFields) parts.Add(EscapeURL(kv.Key) + "=" + EscapeURL(kv.Value));
            return Encoding.UTF8.GetBytes(string.Join("&", parts));
        }

        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));

        public void SetRequestHeader(string name, string value) => _headers[name] = value;
        public string GetRequestHeader(string name) => _headers.TryGetValue(name, out var v) ? v : "";

        // Scheme, host and port of any URL are replaced by GAME_SERVER; without it the device has no network.
        static string Target(string url)
        {
            url = url.Trim();
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) throw new HttpRequestException("no network");
            var rest = Regex.Match(url, @"^(?:[A-Za-z][A-Za-z0-9+.-]*://)?[^/?#]*(.*)$", RegexOptions.Singleline).Groups[1].Value;
            return server.TrimEnd('/') + (rest.StartsWith("/") ? rest : "/" + rest);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling this a second time starts another send on the same object, and whichever
            // send completes last sets the result fields; Unity throws InvalidOperationException
            // when a request is sent twice.
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (timeout > 0) _cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            Task.Run(() => Run(op));
            return op;
        }

        async Task Run(UnityWebRequestAsyncOperation op)
        {
            long code = 0;
            string err = null;
            byte[] body = null;
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), Target(url));
                msg.Options.Set(OwnerKey, this);
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    var type = _headers.TryGetValue("Content-Type", out var t) ? t : uploadHandler.contentType ?? "application/octet-stream";
                    msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
                }
                foreach (var h in _headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, _cts.Token);
                var length = resp.Content.Headers.ContentLength ?? 0;
                using var stream = await resp.Content.ReadAsStreamAsync(_cts.Token);
                var mem = new MemoryStream();
                var buf = new byte[65536];
                int n;
                while ((n = await stream.ReadAsync(buf, _cts.Token)) > 0)
                {
                    mem.Write(buf, 0, n);
                    if (length > 0) _progress = Math.Min(1f, (float)mem.Length / length);
                }
                body = mem.ToArray();
                code = (long)resp.StatusCode;
                if (code >= 400) err = $"HTTP/1.1 {code} {resp.ReasonPhrase}";
                downloadHandler?.Receive(body);
            }
            catch (OperationCanceledException)
            {
                err = _aborted ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                err = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
                code = 0;
                body = null;
            }
            EngineHost.Post(() =>
            {
                responseCode = code;
                error = err;
                isNetworkError = err != null && code == 0;
                isHttpError = code >= 400;
                downloadHandler?.Complete(code > 0 && code < 400);
                isDone = true;
                op.Complete();
            });
        }

        public void Abort()
        {
            _aborted = true;
            if (!isDone) _cts.Cancel();
        }

        public void Dispose() => Abort();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        byte[] _data;
        public byte[] data => _data;
        public string text => _data == null || _data.Length == 0 ? "" : Encoding.UTF8.GetString(_data);
        // Called on the background task with the whole body.
        internal virtual void Receive(byte[] body) => _data = body;
        // Called on the frame thread when the request completes.
        internal virtual void Complete(bool success) { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string _path;
        // The file is written whole once the body is in, so an aborted request leaves none to remove.
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { _path = path; }

        /// <summary>
        /// Because the base data is never filled, data stays null and text is "" for a file
        /// download, whereas Unity's DownloadHandlerFile throws NotSupportedException on raw data
        /// access. The body of an HTTP error response is written to the file as well.
        /// </summary>
        internal override void Receive(byte[] body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllBytes(_path, body);
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Complete(bool success)
        {
            if (success) texture = new Texture2D(2, 2);
        }

        /// <summary>
        /// Gives null while the request is unfinished or after it failed, and throws
        /// InvalidCastException when the handler is of another kind; Unity's GetContent throws
        /// InvalidOperationException for an unfinished or failed request instead.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        internal bool Validate(byte[] certificateData) => ValidateCertificate(certificateData);
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data ?? "");
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType => "text/plain; charset=utf-8";
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public override bool keepWaiting => !_request.isDone;
        public bool isDone => _request.isDone;
        public string text => _request.isDone ? _request.downloadHandler.text : "";
        public byte[] bytes => _request.isDone ? _request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string error => _request.error;
    }
}
