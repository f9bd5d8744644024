// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest over HttpClient).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        /// <summary>
        /// Always decodes as UTF-8, while Unity's DownloadHandler takes the charset from the
        /// response's Content-Type header and falls back to UTF-8 only when none is given.
        /// </summary>
        public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        internal virtual void Received(byte[] body) => bytes = body;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D tex;

        public Texture2D texture => tex;

        internal override void Received(byte[] body)
        {
            base.Received(body);
            var t = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            if (t.LoadImage(body)) tex = t;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Finish() => base.Complete();
        internal override void Complete() { }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly string url;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool sent;

        public UnityWebRequest(string url) => this.url = url;

        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isHttpError => result == Result.ProtocolError;
        public bool isNetworkError => result == Result.ConnectionError;

        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent");
            sent = true;
            var op = new UnityWebRequestAsyncOperation();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            // Every request is sent as a plain GET, whereas Unity's UnityWebRequest also supports
            // other methods, uploads and custom request headers.
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.GetAsync(url, cancel.Token).ConfigureAwait(false);
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    responseCode = (int)response.StatusCode;
                    downloadHandler?.Received(body);
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (OperationCanceledException)
                {
                    result = Result.ConnectionError;
                    error = "Request timeout";
                }
                catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is System.IO.IOException)
                {
                    result = Result.ConnectionError;
                    error = e.InnerException?.Message ?? e.Message;
                }
                finally
                {
                    // Completion is signalled from a thread-pool thread here, while Unity
                    // completes web request operations on the main thread.
                    op.Finish();
                }
            });
            return op;
        }

        public void Dispose() => cancel.Cancel();
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }
}
