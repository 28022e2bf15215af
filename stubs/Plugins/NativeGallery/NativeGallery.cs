// Stand-in for the NativeGallery, NativeCamera and NativePermission plug-ins: the picker and camera hand back the host's photo; images really load and scale.
using System;
using System.IO;
using UnityEngine;
using DeadMosquito.AndroidGoodies;

public static class NativeGallery {
    public enum Permission { Denied, Granted, ShouldAsk }
    public delegate void MediaPickCallback(string path);

    // Host: the file the gallery or the camera hands back next (null = cancelled).
    public static string NextPath;
    static NativeGallery() { Engine.OnReset += () => NextPath = null; }

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*") {
        // The picker offers only files of the asked type: with "image/png" a .jpg photo cannot be chosen.
        string ext = Path.GetExtension(NextPath ?? "").TrimStart('.').ToLowerInvariant();
        string path = mime == "image/*" || mime == "image/" + (ext == "jpg" ? "jpeg" : ext) ? NextPath : null;
        Debug.Log("Gallery: " + title + " -> " + (path ?? "cancelled"));
        callback(path);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string path, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false) {
        if (!File.Exists(path)) return null;
        var tex = new Texture2D(2, 2);
        if (!tex.LoadImage(File.ReadAllBytes(path))) return null;
        if (maxSize <= 0 || (tex.width <= maxSize && tex.height <= maxSize)) return tex;
        float f = (float)maxSize / Math.Max(tex.width, tex.height);
        int w = Math.Max(1, (int)(tex.width * f)), h = Math.Max(1, (int)(tex.height * f));
        var src = tex.GetPixels32();
        var dst = new Color32[w * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                dst[y * w + x] = src[(int)(y / f) * tex.width + (int)(x / f)];
        var scaled = new Texture2D(w, h);
        scaled.SetPixels32(dst);
        scaled.Apply();
        return scaled;
    }
}

public static class NativeCamera {
    public enum Permission { Denied, Granted, ShouldAsk }
    public delegate void CameraCallback(string path);

    public static bool IsCameraBusy() { return false; }

    public static Permission TakePicture(CameraCallback callback, int maxSize = -1) {
        Debug.Log("Camera: photo -> " + (NativeGallery.NextPath ?? "cancelled"));
        callback(NativeGallery.NextPath);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string path, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false) {
        return NativeGallery.LoadImageAtPath(path, maxSize, markTextureNonReadable, generateMipmaps, linearColorSpace);
    }
}

// Answers from the same permission record as AGPermissions.
public static class NativePermission {
    public static bool HasCameraPermissionBeenGiven() { return AGPermissions.IsPermissionGranted(AGPermissions.CAMERA); }
    public static bool HasCameraPermissionBeenAsked() { return AGPermissions.Answers.ContainsKey(AGPermissions.CAMERA); }
}
