// Stand-in for Unity's WWW: the request goes out for real over HTTP when it is made; it counts as done from
// the next frame on, when the host has its answer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string url;
        readonly Task<HttpResponseMessage> sending;

        public bool isDone { get; private set; }
        /// <summary>
        /// Jumps from 0 to 1 in Finish, unlike Unity, where it rises as data arrives.
        /// </summary>
        public float progress { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            try { sending = client.SendAsync(request); }
            catch (Exception e) { error = e.Message; }
            Host.requests.Add(this);
        }

        internal void Finish()
        {
            try
            {
                if (sending != null)
                {
                    HttpResponseMessage response = sending.GetAwaiter().GetResult();
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            if (bytes == null) bytes = new byte[0];
            progress = 1f;
            isDone = true;
        }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        /// <summary>The downloaded picture, named after its file, at a plain default size.</summary>
        public Texture2D texture
        {
            // The bytes are not decoded: each read gives a new 8x8 texture, unlike Unity, which
            // builds the texture from the downloaded image.
            get { return new Texture2D { name = url.Substring(url.LastIndexOf('/') + 1), width = 8, height = 8 }; }
        }
    }
}
