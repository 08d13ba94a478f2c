// Stand-in for Unity's UnityWebRequest: a plain replacement written for this project, not Unity's
// code. It does real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Yielded from a coroutine, it holds the coroutine until the request has finished.</summary>
    public class UnityWebRequestAsyncOperation
    {
        readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) => this.task = task;

        public bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// This stub has no DataProcessingError, unlike Unity's Result, which includes it.
        /// </summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Send());

        async Task Send()
        {
            using HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            try
            {
                using HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                responseCode = (long)response.StatusCode;
                string body = await response.Content.ReadAsStringAsync();
                if (downloadHandler != null) downloadHandler.text = body;
                // A status of 400 or more is a protocol error; the body stays readable.
                if (responseCode >= 400) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                error = "Cannot connect to destination host";
                result = Result.ConnectionError;
            }
        }

        /// <summary>Cancels the request if it is still running.</summary>
        public void Dispose() => cancel.Cancel();
    }
}
