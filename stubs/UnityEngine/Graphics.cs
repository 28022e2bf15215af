// Stand-in for Unity's graphics objects: textures with real pixels (PNG/JPEG via StbImage), sprites, cameras, materials, meshes, renderers, colliders, AudioClip; nothing renders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using StbImageSharp;

namespace UnityEngine {
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7 }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    // Pixels are RGBA bytes, bottom row first as in Unity (image files hold the top row first).
    public class Texture2D : Texture {
        byte[] pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
            this.width = width; this.height = height; this.format = format;
            pixels = new byte[width * height * 4];
        }
        static byte[] Flip(byte[] px, int w, int h) {
            var r = new byte[px.Length];
            for (int y = 0; y < h; y++) Array.Copy(px, y * w * 4, r, (h - 1 - y) * w * 4, w * 4);
            return r;
        }
        public bool LoadImage(byte[] data) {
            try {
                var img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height; pixels = Flip(img.Data, width, height);
                return true;
            } catch (Exception) { return false; }
        }
        public byte[] EncodeToPNG() {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Flip(pixels, width, height), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        public Color32[] GetPixels32() => MemoryMarshal.Cast<byte, Color32>(pixels).ToArray();
        public void SetPixels32(Color32[] colors) { pixels = MemoryMarshal.AsBytes(colors.AsSpan()).ToArray(); }
        // Nothing is drawn, so the screen reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY) {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) {
                    int i = (y * width + x) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = 0; pixels[i + 3] = 255;
                }
        }
        /// <summary>
        /// Unity uploads the pixels to the GPU here. In this stub the byte array is already the
        /// texture, so nothing is needed.
        /// </summary>
        public void Apply() { }
        public void LoadRawTextureData(byte[] data) {
            int bpp = format == TextureFormat.RGB565 ? 2 : format == TextureFormat.RGB24 ? 3 : 4;
            for (int p = 0; p < width * height && (p + 1) * bpp <= data.Length; p++) {
                int s = p * bpp, d = p * 4;
                if (bpp == 2) {
                    int v = data[s] | data[s + 1] << 8;
                    pixels[d] = (byte)((v >> 11) * 255 / 31); pixels[d + 1] = (byte)((v >> 5 & 63) * 255 / 63); pixels[d + 2] = (byte)((v & 31) * 255 / 31); pixels[d + 3] = 255;
                } else {
                    Array.Copy(data, s, pixels, d, bpp);
                    if (bpp == 3) pixels[d + 3] = 255;
                }
            }
        }
    }

    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Unity reuses pooled render textures. This stub makes a new one on each call, and
        /// ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Camera : Behaviour {
        public RenderTexture targetTexture;
        public float fieldOfView = 60, orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect => (float)pixelWidth / pixelHeight;
        public void Render() { }
    }

    public class Shader : Object {
        /// <summary>
        /// Unity returns null for a shader name it cannot find. This stub returns a new shader for
        /// any name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    // Keeps the values set on it.
    public class Material : Object {
        Dictionary<string, object> values = new();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Texture mainTexture { get => values.TryGetValue("_MainTex", out var v) ? (Texture)v : null; set => values["_MainTex"] = value; }
        public Color color { get => values.TryGetValue("_Color", out var v) ? (Color)v : Color.white; set => values["_Color"] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
    }

    public class Mesh : Object {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public void MarkDynamic() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Renderer : Component {
        Material mat;
        public bool enabled = true;
        public Material material { get => mat ??= new Material(Shader.Find("Standard")); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }
    public class GUITexture : Behaviour { public Texture texture; }
    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public static class Graphics {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // An asset: its length follows from the sample count and rate.
    public class AudioClip : Object {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;
        /// <summary>
        /// The channels and stream arguments are dropped, so the clip keeps only its name, sample
        /// count and frequency. Unity's clip also reports its channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        // From a RIFF WAVE file's "fmt " and "data" chunks.
        internal static AudioClip FromWav(byte[] b) {
            int channels = 1, rate = 0, bits = 16, size = 0;
            for (int p = 12; p + 8 <= b.Length; p += 8 + size + (size & 1)) {
                string id = Encoding.ASCII.GetString(b, p, 4);
                size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, p + 10); rate = BitConverter.ToInt32(b, p + 12); bits = BitConverter.ToInt16(b, p + 22); }
                if (id == "data") return Create(null, size / Math.Max(1, channels * bits / 8), channels, rate, false);
            }
            return null;
        }
    }
}
