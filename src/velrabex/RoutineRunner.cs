using System.Collections;
using strange.extensions.context.api;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// Runs coroutines for plain (non-MonoBehaviour) classes such as TouchInput, on a behaviour added
    /// to the context view, so they live as long as the context.
    /// </summary>
    public class RoutineRunner
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView { get; set; }

        private RoutineRunnerBehaviour _behaviour;

        [PostConstruct]
        public void PostConstruct()
        {
            _behaviour = ContextView.AddComponent<RoutineRunnerBehaviour>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return _behaviour.StartCoroutine(routine);
        }
    }

    /// <summary>
    /// The behaviour that RoutineRunner runs its coroutines on.
    /// </summary>
    public class RoutineRunnerBehaviour : MonoBehaviour
    {
    }
}
