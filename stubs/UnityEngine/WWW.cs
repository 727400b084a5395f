// Stand-in for the Unity engine: UnityEngine.WWW (real HTTP through HttpClient, started at construction and
// run off the frame loop; file:// URLs read the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Starts an HTTP request, or a file read for file URLs, on a background task as soon as it is
    /// constructed, after passing the URL through Network.Resolve. Its properties stay at empty
    /// defaults until that task sets done. Player.RequestStarted is called at construction and
    /// Player.RequestEnded when the task finishes. Failures inside the task end in error rather
    /// than an exception, a non-2xx status also sets error, and Dispose cancels a pending request.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string _url;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private volatile bool disposed;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        // A GET without post data, else a POST of the bytes with the given headers (the content
        // type defaults to a form post, as in Unity).
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            Dictionary<string, string> h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            byte[] body = postData != null ? (byte[])postData.Clone() : null;
            Player.RequestStarted();
            Task.Run(() => Run(body, h));
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public float progress
        {
            // Jumps from 0 straight to 1 on completion in this stub, whereas Unity reports the
            // fraction already downloaded in between.
            get { return done ? 1f : 0f; }
        }

        // Null on success; the status line ("404 Not Found") or the failure otherwise.
        public string error
        {
            get { return done ? _error : null; }
        }

        public byte[] bytes
        {
            get { return done ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!done)
                    return "";
                byte[] b = _bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // Header names in upper case, and STATUS holding the status line, as Unity gives them.
        public Dictionary<string, string> responseHeaders
        {
            get { return done ? new Dictionary<string, string>(_responseHeaders) : new Dictionary<string, string>(); }
        }

        // A new texture each time, sized from the downloaded image when it is one.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (done && _bytes.Length > 0)
                    t.LoadImage(_bytes);
                return t;
            }
        }

        // Asset bundles are not used by this build: none is ever loaded.
        public AssetBundle assetBundle
        {
            get { return null; }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            try
            {
                cancel.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // Form encoding: a space becomes '+', other reserved bytes %xx (UTF-8).
        public static string EscapeURL(string s)
        {
            if (s == null)
                return null;
            return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
                return null;
            return System.Web.HttpUtility.UrlEncode(s, e);
        }

        public static string UnEscapeURL(string s)
        {
            if (s == null)
                return null;
            return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        }

        // There is no cache here: the URL is fetched (or the file read) every time.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        private async Task Run(byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = Network.Resolve(new Uri(_url));
                if (uri.IsFile)
                    ReadFile(uri.LocalPath);
                else
                    await Fetch(uri, body, headers).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                _error = disposed ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                done = true;
                Player.RequestEnded();
            }
        }

        private void ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                _error = "Couldn't open file " + path;
                return;
            }
            _bytes = File.ReadAllBytes(path);
        }

        private async Task Fetch(Uri uri, byte[] body, Dictionary<string, string> headers)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(body != null ? HttpMethod.Post : HttpMethod.Get, uri))
            {
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    if (!ContainsKey(headers, "Content-Type"))
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (KeyValuePair<string, string> kv in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(kv.Key);
                        request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    Dictionary<string, string> h = new Dictionary<string, string>();
                    h["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Headers)
                        h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Content.Headers)
                        h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    _responseHeaders = h;
                    int code = (int)response.StatusCode;
                    if (code < 200 || code >= 300)
                        _error = code + " " + response.ReasonPhrase;
                }
            }
        }

        private static bool ContainsKey(Dictionary<string, string> headers, string key)
        {
            foreach (string k in headers.Keys)
            {
                if (string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
