using UnityEngine;

/// <summary>
/// An Audio Event Asset, a source to play an event from.
/// The AudioSource Will be passed from the AudioSourcePool when an event is triggered
/// 
/// Used to play various types of audio from a single event (for example a set of footsteps). 
/// Create event types like this by inheriting from this abstract base
/// </summary>
namespace GALMEZA.Reusable.Scriptable
{
    /// <summary>
    /// Concrete events decide how to configure and play the given source.
    /// </summary>
    public abstract class AudioEvent : ScriptableObject
    {
        public abstract void Play(AudioSource source);
    }

    /// <summary>
    /// The default way to play an audio event (plays a random clip from the clips array).
    /// Randomises volume and pitch based on a numerical range.
    /// </summary>
    [CreateAssetMenu(menuName = "Audio Events/Simple")]
    public class SimpleAudioEvent : AudioEvent
    {
        public AudioClip[] Clips;
        [MinMaxRange(0, 1)]
        public RangedFloat Volume = new RangedFloat(0.9f, 1f);
        [MinMaxRange(0, 2)]
        public RangedFloat Pitch = new RangedFloat(0.9f, 1.1f);

        /// <summary>
        /// Play our event
        /// </summary>
        public override void Play(AudioSource source)
        {
            // An empty clip list plays nothing and leaves the source unchanged.
            if (Clips.Length == 0)
                return;

            // pick an audio clip to use randomly from the clips array
            source.clip = Clips[Random.Range(0, Clips.Length)];
            // set the volume and pitch
            source.volume = Volume.GetRandomValue();
            // Pitch ranges 0 to 2, so a default 0.9 to 1.1 varies playback speed by up to ten
            // percent.
            source.pitch = Pitch.GetRandomValue();

            source.Play();
        }
    }
}
