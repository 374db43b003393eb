/*
 * Both decoders wrap the bytes in a MemoryStream and read every interleaved float sample into one
 * array through ReadAll. They then build a non-streamed AudioClip from that array. Decoder
 * exceptions are logged, so callers only need to check for null.
 */
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;
using NLayer;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 把下载的 mp3 / wav 字节解码成 AudioClip (mp3 用 NLayer, wav 用 NAudio). 解码失败或没有采样时返回 null.
    /// </summary>
    public static class NAudioHelper
    {
        public static AudioClip FromMp3Data(byte[] data)
        {
            try
            {
                using (var mpeg = new MpegFile(new MemoryStream(data)))
                {
                    // The read buffer holds one second of interleaved samples, for example 44100
                    // Hz × 2 channels = 88200 floats.
                    var samples = ReadAll(buffer => mpeg.ReadSamples(buffer, 0, buffer.Length), mpeg.SampleRate * mpeg.Channels);
                    return CreateClip("mp3", samples, mpeg.Channels, mpeg.SampleRate);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("mp3解码失败:" + e.Message);
                return null;
            }
        }

        public static AudioClip FromWavData(byte[] data)
        {
            try
            {
                using (var reader = new WaveFileReader(new MemoryStream(data)))
                {
                    ISampleProvider provider = reader.ToSampleProvider();
                    var samples = ReadAll(buffer => provider.Read(buffer), reader.WaveFormat.SampleRate * reader.WaveFormat.Channels);
                    return CreateClip("wav", samples, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("wav解码失败:" + e.Message);
                return null;
            }
        }

        static float[] ReadAll(System.Func<float[], int> read, int bufferSize)
        {
            var samples = new List<float>();
            // The buffer is at least 1024 floats, so a header giving a rate or channel count of 0
            // still reads; the loop ends when read returns 0.
            var buffer = new float[System.Math.Max(bufferSize, 1024)];
            int count;
            while ((count = read(buffer)) > 0)
            {
                // Only count values are copied, because the last read may fill the buffer only
                // partly.
                for (int i = 0; i < count; i++) samples.Add(buffer[i]);
            }
            return samples.ToArray();
        }

        static AudioClip CreateClip(string name, float[] samples, int channels, int frequency)
        {
            // Zero channels would divide by zero below, and fewer samples than channels leave no
            // whole frame; both cases give null.
            if (channels <= 0 || samples.Length < channels) return null;
            // Length is counted in frames: 88200 stereo samples give 44100 frames, which is one
            // second at 44100 Hz.
            AudioClip clip = AudioClip.Create(name, samples.Length / channels, channels, frequency, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }
}
