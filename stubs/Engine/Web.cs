// Engine stand-in: the engine's asset bundles and web requests (AssetBundle, UnityEngine.Networking.UnityWebRequest).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A bundle file here is plain text: one scene path a line.</summary>
    public class AssetBundle : Object
    {
        string[] _scenePaths;

        /// <summary>The bundle in that file, or null when there is no such file.</summary>
        public static AssetBundle LoadFromFile(string path) => File.Exists(path)
            ? new AssetBundle { _scenePaths = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l != "").ToArray() }
            : null;

        public string[] GetAllScenePaths() => (string[])_scenePaths.Clone();

        /// <summary>Lets go of the bundle's contents.</summary>
        public void Unload(bool unloadAllLoadedObjects) => _scenePaths = new string[0];
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    /// <summary>A real HTTP GET through HttpClient, which takes the system's proxy settings (http_proxy, https_proxy).</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient();
        readonly string _url;
        volatile bool _done;

        UnityWebRequest(string url) { _url = url; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        /// <summary>The engine's native request would be released here; this one holds none.</summary>
        public void Dispose() { }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone => _done;
        /// <summary>True when the request failed or the status was outside 2xx.</summary>
        public bool isError { get; private set; }
        public string error { get; private set; }

        /// <summary>Starts the request; the operation is done when the answer (or the failure) is in.</summary>
        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await Client.GetAsync(_url);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        isError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isError = true;
                    error = e.Message;
                }
                op.progress = 1f;
                op.isDone = _done = true;
            });
            return op;
        }
    }
}
