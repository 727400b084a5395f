// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest (real HTTP through HttpClient, run off
// the frame loop).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends the request over one shared HttpClient on a worker task that SendWebRequest starts
    /// once; the task fills in the response code, error and downloaded bytes, then sets done last,
    /// and the accessors report those only after that. The timeout and Dispose both cancel the same
    /// token, and the aborted flag decides which message the caught cancellation gives.
    /// Player.RequestStarted and RequestEnded bracket each run.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private const string kHttpVerbGET = "GET";
        private const string kHttpVerbPOST = "POST";
        private const string kHttpVerbPUT = "PUT";

        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private CancellationTokenSource cancel;
        private UnityWebRequestAsyncOperation operation;
        private volatile bool done;
        private volatile bool networkError;
        private volatile bool aborted;
        private string _error;
        private long _responseCode;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        // Seconds; 0 waits without limit.
        public int timeout { get; set; }

        public bool isDone
        {
            get { return done; }
        }

        public bool isNetworkError
        {
            get { return done && networkError; }
        }

        public bool isHttpError
        {
            get { return done && !networkError && _responseCode >= 400; }
        }

        public string error
        {
            get { return done ? _error : null; }
        }

        public long responseCode
        {
            get { return done ? _responseCode : 0; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        // A form post: the string is sent as it is, typed application/x-www-form-urlencoded.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
            up.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(bodyData);
            up.contentType = "application/octet-stream";
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), up);
        }

        /// <summary>
        /// Every name and value is stored as given here, while Unity throws for an empty header
        /// name.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        // Starts the request (once); the returned operation is done when the answer is in.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the first operation here, where Unity throws because the
            // request was already sent.
            if (operation != null)
                return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            if (timeout > 0)
                cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            Player.RequestStarted();
            Task.Run(Run);
            return operation;
        }

        // Aborts a request still in flight.
        public void Dispose()
        {
            if (cancel != null && !done)
            {
                aborted = true;
                cancel.Cancel();
            }
        }

        private async Task Run()
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), Network.Resolve(new Uri(url))))
                {
                    if (uploadHandler != null && uploadHandler.payload != null)
                    {
                        request.Content = new ByteArrayContent(uploadHandler.payload);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType))
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (KeyValuePair<string, string> kv in requestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(kv.Key);
                            request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        _responseCode = (int)response.StatusCode;
                        if (_responseCode >= 400)
                            _error = "HTTP/1.1 " + _responseCode + " " + response.ReasonPhrase;
                        if (downloadHandler != null)
                            downloadHandler.received = body;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                networkError = true;
                _error = aborted ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                networkError = true;
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            catch (Exception e)
            {
                networkError = true;
                _error = e.Message;
            }
            finally
            {
                done = true;
                Player.RequestEnded();
            }
        }
    }
}
