// Stands in for Unity's UnityEngine.Events.UnityEvent and UnityAction: a list of listeners that
// Invoke calls in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}
