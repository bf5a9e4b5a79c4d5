// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest and its handlers), only what the hub's
// scripts and stubs/Davinci use. Not Unity's code: real HTTP through HttpClient, which keeps .NET's
// default proxy settings (http_proxy, no_proxy). A request runs in the background while frames go on;
// a coroutine sees it finish through isDone on the player's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        #region Variables
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient();
        private static readonly ConcurrentDictionary<UnityWebRequest, Task> inFlight = new ConcurrentDictionary<UnityWebRequest, Task>();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private long received, expected;
        private volatile bool done;

        private readonly string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        #endregion

        #region Methods
        public UnityWebRequest(string url) : this(url, "GET")
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, "DELETE");
        }

        public bool isDone
        {
            get { return done; }
        }

        public float downloadProgress
        {
            get { return done ? 1f : Interlocked.Read(ref expected) > 0 ? (float)Interlocked.Read(ref received) / Interlocked.Read(ref expected) : 0f; }
        }

        public void SetRequestHeader(string name, string value)
        {
            // Setting a header after SendWebRequest is accepted without complaint here, and the
            // header only reaches the server if Send has not yet read the headers. Unity instead
            // throws an InvalidOperationException once the request has been sent.
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling this again on the same request starts a second send that shares its buffers
            // and its result, whereas Unity throws an InvalidOperationException when a request is
            // sent twice.
            Task sending = Task.Run(Send);
            inFlight[this] = sending;
            sending.ContinueWith(_ => inFlight.TryRemove(this, out Task _));
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        /// <summary>
        /// Stand-in only, for a host that steps frames faster than real time: waits until the requests
        /// that are in flight have finished, or the time is up.
        /// </summary>
        public static void WaitForRequests(TimeSpan timeout)
        {
            Task.WaitAll(inFlight.Values.ToArray(), timeout);
        }

        private async Task Send()
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                        {
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                        }
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength ?? 0);
                MemoryStream body = new MemoryStream();
                using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                {
                    byte[] buffer = new byte[16384];
                    int count;
                    while ((count = await stream.ReadAsync(buffer, cancel.Token)) > 0)
                    {
                        body.Write(buffer, 0, count);
                        Interlocked.Add(ref received, count);
                    }
                }
                downloadHandler?.Receive(body.ToArray());
                int status = (int)response.StatusCode;
                result = status >= 400 ? Result.ProtocolError : Result.Success;
                error = status >= 400 ? "HTTP/1.1 " + status + " " + response.ReasonPhrase : null;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host: " + e.Message;
            }
            finally
            {
                done = true;
            }
        }
        #endregion
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone
        {
            get { return request.isDone; }
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }

        internal void Receive(byte[] body)
        {
            data = body;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The texture decoded from the body of a finished request; an unsuccessful request or a body
        /// that is no image throws, as there is no texture to give.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            Texture2D texture = new Texture2D(2, 2);
            if (!www.isDone || www.result != UnityWebRequest.Result.Success || !texture.LoadImage(www.downloadHandler.data))
            {
                throw new InvalidOperationException("Cannot get a texture: " + (www.error ?? "no image data"));
            }
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
