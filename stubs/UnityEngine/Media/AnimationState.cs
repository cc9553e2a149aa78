// Stands in for UnityEngine.AnimationState (Unity is not on this machine): one clip of an
// Animation component; its time runs with the game clock (Time.time) while it plays.
namespace UnityEngine
{
    public class AnimationState
    {
        private float _speed = 1f;
        private bool _playing;
        // Game time at which the state's time was (or would have been) zero at the current speed.
        private float _startTime;
        private float _stoppedTime;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; private set; }

        public float length { get { return clip.length; } }

        public float speed
        {
            get { return _speed; }
            set
            {
                float t = time;
                _speed = value;
                time = t;
            }
        }

        /// <summary>
        /// Seconds into the clip; it stops at the clip's end, where the state stops playing.
        /// </summary>
        public float time
        {
            get
            {
                if (!_playing)
                {
                    return _stoppedTime;
                }
                float t = (Time.time - _startTime) * _speed;
                return t < length ? t : length;
            }
            set
            {
                _stoppedTime = value;
                _startTime = Time.time - (_speed != 0f ? value / _speed : 0f);
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool IsPlaying
        {
            get { return _playing && (Time.time - _startTime) * _speed < length; }
        }

        internal void Play()
        {
            _playing = true;
            time = 0f;
        }

        internal void Stop()
        {
            _playing = false;
            _stoppedTime = 0f;
        }
    }
}
