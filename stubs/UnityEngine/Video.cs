// Stand-in for Unity's video player (UnityEngine.Video): prepares a frame later and plays without decoding any picture.
using System.IO;

namespace UnityEngine.Video {
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour {
        public VideoClip clip;
        public string url;
        public bool isLooping;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        // Done on the next frame when a clip or an existing url file is set.
        public void Prepare() {
            Engine.NextFrame(() => {
                if (clip == null && (url == null || !File.Exists(url.Replace("file://", "")))) return;
                isPrepared = true;
                texture = new Texture2D(16, 16, TextureFormat.RGB24, false);
            });
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; isPrepared = false; texture = null; }
    }
}
