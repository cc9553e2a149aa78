using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls an action every interval of game time until stopped; the first call comes one interval
/// after Start. Drives itself through CoroutineExecuter.
/// </summary>
public class InvokeRepiter
{
    private Action _action;
    private float _interval;
    private float _elapsed;
    private int _waitSteps;
    private bool _isPaused;
    // Each Start begins a new run; a coroutine of an older run sees another number and ends.
    private int _run;

    public void Start(Action action, float seconds)
    {
        _run++;
        _action = action;
        _interval = seconds;
        _elapsed = 0;
        _waitSteps = 0;
        _isPaused = false;
        CoroutineExecuter.Execute(Tick(_run));
    }

    public void Stop()
    {
        _run++;
        _action = null;
    }

    /// <summary>
    /// Holds the timer; the time already run since the last call is kept.
    /// </summary>
    public void Pause()
    {
        _isPaused = true;
    }

    public void UnPause()
    {
        _isPaused = false;
    }

    /// <summary>
    /// The next count intervals pass without a call.
    /// </summary>
    public void WaitStep(int count)
    {
        _waitSteps = count;
    }

    private IEnumerator Tick(int run)
    {
        while (true)
        {
            yield return null;
            if (run != _run)
            {
                yield break;
            }
            if (_isPaused)
            {
                continue;
            }

            _elapsed += Time.deltaTime;
            // One call per whole interval run, so a long frame does not lose calls.
            while (_elapsed >= _interval && run == _run && !_isPaused)
            {
                _elapsed -= _interval;
                if (_waitSteps > 0)
                {
                    _waitSteps--;
                }
                else
                {
                    _action();
                }
            }
        }
    }
}
