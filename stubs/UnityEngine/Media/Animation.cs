// Stands in for UnityEngine.Animation, the legacy animation component (Unity is not on this
// machine): clips by name; Play starts one (stopping the others) and it plays for its length in
// game time (Time.time). It moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private AnimationClip _playing;
        private string _playingName;
        private float _startTime;

        /// <summary>
        /// The default clip, played by Play().
        /// </summary>
        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return _playing != null && Time.time - _startTime < _playing.length; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips[newName] = clip;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            Start(clip, clip.name);
            return true;
        }

        public bool Play(string animation)
        {
            AnimationClip found;
            if (!_clips.TryGetValue(animation, out found))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\n"
                    + "Please attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            Start(found, animation);
            return true;
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && _playingName == name;
        }

        // As in Unity, a clip already playing goes on without rewinding.
        private void Start(AnimationClip clip, string name)
        {
            if (IsPlaying(name))
            {
                return;
            }
            _playing = clip;
            _playingName = name;
            _startTime = Time.time;
        }
    }
}
