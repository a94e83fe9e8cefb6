// Stand-in for Unity's WWW and WWWForm: file:// URLs read the file, http(s) goes through HttpClient, placeholder or unknown hosts fail as unreachable ones; the first look at isDone waits for the answer, so runs are repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(10), AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly string[] PlaceholderHosts = { "example.com", "example.net", "example.org", "example", "test", "invalid", "localhost.localdomain" };
        const int WaitLimitMs = 60000;

        sealed class Answer { public byte[] bytes = new byte[0]; public string error; public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }

        readonly Task<Answer> task;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Answer answer;

        public string url { get; private set; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url ?? "";
            task = Start(this.url, postData, headers, cancel.Token);
        }

        static Task<Answer> Start(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Task.FromResult(ReadFile(url));
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return Task.FromResult(new Answer { error = "<url> malformed" });
            if (IsPlaceholder(uri.Host)) return Task.FromResult(new Answer { error = "Cannot resolve destination host" });
            return Task.Run(() => Fetch(uri, postData, headers, token));
        }

        static bool IsPlaceholder(string host)
        {
            host = host.ToLowerInvariant().TrimEnd('.');
            return PlaceholderHosts.Any(p => host == p || host.EndsWith("." + p)) || host.Contains("your_") || host.Contains("your-") || host.Contains("yourdomain") || host.Contains("yourserver");
        }

        static Answer ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (path.StartsWith("localhost/")) path = path.Substring("localhost".Length);
            try { return new Answer { bytes = File.ReadAllBytes(path) }; }
            catch (Exception) { return new Answer { error = "Couldn't open file " + path }; }
        }

        static async Task<Answer> Fetch(Uri uri, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            var answer = new Answer();
            try
            {
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = await client.SendAsync(request, token).ConfigureAwait(false))
                {
                    answer.bytes = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    answer.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) answer.headers[h.Key] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested) { answer.error = "Request aborted"; }
            catch (OperationCanceledException) { answer.error = "Request timeout"; }
            catch (HttpRequestException e)
            {
                SocketError? code = (e.InnerException as SocketException)?.SocketErrorCode;
                answer.error = code == SocketError.HostNotFound || code == SocketError.NoData || code == SocketError.TryAgain ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
            }
            catch (Exception e) { answer.error = e.Message; }
            return answer;
        }

        // The first look waits for the answer, so a request is done in the frame that first asks.
        Answer Result
        {
            get
            {
                if (answer != null) return answer;
                try { if (!task.Wait(WaitLimitMs)) return answer = new Answer { error = "Request timeout" }; }
                catch (AggregateException e) { return answer = new Answer { error = e.InnerException?.Message ?? e.Message }; }
                return answer = task.Result;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// In Unity isDone reads false while the download is still running. Here the Result getter
        /// blocks the first time (up to WaitLimitMs) and never returns null afterwards, so isDone,
        /// progress and uploadProgress always come out as done.
        /// </summary>
        public bool isDone { get { return Result != null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return Result.bytes.Length; } }
        public string error { get { return Result.error; } }
        public byte[] bytes { get { return Result.bytes; } }
        public string text { get { return Encoding.UTF8.GetString(Result.bytes).TrimStart('\uFEFF'); } }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(Result.headers, StringComparer.OrdinalIgnoreCase); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(Result.bytes); return t; } }
        /// <summary>
        /// Unlike Unity, whose non-readable texture keeps no pixel data for scripts to read, this
        /// returns the same readable texture as the texture property.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (!texture.LoadImage(Result.bytes)) Debug.LogError("WWW.LoadImageIntoTexture: the downloaded data is not an image");
        }

        public void Dispose()
        {
            if (answer == null && !task.IsCompleted) { cancel.Cancel(); answer = new Answer { error = "Request aborted" }; }
        }

        // Unity's escaping: spaces become '+', the characters below and all non-ASCII bytes become %xx (lower-case hex).
        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if (b == ' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }
}
