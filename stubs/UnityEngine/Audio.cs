// Stand-in for Unity's audio: AudioClip is a blank named asset, AudioSource keeps its state (clip,
// volume, playing...) and remembers the last one-shot; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1, m_Pitch = 1;
        bool paused;

        public AudioClip clip { get; set; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3, 3); }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public float dopplerLevel { get; set; } = 1;
        public bool isPlaying { get; private set; }

        // What the last PlayOneShot played, for tests to read.
        public AudioClip LastOneShotClip { get; private set; }

        // As in Unity, a playOnAwake source plays each time its object becomes active, and any source stops when it goes inactive.
        internal override void EngineActiveChanged(bool active)
        {
            if (!active) Stop();
            else if (playOnAwake && clip != null) Play();
        }
        internal override void EngineAwake() => EngineActiveChanged(true);

        public void Play() { isPlaying = clip != null; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastOneShotClip = clip;
        }
    }
}
