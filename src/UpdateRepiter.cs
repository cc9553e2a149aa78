/*
 * Runs an action repeatedly on a timer driven by the caller's per-frame Update deltas; Init must
 * run first, or Update does nothing.
 */
using System;

public class UpdateRepiter
{
    public float Delay { get; private set; }

    private Action _action;
    private float _defDelay;
    private float _currentPhase;

    public void Update(float delta)
    {
        if (_action == null)
            return;

        _currentPhase += delta;
        // Strictly greater, and the overshoot is dropped: with Delay 1 and deltas of 0.4, the
        // action fires on the third call (1.2) and the phase restarts at 0.
        if (_currentPhase > Delay)
        {
            _currentPhase = 0;
            _action();
        }
    }

    public void SetDelay(float delay)
    {
        _currentPhase = 0;
        Delay = delay;
    }

    public void ResetDelay()
    {
        SetDelay(_defDelay);
    }

    public void Init(Action action, float delay)
    {
        _action = action;
        Delay = delay;
        _defDelay = delay;
        _currentPhase = 0;
    }

    public void ResetTimer()
    {
        _currentPhase = 0;
    }

    public void SkipTimer()
    {
        // The next Update with any positive delta fires the action.
        _currentPhase = Delay;
    }
}
