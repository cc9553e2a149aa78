// Stands in for UnityEngine.Animation, the legacy animation component (Unity is not on this
// machine): clips by name; Play starts one (stopping the others) and it plays for its length in
// game time. It moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();

        /// <summary>
        /// The default clip, played by Play().
        /// </summary>
        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get { return _states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return _states.Exists(s => s.IsPlaying); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            AnimationState state = _states.Find(s => s.clip == clip);
            if (state == null)
            {
                AddClip(clip, clip.name);
                state = this[clip.name];
            }
            return Play(state);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\n"
                    + "Please attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            return Play(state);
        }

        private bool Play(AnimationState state)
        {
            foreach (AnimationState other in _states)
            {
                if (other != state)
                {
                    other.Stop();
                }
            }
            // As in Unity, a clip already playing goes on without rewinding.
            if (!state.IsPlaying)
            {
                state.Play();
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in _states)
            {
                state.Stop();
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.IsPlaying;
        }
    }
}
