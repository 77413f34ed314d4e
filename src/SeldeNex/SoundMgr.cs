/*
 * Plays one-shot effects and background music through two AudioSources that Awake adds. Static
 * methods act on the most recently awakened instance. The Sound switch is stored in PlayerPrefs;
 * while it is off, play calls return early, and switching it off stops the music. Clips load from
 * Resources at "Sound/" followed by the numeric id.
 */
using UnityEngine;

namespace SeldeNex
{
    /// <summary>
    /// 声音管理：音效与背景音乐，开关存档
    /// </summary>
    public class SoundMgr : MonoBehaviour
    {
        public enum PlayMode
        {
            Single,
            Loop,
        }

        private const string SoundKey = "Sound";
        private static SoundMgr _instance;
        private AudioSource _audioEffect;
        private AudioSource _audioMusic;

        public static bool Sound
        {
            // A missing key reads as 1, so sound is on for a fresh install.
            get { return PlayerPrefs.GetInt(SoundKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(SoundKey, value ? 1 : 0);
                if (!value)
                {
                    StopBackgroundMusic();
                }
            }
        }

        private void Awake()
        {
            _instance = this;
            _audioEffect = gameObject.AddComponent<AudioSource>();
            _audioMusic = gameObject.AddComponent<AudioSource>();
        }

        public static void PlaySoundByID(int id)
        {
            PlaySingle(Resources.Load<AudioClip>("Sound/" + id), 1f);
        }

        public static void PlaySingle(AudioClip clip, float volume)
        {
            // Calls made before any SoundMgr has woken, or with a clip that failed to load, are
            // dropped without a message.
            if (!Sound || _instance == null || clip == null) return;
            _instance._audioEffect.PlayOneShot(clip, volume);
        }

        public static void PlayMusic(int id, PlayMode mode)
        {
            if (!Sound || _instance == null) return;
            _instance._audioMusic.clip = Resources.Load<AudioClip>("Sound/" + id);
            _instance._audioMusic.loop = mode == PlayMode.Loop;
            _instance._audioMusic.Play();
        }

        public static void StopBackgroundMusic()
        {
            if (_instance != null)
            {
                _instance._audioMusic.Stop();
            }
        }
    }
}
