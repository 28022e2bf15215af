// Stand-in for the NatShare share sheet and camera roll: the C# facade hands calls to the game's NatShareAndroid; the Java half writes files under persistentDataPath.
using System.IO;
using UnityEngine;
using NatShareU.Platforms;

namespace NatShareU {
    public delegate void ShareCallback();

    public interface INatShare {
        bool Share(byte[] pngData, ShareCallback callback);
        bool Share(string media, ShareCallback callback);
        bool SaveToCameraRoll(byte[] pngData, string album);
        bool SaveToCameraRoll(string path, string album, bool copy);
        Texture2D GetThumbnail(string videoPath, float time);
    }

    public static class NatShare {
        static INatShare native;
        static INatShare Native { get { return native ?? (native = new NatShareAndroid()); } }

        public static bool Share(Texture2D image, ShareCallback callback = null) { return Native.Share(image.EncodeToPNG(), callback); }
        public static bool Share(string media, ShareCallback callback = null) { return Native.Share(media, callback); }
        public static bool SaveToCameraRoll(Texture2D image, string album = "") { return Native.SaveToCameraRoll(image.EncodeToPNG(), album); }
        public static bool SaveToCameraRoll(string path, string album = "", bool copy = true) { return Native.SaveToCameraRoll(path, album, copy); }
    }
}

namespace com.yusufolokoba.natshare {
    // The Java half, reached through AndroidJavaObject; answers through the game's proxy.
    public class NatShare {
        readonly AndroidJavaProxy proxy;
        public NatShare(AndroidJavaProxy proxy) { this.proxy = proxy; }

        static string NewFile(string folder, string ext) {
            var dir = Path.Combine(Application.persistentDataPath, folder);
            Directory.CreateDirectory(dir);
            string path;
            int i = Directory.GetFiles(dir).Length;
            while (File.Exists(path = Path.Combine(dir, "NatShare_" + ++i + ext))) { }
            return path;
        }

        bool Shared(string path) {
            Debug.Log("NatShare: shared " + path);
            // No share sheet is shown: success is reported to the proxy before the share call
            // returns, whereas the real sheet reports only after the user has closed it.
            proxy.Invoke("onShare", new object[] { true });
            return true;
        }

        static bool Saved(string path) {
            Debug.Log("NatShare: saved " + path);
            return true;
        }

        public bool shareImage(byte[] png) {
            var path = NewFile("Shared", ".png");
            File.WriteAllBytes(path, png);
            return Shared(path);
        }

        public bool shareMedia(string media) {
            var path = NewFile("Shared", Path.GetExtension(media));
            File.Copy(media, path);
            return Shared(path);
        }

        public bool shareText(string text) {
            var path = NewFile("Shared", ".txt");
            File.WriteAllText(path, text);
            return Shared(path);
        }

        public bool saveImageToCameraRoll(byte[] png, string album) {
            var path = NewFile("Gallery", ".png");
            File.WriteAllBytes(path, png);
            return Saved(path);
        }

        public bool saveMediaToCameraRoll(string src, string album, bool copy) {
            var path = NewFile("Gallery", Path.GetExtension(src));
            // The album name is ignored: every saved file lands in the one Gallery folder rather
            // than in a named album.
            if (copy) File.Copy(src, path); else File.Move(src, path);
            return Saved(path);
        }
    }
}
