// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP request (HttpClient) that completes in the
// background; a coroutine can yield it, and isDone flips when the response has arrived. URLs pass through HostMap.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

public partial class WWW : CustomYieldInstruction, IDisposable {
    static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

    readonly CancellationTokenSource cancel = new CancellationTokenSource();
    volatile bool done;
    volatile float downloadProgress;
    byte[] result = new byte[0];
    string failure;

    public WWW(string url) : this(url, null, null) { }
    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
    public WWW(string url, byte[] postData) : this(url, postData, null) { }

    public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
        this.url = url;
        string target = Networking.HostMap.Rewrite(url);
        Task.Run(() => Fetch(target, postData, headers));
    }

    public string url { get; }
    public bool isDone => done;
    public float progress => done ? 1f : downloadProgress;
    public override bool keepWaiting => !done;

    // null on success; the status ("404 Not Found") or the failure's message otherwise.
    public string error => done ? failure : null;
    /// <summary>
    /// Before completion, bytes and text here give empty values with no message, while Unity logs
    /// an error for a pending download and waits for a file URL.
    /// </summary>
    public byte[] bytes => done ? result : new byte[0];

    public string text {
        get {
            if (!done) return "";
            byte[] b = result;
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public void Dispose() { cancel.Cancel(); }

    async Task Fetch(string target, byte[] postData, Dictionary<string, string> headers) {
        try {
            var uri = new Uri(target);
            if (uri.IsFile) {
                result = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token).ConfigureAwait(false);
                return;
            }
            using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri)) {
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null) {
                    foreach (var h in headers) {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (postData != null) {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token).ConfigureAwait(false)) {
                    long total = response.Content.Headers.ContentLength ?? -1;
                    var buffer = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token).ConfigureAwait(false)) {
                        var chunk = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token).ConfigureAwait(false)) > 0) {
                            buffer.Write(chunk, 0, n);
                            if (total > 0) downloadProgress = Math.Min(0.99f, (float)buffer.Length / total);
                        }
                    }
                    result = buffer.ToArray();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        } catch (Exception ex) {
            failure = ex is OperationCanceledException ? "Request aborted" : ex.GetBaseException().Message;
        } finally {
            done = true;
        }
    }
}
