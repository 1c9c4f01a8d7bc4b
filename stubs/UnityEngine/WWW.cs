// Stand-in for Unity's WWW: real HTTP through HttpClient (GET, or POST of the given bytes and headers),
// file:// (and plain paths) read from this machine. A coroutine that yields it waits until isDone.
// Frames run faster than real time, so asking whether it is done first gives the request up to 10 real
// seconds (the server is on this machine): the game's timeouts count frames, not the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string _url;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        volatile bool done;
        volatile float _progress;
        byte[] _bytes;
        string _error;
        AssetBundle _assetBundle;
        Texture2D _texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            task = Task.Run(() => Load(postData, headers));
        }

        async Task Load(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(_url, UriKind.Absolute, out uri) || uri.IsFile)
                {
                    string path = uri != null && uri.IsFile ? uri.LocalPath : _url;
                    if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
                    else _error = "Couldn't open file " + path;
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (var response = await client.SendAsync(request, cancel.Token))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            finally
            {
                _progress = 1f;
                done = true;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        public bool isDone { get { if (!done) task.Wait(TimeSpan.FromSeconds(10)); return done; } }

        public float progress { get { return _progress; } }

        public string url { get { return _url; } }

        public string error { get { return done ? _error : null; } }

        public byte[] bytes { get { return done && _bytes != null ? _bytes : new byte[0]; } }

        public string text { get { return done && _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; } }

        // A finished download without error gives a blank bundle (its assets are blank objects named by its lines).
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && done && _error == null && _bytes != null) _assetBundle = new AssetBundle(_bytes);
                return _assetBundle;
            }
        }

        // A blank texture with the image's size (the pixels are not decoded).
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public void Dispose() { cancel.Cancel(); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }

        // The asset cache is not kept: every call downloads.
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
    }
}
