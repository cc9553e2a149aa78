// Stands in for UnityEngine.AudioSource (Unity is not on this machine): it plays silently, but
// keeps Unity's clock: a clip plays for its length, `time` runs while it plays (on the unscaled
// frame clock, as Unity's audio ignores Time.timeScale), Pause holds it and a looping clip wraps.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;
        private bool _paused;
        // Clock time at which the clip position was zero, while playing.
        private float _startTime;
        // Clip position while not playing (stopped or paused).
        private float _position;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool mute { get; set; }

        public bool loop { get; set; }

        private float Length { get { return clip != null ? clip.length : 0f; } }

        private static float Clock { get { return Time.unscaledTime; } }

        public bool isPlaying
        {
            get { return _playing && !_paused && (loop || Clock - _startTime < Length); }
        }

        /// <summary>
        /// Seconds into the clip. A clip that has played to its end reads its length until it is
        /// played again or stopped.
        /// </summary>
        public float time
        {
            get
            {
                if (!_playing || _paused)
                {
                    return _position;
                }
                float t = Clock - _startTime;
                if (loop)
                {
                    return Length > 0f ? t % Length : 0f;
                }
                return t < Length ? t : Length;
            }
            set
            {
                _position = Mathf.Clamp(value, 0f, Length);
                _startTime = Clock - _position;
            }
        }

        /// <summary>
        /// Starts the clip: a paused clip goes on where it was, a playing or finished clip starts
        /// again from the beginning, a stopped clip starts at `time`.
        /// </summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (_playing && !_paused)
            {
                _position = 0f;
            }
            _playing = true;
            _paused = false;
            _startTime = Clock - _position;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _position = 0f;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _position = time;
                _paused = true;
            }
        }
    }
}
