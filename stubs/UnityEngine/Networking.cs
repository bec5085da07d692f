// Unity engine stand-in: UnityWebRequest, a real HTTP GET through one shared HttpClient (honours HttpClient.DefaultProxy / http_proxy).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static HttpClient client;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Task task;
        public string url, method = "GET", error;
        public bool isNetworkError, isHttpError;
        public long responseCode;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isError => isNetworkError || isHttpError;
        public bool isDone => task != null && task.IsCompleted;

        public UnityWebRequest(string url) => this.url = url;
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public AsyncOperation SendWebRequest() => Send();

        public AsyncOperation Send()
        {
            if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            task = Task.Run(async () =>
            {
                try
                {
                    // Always sends a GET, whatever method holds, unlike Unity, which sends the
                    // verb set in method.
                    using (var r = await client.GetAsync(url))
                    {
                        responseCode = (long)r.StatusCode;
                        foreach (var h in r.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in r.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        if (r.Headers.Date.HasValue) headers["Date"] = r.Headers.Date.Value.ToString("r");
                        var bytes = await r.Content.ReadAsByteArrayAsync();
                        downloadHandler.data = bytes;
                        downloadHandler.text = System.Text.Encoding.UTF8.GetString(bytes);
                        if (responseCode >= 400) { isHttpError = true; error = "HTTP/1.1 " + responseCode; }
                    }
                }
                catch (Exception e) { headers.Clear(); isNetworkError = true; error = e.Message; }
            });
            return new AsyncOperation { poll = () => task.IsCompleted };
        }

        public string GetResponseHeader(string name) => isDone && headers.TryGetValue(name, out var v) ? v : null;
        /// <summary>
        /// Does nothing, unlike Unity, which frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
