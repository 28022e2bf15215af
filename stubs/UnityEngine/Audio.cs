// Stand-in for Unity's audio (AudioSource, AudioListener, AudioSettings, UnityEngine.Audio mixers): sources keep time and play state; no sound is output.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
    public enum AudioSpeakerMode { Mono = 1, Stereo = 2 }

    public static class AudioSettings {
        public static int outputSampleRate => 48000;
        public static AudioSpeakerMode speakerMode => AudioSpeakerMode.Stereo;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1, pitch = 1, spatialBlend, spread, minDistance = 1, maxDistance = 500;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { if (isPlaying) time = 0; isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0; }

        // Audio runs in real time; pitch speeds it up or slows it down.
        void Update() {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length; else Stop();
        }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}
