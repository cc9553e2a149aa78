// Stands in for UnityEngine.AudioClip (Unity is not on this machine): a named clip of silence
// with its sample count and rate; length = samples / frequency.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
