// Stand-in for UnityEngine.WWW and WWWForm: real HTTP requests, sent to the server that the
// GAME_SERVER_URL environment variable names (its scheme://host:port replaces the URL's; path and
// query are kept). Without that variable every request fails at once with "no network".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // The request starts on a background task at construction. Every member that reads the outcome
    // waits for it, so a coroutine that yields the WWW resumes on the next frame with the reply in.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const int TimeoutMs = 15000;
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        private readonly Task task;
        private byte[] result = new byte[0];
        private string failure;

        public WWW(string url)
            : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        // A body makes it a POST, a form post unless the headers name another Content-Type.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                failure = "no network";
                return;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                failure = "unsupported URL: " + url;
                return;
            }
            string target = server.TrimEnd('/') + uri.PathAndQuery;
            // The caller's header map is copied: the game may change it while the request runs.
            Dictionary<string, string> sent = headers != null ? new Dictionary<string, string>(headers) : null;
            task = Task.Run(() => Send(target, postData, sent));
        }

        private void Send(string target, byte[] postData, Dictionary<string, string> headers)
        {
            using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target))
            using (var cts = new CancellationTokenSource(TimeoutMs))
            {
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                try
                {
                    using (HttpResponseMessage response = client.Send(request, cts.Token))
                    {
                        result = response.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    failure = "timeout";
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            }
        }

        private void Wait()
        {
            task?.Wait();
        }

        public override bool keepWaiting { get { Wait(); return false; } }
        public bool isDone { get { Wait(); return true; } }
        public float progress { get { Wait(); return 1f; } }

        // Null on success; the status line or the failure's message otherwise.
        public string error { get { Wait(); return failure; } }
        public byte[] bytes { get { Wait(); return result; } }

        public string text
        {
            get
            {
                Wait();
                return new StreamReader(new MemoryStream(result), Encoding.UTF8, true).ReadToEnd();
            }
        }

        // Images are not decoded: a PNG gives its size (pixels left blank), anything else the 8x8
        // placeholder that Unity shows for data it cannot read.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            Wait();
            byte[] b = result;
            bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            if (png)
            {
                texture.Resize((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            }
            else
            {
                texture.Resize(8, 8);
            }
        }

        // The reply is read in full by the task; nothing stays open.
        public void Dispose()
        {
        }
    }

    // Form fields for a POST: url-encoded, or multipart once binary data is added.
    public class WWWForm
    {
        private const string Boundary = "wwwFormBoundary7MA4YWxkTrZu0gW";
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            files.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                string type = files.Count > 0 ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded";
                return new Dictionary<string, string> { ["Content-Type"] = type };
            }
        }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    var pairs = new List<string>();
                    foreach (KeyValuePair<string, string> f in fields)
                    {
                        pairs.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                    }
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }
                var body = new MemoryStream();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    Part(body, "text/plain; charset=\"utf-8\"", f.Key, null, Encoding.UTF8.GetBytes(f.Value));
                }
                foreach (KeyValuePair<string, byte[]> f in files)
                {
                    Part(body, "application/octet-stream", f.Key, "file.dat", f.Value);
                }
                Write(body, "--" + Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Part(MemoryStream body, string type, string name, string fileName, byte[] content)
        {
            Write(body, "--" + Boundary + "\r\nContent-Type: " + type + "\r\nContent-Disposition: form-data; name=\"" + name + "\""
                + (fileName != null ? "; filename=\"" + fileName + "\"" : "") + "\r\n\r\n");
            body.Write(content, 0, content.Length);
            Write(body, "\r\n");
        }

        private static void Write(MemoryStream body, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            body.Write(b, 0, b.Length);
        }
    }
}
