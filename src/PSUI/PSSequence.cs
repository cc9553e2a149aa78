using System;
using System.Collections.Generic;

/// <summary>
/// A queue of actions run one after another. An action that calls Wait holds the queue until the
/// release it got is called. Global namespace: LevelMessageView uses it without a using of PSUI.
/// </summary>
public class PSSequence
{
	private readonly Queue<Action> _actions = new Queue<Action>();

	private bool _isRunning;

	/// <summary>
	/// Counts the waits; a release only frees the wait it was handed out for.
	/// </summary>
	private int _waitId;

	private bool _isWaiting;

	public void Append(Action action)
	{
		_actions.Enqueue(action);
		Run();
	}

	/// <summary>
	/// Holds the queue: the next action starts only after release is called (once).
	/// </summary>
	public void Wait(out Action release)
	{
		int id = ++_waitId;
		_isWaiting = true;
		release = () =>
		{
			if (!_isWaiting || id != _waitId)
			{
				return;
			}
			_isWaiting = false;
			Run();
		};
	}

	private void Run()
	{
		// An action that appends or releases while it runs leaves the next step to this loop.
		if (_isRunning)
		{
			return;
		}
		_isRunning = true;
		try
		{
			while (!_isWaiting && _actions.Count > 0)
			{
				_actions.Dequeue()();
			}
		}
		finally
		{
			_isRunning = false;
		}
	}
}
