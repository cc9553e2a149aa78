// Stands in for UnityEngine.AudioClip (Unity is not on this machine): a named clip of silence;
// its length is its sample count over its sample rate.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int _samples;
        private int _frequency;

        private AudioClip()
        {
        }

        public float length { get { return _frequency > 0 ? _samples / (float)_frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
        }
    }
}
