// Stand-in for Unity's audio: a source plays its clip for the clip's length; nothing is heard.
namespace UnityEngine
{
    public enum AudioType { MPEG = 13 }

    public partial class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        float startedAt = -1f;
        bool paused;
        float pausedAt;

        /// <summary>
        /// This counts seconds since Play, ignoring pitch and never wrapping on loop, unlike
        /// Unity's playback position in the clip.
        /// </summary>
        public float time { get { return startedAt < 0f ? 0f : (paused ? pausedAt : Time.unscaledTime) - startedAt; } }
        public bool isPlaying
        {
            get { return startedAt >= 0f && !paused && clip != null && (loop || time < clip.length); }
        }

        public void Play()
        {
            startedAt = Time.unscaledTime;
            paused = false;
        }
        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }
        public void UnPause()
        {
            if (!paused) return;
            startedAt += Time.unscaledTime - pausedAt;
            paused = false;
        }
        public void Stop() { startedAt = -1f; paused = false; }
    }

    public static partial class AudioListener
    {
        public static float volume = 1f;
    }
}
