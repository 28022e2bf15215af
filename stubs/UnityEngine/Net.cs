// Stand-in for Unity's WWW and UnityEngine.Networking: reads local files (a path or a file:// address); there is no network.
using System;
using System.IO;

namespace UnityEngine {
    // Reads the file at once.
    public class WWW : CustomYieldInstruction {
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public override bool keepWaiting => false;
        public WWW(string url) {
            string path = url.Replace("file://", "");
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
    }
}

namespace UnityEngine.Networking {
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandlerTexture {
        public static Texture2D GetContent(UnityWebRequest www) => www.texture;
    }

    // The file is read and decoded at the start of the next frame.
    public class UnityWebRequest : IDisposable {
        string url;
        internal Texture2D texture;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => false;
        public string error { get; private set; }
        internal UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequestAsyncOperation SendWebRequest() {
            var op = new UnityWebRequestAsyncOperation();
            Engine.NextFrame(() => {
                string path = url.Replace("file://", "");
                if (!File.Exists(path)) { isNetworkError = true; error = "Cannot connect to destination host"; }
                else { texture = new Texture2D(2, 2); texture.LoadImage(File.ReadAllBytes(path)); }
                op.Complete();
            });
            return op;
        }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) => new UnityWebRequest(uri);
    }
}
