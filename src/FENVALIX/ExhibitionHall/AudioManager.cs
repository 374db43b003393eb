/*
 * A play by id increments the channel's playId and asks AudioNetApi for the audio record. Play
 * receives the record's URL only if no later play or stop has changed playId meanwhile. Each
 * channel's AudioItem is created on first use and then reused. The Timer it reports when a clip
 * starts is kept on the channel, so Pause, UnPause and Stop can hold, resume or cancel that clip's
 * end. Volumes are stored per channel and reapplied at every Play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 音频管理: 音效/解说(sound)、路径解说(path)、背景音乐(music) 三个通道, 各用一个 AudioItem 播放.
    /// 音频 id 通过 AudioNetApi 取到文件地址 (type "public" 走公共音频接口), 下载解码后播放, 播完调用 onEnd.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        class Channel
        {
            public string name;
            public AudioItem item;
            /// <summary>AudioItem 按片长注册的结束计时器, 随播放暂停/继续/停止.</summary>
            public Timer timer;
            /// <summary>每次播放或停止加一, 晚到的查询结果不会再开始旧的播放.</summary>
            public int playId;
            /// <summary>
            /// Stored so that a volume set before the AudioItem exists, or between clips, still
            /// reaches the next Play.
            /// </summary>
            public float volume = 1f;
        }

        Channel sound = new Channel { name = "SoundItem" };
        Channel pathSound = new Channel { name = "PathSoundItem" };
        Channel music = new Channel { name = "MusicItem" };

        #region 音效
        public void PlaySound(long audioId, string audioType = "user", bool loop = false, Action onEnd = null, Action onStart = null)
        {
            PlayById(sound, audioId, audioType, loop, onEnd, onStart);
        }

        public void PlaySound(string url, bool loop = false, Action onEnd = null)
        {
            // The URL overload skips the lookup but still advances playId, so any id lookup
            // pending on this channel is dropped. For example, if PlaySound(id) left playId at 3,
            // this call makes it 4, and that lookup's callback sees 3 != 4 and returns.
            Play(sound, ++sound.playId, url, loop, onEnd, null);
        }

        public void StopSound() { Stop(sound); }
        public void PauseSound() { Pause(sound); }
        public void UnPauseSound() { UnPause(sound); }

        public bool SoundIsPlaying()
        {
            return sound.item != null && sound.item.audioSource != null && sound.item.isPlaying();
        }
        #endregion

        #region 路径解说
        public void PlayPathSound(long audioId, string audioType = "user", bool loop = false, Action onEnd = null)
        {
            PlayById(pathSound, audioId, audioType, loop, onEnd, null);
        }

        public void StopPathSound() { Stop(pathSound); }
        public void PausePathSound() { Pause(pathSound); }
        public void UnPausePathSound() { UnPause(pathSound); }
        #endregion

        #region 背景音乐
        /// <summary>
        /// isAudioInterrupt 为 0 时音乐不可打断: AudioItem 的 Pause/Stop 不起作用.
        /// </summary>
        public void PlayMusic(long audioId, string audioType, bool repeat, int isAudioInterrupt)
        {
            // GetItem creates the item now, so the flag is set before the clip starts; it is set
            // even when audioId is 0 and nothing is requested.
            GetItem(music).isAudioInterrupt = isAudioInterrupt;
            PlayById(music, audioId, audioType, repeat, null, null);
        }

        public void StopMusic() { Stop(music); }
        #endregion

        #region 音量
        public void ChangeBgAudioVolum(float value)
        {
            SetVolume(music, value);
        }

        public void ChangeEffectAudioVolum(float value)
        {
            SetVolume(sound, value);
            SetVolume(pathSound, value);
        }
        #endregion

        #region 音频信息
        public void GetAudioData(long audioId, string audioType, Action<AudioBackVO> onComplete)
        {
            NetApiFactory.GetFactor<AudioNetApi>().GetItem(audioId, audioType, onComplete);
        }

        /// <summary>
        /// 把音频名称写到文本上; 没有音频(id 为 0)时清空.
        /// </summary>
        public void SetAudioName(long audioId, string audioType, Text text)
        {
            if (text == null) return;
            text.text = string.Empty;
            if (audioId == 0) return;
            GetAudioData(audioId, audioType, vo =>
            {
                // Unity's == on a destroyed Text gives true, so a label destroyed before the reply
                // arrives is skipped.
                if (text != null) text.text = vo.name;
            });
        }
        #endregion

        void PlayById(Channel ch, long audioId, string audioType, bool loop, Action onEnd, Action onStart)
        {
            // 没有音频的点/路径不发请求.
            if (audioId == 0) return;
            // Captured by the callback below; any later PlayById, PlaySound(url) or Stop on this
            // channel increments ch.playId and makes this reply stale.
            int playId = ++ch.playId;
            GetAudioData(audioId, audioType, vo =>
            {
                if (playId != ch.playId) return;
                Play(ch, playId, vo.url, loop, onEnd, onStart);
            });
        }

        void Play(Channel ch, int playId, string url, bool loop, Action onEnd, Action onStart)
        {
            // An empty URL plays nothing, but playId was already advanced, so a clip still playing
            // from before keeps going while its onEnd no longer fires.
            if (string.IsNullOrEmpty(url)) return;
            // 服务端返回的是存储路径, 需拼上资源地址; 完整地址原样使用.
            if (!url.Contains("://")) url = ExhibitionHallConst.RESOURCES_URL + url;
            AudioItem item = GetItem(ch);
            // AudioItem.Stop 会隐藏物体, 重新播放前显示.
            item.gameObject.SetActive(true);
            item.audioSource.volume = ch.volume;
            item.Play(url, timer =>
            {
                // Only one end timer is kept per channel: a timer left from the previous clip is
                // cancelled, so Pause and UnPause act on the current one.
                if (ch.timer != null && ch.timer != timer) Timer.Cancel(ch.timer);
                ch.timer = timer;
                onStart?.Invoke();
            }, timer =>
            {
                // A late end of an older clip must not clear the newer clip's timer.
                if (ch.timer == timer) ch.timer = null;
                // 循环播放没有结束.
                if (!loop && playId == ch.playId) onEnd?.Invoke();
            }, loop);
        }

        void Stop(Channel ch)
        {
            // Incremented before the null check, so a pending lookup is dropped even when nothing
            // has played yet.
            ch.playId++;
            if (ch.item == null || ch.item.audioSource == null) return;
            ch.item.Stop();
            // If AudioItem.Stop left the clip playing, its timer is kept so the end is still
            // timed; its onEnd will not fire because playId has moved on.
            if (ch.item.isPlaying()) return;
            Timer.Cancel(ch.timer);
            ch.timer = null;
        }

        void Pause(Channel ch)
        {
            if (ch.item == null || ch.item.audioSource == null) return;
            ch.item.Pause();
            if (!ch.item.isPlaying()) ch.timer?.Pause();
        }

        void UnPause(Channel ch)
        {
            if (ch.item == null || ch.item.audioSource == null) return;
            ch.item.UnPause();
            if (ch.item.isPlaying()) ch.timer?.Resume();
        }

        void SetVolume(Channel ch, float value)
        {
            ch.volume = value;
            if (ch.item != null && ch.item.audioSource != null) ch.item.audioSource.volume = value;
        }

        AudioItem GetItem(Channel ch)
        {
            if (ch.item == null)
            {
                ch.item = new GameObject(ch.name).AddComponent<AudioItem>();
                ch.item.Init(this);
            }
            return ch.item;
        }
    }
}
