// Stand-in for the Unity engine (UnityEngine): WWW downloads http(s) through HttpClient, reads file:// URLs and paths from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private volatile bool Done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                    {
                        bytes = File.ReadAllBytes(url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
                    }
                    else using (var response = await Client.GetAsync(url))
                    {
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; }
                Done = true;
            });
        }

        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public override bool keepWaiting => !Done;
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        /// <summary>
        /// Dispose does nothing here and the download runs on to its end, whereas Unity's Dispose
        /// aborts a download still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
