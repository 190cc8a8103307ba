// Stand-in for Unity's audio components (AudioSource, AudioClip), used by the MAIN program's button hover sound.
// There is no audio device here: playing only marks the source as played.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int playCount { get; private set; }
        public void Play() => playCount++;
    }
}
