// Stand-in for UnityEngine.Video.VideoPlayer: Prepare fetches the url (UnityWebRequest) and reads the size and
// length from the MP4 header; playback is a clock advanced by EngineLoop.OnFrame.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public bool playOnAwake = true;
        /// <summary>
        /// Nothing is ever drawn into targetTexture and no frames are decoded; Unity renders each
        /// video frame into it.
        /// </summary>
        public RenderTexture targetTexture;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }

        static readonly List<VideoPlayer> players = new List<VideoPlayer>();
        double time, length;
        string m_Url;
        UnityWebRequest request;
        bool playWhenPrepared, wasActive;

        static VideoPlayer()
        {
            EngineLoop.OnFrame += () =>
            {
                players.RemoveAll(p => p == null);
                foreach (var p in players.ToArray()) p.Tick();
            };
            EngineLoop.OnReset += players.Clear;
        }

        internal VideoPlayer() { players.Add(this); }

        public string url
        {
            get => m_Url;
            set
            {
                if (value == m_Url) return;
                Stop();
                m_Url = value;
            }
        }

        public void Prepare()
        {
            if (isPrepared || request != null || string.IsNullOrEmpty(m_Url)) return;
            request = UnityWebRequest.Get(m_Url);
            request.SendWebRequest();
        }

        public void Play()
        {
            if (isPrepared)
            {
                if (time >= length) time = 0;
                isPlaying = true;
                return;
            }
            playWhenPrepared = true;
            Prepare();
        }

        public void Pause()
        {
            isPlaying = false;
            playWhenPrepared = false;
        }

        public void Stop()
        {
            request?.Abort();
            request = null;
            isPlaying = playWhenPrepared = isPrepared = false;
            time = 0;
        }

        void Tick()
        {
            // playOnAwake: playback starts whenever the player becomes active with a url.
            bool active = isActiveAndEnabled;
            if (active && !wasActive && playOnAwake && !string.IsNullOrEmpty(m_Url)) Play();
            wasActive = active;
            if (request != null && request.isDone)
            {
                var done = request;
                request = null;
                // Only the MP4 box layout is read, so WebM and other non-MP4 sources that Unity
                // can play end in errorReceived here.
                string failure = done.error ?? (ReadMp4(done.downloadHandler.data) ? null : "Cannot read an MP4 video header from " + m_Url);
                done.Dispose();
                if (failure != null) { playWhenPrepared = false; errorReceived?.Invoke(this, failure); return; }
                isPrepared = true;
                prepareCompleted?.Invoke(this);
                if (playWhenPrepared) { playWhenPrepared = false; isPlaying = true; }
            }
            if (!isPlaying || !active) return;
            time += Time.deltaTime;
            if (time < length) return;
            time = length;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }

        // ISO media file boxes: moov/mvhd holds timescale and duration, moov/trak/tkhd the track size (16.16).
        bool ReadMp4(byte[] bytes)
        {
            width = height = 0;
            length = 0;
            Walk(bytes, 0, bytes.Length);
            return width > 0 && height > 0;
        }

        void Walk(byte[] b, int start, int end)
        {
            for (long at = start; at + 8 <= end;)
            {
                long size = BigEndian(b, at, 4);
                string type = Encoding.ASCII.GetString(b, (int)at + 4, 4);
                int header = 8;
                if (size == 1 && at + 16 <= end) { size = BigEndian(b, at + 8, 8); header = 16; }
                else if (size == 0) size = end - at;
                if (size < header || at + size > end) return;
                long body = at + header;
                if (type == "moov" || type == "trak") Walk(b, (int)body, (int)(at + size));
                else if (type == "mvhd" && size >= header + 32)
                {
                    bool wide = b[body] == 1;
                    long scale = BigEndian(b, body + (wide ? 20 : 12), 4);
                    long duration = BigEndian(b, body + (wide ? 24 : 16), wide ? 8 : 4);
                    if (scale > 0) length = (double)duration / scale;
                }
                else if (type == "tkhd" && width == 0 && size >= header + 84)
                {
                    width = (uint)(BigEndian(b, at + size - 8, 4) >> 16);
                    height = (uint)(BigEndian(b, at + size - 4, 4) >> 16);
                }
                at += size;
            }
        }

        static long BigEndian(byte[] b, long at, int count)
        {
            long v = 0;
            for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
            return v;
        }
    }
}
