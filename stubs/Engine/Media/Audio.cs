// Stand-in for UnityEngine's audio: AudioClip holds samples, AudioSource plays for the clip's length in frame time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, WAV = 20 }

    public sealed class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // No counts are checked in this stub, where Unity throws when channels or frequency is
            // zero or less, and the stream argument is ignored.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels, count = Math.Min(data.Length, this.data.Length - start);
            if (count < 0) return false;
            Array.Copy(data, 0, this.data, start, count);
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels, count = Math.Min(data.Length, this.data.Length - start);
            if (count < 0) return false;
            Array.Copy(this.data, start, data, 0, count);
            return true;
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();

        static AudioSource()
        {
            EngineLoop.OnFrame += Advance;
            EngineLoop.OnReset += playing.Clear;
        }

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>
        /// A plain field in this stub, so any value is kept, where Unity clamps volume to the range
        /// 0 to 1.
        /// </summary>
        public float volume = 1;
        float time;
        bool paused;

        public bool isPlaying => playing.Contains(this) && !paused;

        public void Play()
        {
            time = 0;
            paused = false;
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }

        public void Stop()
        {
            playing.Remove(this);
            paused = false;
            time = 0;
        }

        static void Advance()
        {
            foreach (var source in playing.ToArray())
            {
                // A source that is destroyed, loses its clip or is disabled stops.
                if (source == null || source.clip == null || !source.isActiveAndEnabled) { source.Stop(); continue; }
                if (source.paused) continue;
                source.time += Time.deltaTime;
                if (source.time < source.clip.length - 1e-4f) continue;
                if (source.loop) source.time -= source.clip.length;
                else source.Stop();
            }
        }
    }
}
