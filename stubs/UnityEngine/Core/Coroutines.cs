// Stands in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds.
// Engine runs them (see Engine.StartCoroutine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal Coroutine _waitFor;
        internal float _resumeTime;
        internal int _resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _root = routine;
            _stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
