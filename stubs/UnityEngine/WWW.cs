// Stand-in for the Unity engine's WWW and WWWForm, not the real engine: real HTTP through HttpClient,
// finished inside the constructor so that frames need no wall time.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, HttpContent content)> parts = new List<(string, HttpContent)>();

        public void AddField(string fieldName, string value) => parts.Add((fieldName, new StringContent(value)));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            var content = new ByteArrayContent(contents);
            content.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + fieldName + "\"", FileName = "\"" + fileName + "\"" };
            parts.Add((null, content));
        }

        internal HttpContent Build()
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, content) in parts)
                if (name is null) form.Add(content);
                else form.Add(content, name);
            return form;
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Null on success, else the status or the failure.</summary>
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public bool isDone { get; }
        /// <summary>
        /// Only 0 or 1, and always 1 once built; Unity's WWW reports the fraction uploaded.
        /// </summary>
        public float uploadProgress => isDone ? 1f : 0f;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                using var response = (form is null ? client.GetAsync(url) : client.PostAsync(url, form.Build())).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            isDone = true;
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose aborts a running request and frees its data.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
