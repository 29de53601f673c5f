// Stand-in for UnityEngine's audio (engine not present): AudioClip, AudioSource and AudioListener hold their values; nothing sounds.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip lasts 1 s.</summary>
        public float length = 1f;
        public int frequency = 44100;
        public int channels = 1;
        public int samples { get { return (int)(length * frequency); } }
        private AudioClip() { }
    }

    /// <summary>Playing lasts the clip's length (measured on Time.realtimeSinceStartup) unless looping, until Stop.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool _playing, _paused;
        [NonSerialized] private float _start, _pausedAt, _oneShotEnd = float.MinValue;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public bool ignoreListenerPause;

        private static float Now { get { return Time.realtimeSinceStartup; } }
        private float Length { get { return clip != null ? clip.length / Math.Max(0.01f, Math.Abs(pitch)) : 0f; } }

        public float time
        {
            get
            {
                if (!_playing || clip == null) return 0f;
                float t = Math.Max(0f, (_paused ? _pausedAt : Now) - _start);
                return loop && clip.length > 0 ? t % Length : Math.Min(t, Length);
            }
            set { _start = (_paused ? _pausedAt : Now) - value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!_paused && Now < _oneShotEnd) return true;
                if (!_playing || _paused || clip == null) return false;
                float t = Now - _start;
                return t >= 0 && (loop || t < Length);
            }
        }

        public void Play() { if (clip == null) return; _playing = true; _paused = false; _start = Now; }
        public void PlayDelayed(float delay) { Play(); _start = Now + delay; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored; a one-shot only keeps isPlaying true for the clip's length,
        /// unscaled by pitch.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) _oneShotEnd = Math.Max(_oneShotEnd, Now + clip.length); }
        public void Stop() { _playing = false; _paused = false; _oneShotEnd = float.MinValue; }
        public void Pause() { if (!_paused) { _paused = true; _pausedAt = Now; } }
        public void UnPause() { if (_paused) { _paused = false; _start += Now - _pausedAt; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
