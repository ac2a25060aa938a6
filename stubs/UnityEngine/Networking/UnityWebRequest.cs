// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP on a background task, finished on the main thread
// at the start of a frame; host names are mapped onto loopback (GAME_HOST_MAP, HostMap) and outside addresses refused.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public static readonly Dictionary<string, string> HostMap = ReadHostMap(Environment.GetEnvironmentVariable("GAME_HOST_MAP"));
        /// <summary>
        /// Redirects are not followed here, so a 3xx response comes back as it is; Unity follows
        /// redirects by default, up to its redirectLimit of 32.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile bool disposed;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler) : this(url, method) { this.downloadHandler = downloadHandler; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer()); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer());
            request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            return request;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var target = Resolve(url, out string host, out string refusal);
            if (target == null)
            {
                Engine.NextFrame(() => Finish(0, null, refusal, true));
                return operation;
            }
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            message.Headers.Host = host;
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            Interlocked.Increment(ref Engine.pendingIO);
            Task.Run(() => Send(message));
            return operation;
        }

        async Task Send(HttpRequestMessage message)
        {
            long code = 0;
            byte[] body = null;
            string failure = null;
            bool network = false;
            try
            {
                using (var response = await client.SendAsync(message, cancel.Token))
                {
                    code = (long)response.StatusCode;
                    body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (code >= 400) failure = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                network = true;
                failure = disposed ? "Request aborted" : "Request timeout";
            }
            catch (Exception)
            {
                network = true;
                failure = "Cannot connect to destination host";
            }
            Engine.NextFrame(() => Finish(code, body, failure, network));
            Interlocked.Decrement(ref Engine.pendingIO);
        }

        void Finish(long code, byte[] body, string failure, bool network)
        {
            responseCode = code;
            error = failure;
            isNetworkError = network;
            isHttpError = !network && failure != null;
            if (downloadHandler != null && body != null) downloadHandler.data = body;
            isDone = true;
            operation.Complete();
        }

        static Uri Resolve(string url, out string host, out string refusal)
        {
            host = refusal = null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                refusal = "Malformed URL";
                return null;
            }
            host = uri.Authority;
            string mapped;
            lock (HostMap) HostMap.TryGetValue(uri.Host, out mapped);
            if (mapped != null && Uri.TryCreate("http://" + mapped, UriKind.Absolute, out var to))
                uri = new UriBuilder(uri) { Scheme = "http", Host = to.Host, Port = to.Port }.Uri;
            // A host that is not loopback, or not mapped onto it, is refused and finishes as a
            // network error without being sent; Unity connects to any host.
            bool loopback = uri.Host == "localhost" || (IPAddress.TryParse(uri.DnsSafeHost, out var ip) && IPAddress.IsLoopback(ip));
            if (loopback) return uri;
            refusal = "Cannot connect to destination host: " + host + " is not mapped onto loopback (GAME_HOST_MAP or UnityWebRequest.HostMap), and traffic to outside addresses is refused";
            return null;
        }

        static Dictionary<string, string> ReadHostMap(string setting)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in (setting ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0) map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
            }
            return map;
        }

        public void Dispose()
        {
            disposed = true;
            cancel.Cancel();
        }
    }

    public partial class UploadHandler
    {
        public byte[] data { get; internal set; }
        public string contentType { get; set; }
    }

    public sealed partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
