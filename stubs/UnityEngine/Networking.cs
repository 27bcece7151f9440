// Stand-in for UnityEngine (Unity engine): UnityEngine.Networking.UnityWebRequest with real HTTP through
// HttpClient; completion is delivered on the main thread in the next frame step after the reply arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        internal string uri;
        public DownloadHandlerAudioClip(string uri, AudioType audioType) { this.uri = uri; }
        /// <summary>
        /// The clip here holds only a name taken from the URL path and no decoded audio, unlike
        /// Unity, which builds the clip from the downloaded bytes.
        /// </summary>
        public AudioClip audioClip => isDone ? new AudioClip { name = System.IO.Path.GetFileNameWithoutExtension(new Uri(uri).AbsolutePath) } : null;
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient();
        static readonly List<(UnityWebRequestAsyncOperation op, Task<HttpResponseMessage> task)> pending = new List<(UnityWebRequestAsyncOperation, Task<HttpResponseMessage>)>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url, method = kHttpVerbGET;
        /// <summary>
        /// The timeout is never applied to the request, unlike Unity, which aborts a request that
        /// runs longer than this many seconds.
        /// </summary>
        public int timeout;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        Dictionary<string, string> responseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) { msg.Content ??= new ByteArrayContent(new byte[0]); msg.Content.Headers.Remove(h.Key); msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
            Task<HttpResponseMessage> task;
            try { task = client.SendAsync(msg); }
            catch (Exception e) { task = Task.FromException<HttpResponseMessage>(e); }
            lock (pending) pending.Add((op, task));
            return op;
        }

        /// <summary>
        /// Called once per frame: finishes the requests whose reply has arrived. Frames run faster
        /// than real time here, so a frame first waits (up to 10 s) for the replies in flight: a
        /// reply reaches the game in the frame after its request, however fast the frames go.
        /// </summary>
        internal static void Poll()
        {
            Task[] inFlight;
            lock (pending) inFlight = pending.Select(p => (Task) p.task).ToArray();
            try { Task.WaitAll(inFlight, TimeSpan.FromSeconds(10)); }
            catch (AggregateException) { }
            List<(UnityWebRequestAsyncOperation op, Task<HttpResponseMessage> task)> done;
            lock (pending) { done = pending.FindAll(p => p.task.IsCompleted); pending.RemoveAll(p => p.task.IsCompleted); }
            foreach (var (op, task) in done)
            {
                op.webRequest.Complete(task);
                // The engine logs a completion callback's exception and goes on.
                try { op.Finish(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset() { lock (pending) pending.Clear(); }

        void Complete(Task<HttpResponseMessage> task)
        {
            isDone = true;
            if (task.IsFaulted || task.IsCanceled)
            {
                result = Result.ConnectionError;
                error = task.Exception?.GetBaseException().Message ?? "Request timeout";
                return;
            }
            var r = task.Result;
            responseCode = (long)r.StatusCode;
            responseHeaders = new Dictionary<string, string>();
            // Only the message headers are copied, not those HttpClient keeps on the content (such
            // as Content-Type), so GetResponseHeader gives null for them, unlike Unity, which
            // returns every response header.
            foreach (var h in r.Headers) responseHeaders[h.Key] = string.Join(",", h.Value);
            var body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (downloadHandler != null) { downloadHandler.data = body; downloadHandler.isDone = true; }
            if (r.IsSuccessStatusCode) result = Result.Success;
            else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + r.ReasonPhrase; }
        }

        /// <summary>
        /// Abort does nothing in this stub, unlike Unity, which stops the request so that it
        /// finishes with an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
