// Stand-in for Unity's WWW and UnityEngine.Networking: reads local files (a path or a file:// address); there is no network.
using System;
using System.IO;

namespace UnityEngine {
    // Reads the file at once.
    public class WWW : CustomYieldInstruction {
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public WWW(string url) {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else { bytes = new byte[0]; error = "Couldn't open file " + path; }
        }
    }
}

namespace UnityEngine.Networking {
    public class UnityWebRequestAsyncOperation : AsyncOperation {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerTexture : DownloadHandler {
        public Texture2D texture { get; internal set; }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    // The file is read (and a texture decoded) at the start of the next frame.
    public class UnityWebRequest : IDisposable {
        public string url;
        public DownloadHandler downloadHandler;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => false;
        public string error { get; private set; }
        public UnityWebRequestAsyncOperation SendWebRequest() {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.NextFrame(() => {
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                if (!File.Exists(path)) { isNetworkError = true; error = "Cannot connect to destination host"; }
                else {
                    downloadHandler.data = File.ReadAllBytes(path);
                    if (downloadHandler is DownloadHandlerTexture h) { h.texture = new Texture2D(2, 2); h.texture.LoadImage(h.data); }
                }
                op.Complete();
            });
            return op;
        }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
    }
}
