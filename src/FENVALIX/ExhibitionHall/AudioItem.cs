/*
 * Plays one audio clip downloaded from a URL through a single AudioSource. Init puts the object
 * under the AudioManager and creates the source once. Play(url, ...) stores the loop flag and
 * callbacks, downloads the raw bytes, decodes mp3 or wav by the URL ending, and starts playback
 * only if the object is active and a clip exists. A Timer set to the clip length fires the end
 * callback, and Pause, UnPause and Stop keep that timer in step with the source. Setting
 * isAudioInterrupt to 0 makes Pause and Stop do nothing.
 */
using System.Collections;
using FENVALIX.Common;
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    public class AudioItem : MonoBehaviour
    {
        public AudioManager audioMgr;
        Timer timer;

        public AudioSource audioSource;
        bool loop = false;
        bool playOnAwake = false;
        string url;

        public int isAudioInterrupt = 1;
        System.Action<Timer> onPlayEnd;
        System.Action<Timer> onPlayStart;
        public void Init(AudioManager audioMgr, bool loop = false, bool playOnAwake = false)
        {
            this.audioMgr = audioMgr;
            this.loop = loop;
            this.playOnAwake = playOnAwake;
            Initlization();

        }
        void Initlization()
        {
            // A second Init neither reparents again nor adds a second AudioSource.
            if (audioSource != null) { return; }
            transform.SetParent(audioMgr.transform);
            transform.localPosition = Vector3.zero;
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;

        }
        void Play()
        {
            // Stopping first makes a replay start from the beginning instead of continuing.
            audioSource.Stop();
            audioSource.Play();
            // Cancelling the previous timer keeps an earlier clip's end callback from firing
            // during this one.
            Timer.Cancel(timer);
            timer = Timer.Register(audioSource.clip.length, OnPlayFinished, (time) =>
            {

            });
            onPlayStart?.Invoke(timer);
            StartCoroutine(nameof(CheckStop));
        }
        IEnumerator CheckStop()
        {
            yield return new WaitWhile(() => audioSource.isPlaying);
        }

        public void Play(string url,
            System.Action<Timer> playStart = null,
            System.Action<Timer> playEnd = null, bool loop = false)
        {
            this.url = url;
            this.loop = loop;
            // audioSource exists only after Init, so Init must come before this call.
            audioSource.loop = this.loop;
            onPlayStart = playStart;
            onPlayEnd = playEnd;
            DownLoadClip();
        }
        public void Pause()
        {
            if (isAudioInterrupt == 0) { return; }
            timer?.Pause();
            audioSource.Pause();
        }
        public void UnPause()
        {
            if (!audioSource.isPlaying)
                audioSource.UnPause();
            timer?.Resume();
        }
        public void Stop()
        {
            if (isAudioInterrupt == 0) { return; }
            // Deactivating the object also means a download finishing later will not start
            // playback, because of the activeSelf check.
            gameObject.SetActive(false);
            audioSource.Stop();
            Timer.Cancel(timer);
        }

        public bool isPlaying()
        {
            return audioSource.isPlaying;
        }
        void DownLoadClip()
        {
            Debug.Log("audioUrl:" + url);
            QJDownloader.LoadRawAsset<byte[]>(url, (bytes) =>
            {
                // The match is case-sensitive and checks only the end of the URL. Any other ending
                // leaves the previous clip in place.
                if (url.EndsWith("mp3"))
                {
                    audioSource.clip = NAudioHelper.FromMp3Data(bytes);
                }
                else if (url.EndsWith("wav"))
                {
                    audioSource.clip = NAudioHelper.FromWavData(bytes);
                }
                if (gameObject.activeSelf && audioSource.clip != null)
                {
                    Play();
                }

            }, error =>
            {
                Debug.LogError(error);
            });
        }
        void OnPlayFinished()
        {
            Timer.Cancel(timer);
            onPlayEnd?.Invoke(timer);
        }

        public void UnLoad()
        {
            // When Init created the source, this destroys this item's own GameObject.
            Destroy(audioSource.gameObject);
            audioSource = null;
            loop = false;
            playOnAwake = false;
            url = string.Empty;
        }
    }
}
