// Stand-in for the NatCorder video encoder: frames committed while recording are listed in a file under persistentDataPath, whose path goes to the callback on stop.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NatCorderU.Core.Clocks;

namespace NatCorderU.Core {
    public enum Container { MP4 }

    public class VideoFormat {
        public readonly int width, height, framerate, bitrate, keyframeInterval;
        public VideoFormat(int width, int height, int framerate, int bitrate, int keyframeInterval) {
            this.width = width; this.height = height; this.framerate = framerate;
            this.bitrate = bitrate; this.keyframeInterval = keyframeInterval;
        }
    }

    public class AudioFormat {
        public readonly int sampleRate, channelCount;
        public AudioFormat(int sampleRate, int channelCount) { this.sampleRate = sampleRate; this.channelCount = channelCount; }
    }

    public static class NatCorder {
        static VideoFormat video;
        static AudioFormat audio;
        static Action<string> done;
        static readonly List<long> frames = new List<long>();
        static NatCorder() { Engine.OnReset += () => done = null; }

        public static bool IsRecording { get { return done != null; } }

        public static void StartRecording(Container container, VideoFormat videoFormat, AudioFormat audioFormat, Action<string> callback) {
            video = videoFormat; audio = audioFormat; done = callback;
            frames.Clear();
        }

        public static RenderTexture AcquireFrame() { return RenderTexture.GetTemporary(video.width, video.height, 0); }

        public static void CommitFrame(RenderTexture frame, long timestamp) {
            if (IsRecording) frames.Add(timestamp);
            RenderTexture.ReleaseTemporary(frame);
        }

        public static void StopRecording() {
            var path = Path.Combine(Application.persistentDataPath, "recording_" + DateTime.Now.Ticks + ".mp4");
            // The file holds this text summary and one timestamp in seconds per frame, not an
            // encoded MP4 video, so a video player cannot open the path handed to the callback.
            var text = $"MP4 {video.width}x{video.height} {video.framerate} fps, audio {audio.sampleRate} Hz {audio.channelCount} ch, {frames.Count} frames\n";
            foreach (var t in frames) text += (t / 1e9).ToString("0.000") + "\n";
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, text);
            var callback = done;
            done = null;
            Debug.Log("NatCorder: " + frames.Count + " frames written to " + path);
            callback(path);
        }
    }
}

namespace NatCorderU.Core.Clocks {
    public interface IClock { long CurrentTimestamp { get; } }

    public class RealtimeClock : IClock {
        readonly float start = Time.realtimeSinceStartup;
        public long CurrentTimestamp { get { return (long)((Time.realtimeSinceStartup - start) * 1e9); } }
    }
}

namespace NatCorderU.Core.Recorders {
    public abstract class CameraRecorder : IDisposable {
        protected readonly Camera Camera;
        protected readonly VideoFormat Format;
        protected readonly IClock Clock;
        bool disposed;

        protected CameraRecorder(Camera camera, VideoFormat format, IClock clock) {
            Camera = camera; Format = format; Clock = clock;
            Engine.NextFrame(Tick);
        }

        public static CameraRecorder Create(Camera camera, VideoFormat format, IClock clock, bool preserveAspect, bool linear) {
            return new ShaderCameraRecorder(camera, format, clock, preserveAspect, linear);
        }

        void Tick() {
            if (disposed || Camera == null) return;
            RecordFrame();
            Engine.NextFrame(Tick);
        }

        protected abstract void RecordFrame();

        public virtual void Dispose() { disposed = true; }
    }

    // No sound is captured here.
    public sealed class AudioRecorder : IDisposable {
        public static AudioRecorder Create(AudioListener listener, IClock clock) { return new AudioRecorder(); }
        public void Dispose() { }
    }
}
