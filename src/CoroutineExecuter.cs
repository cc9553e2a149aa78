using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed actions and coroutines for any caller, plain classes included, on a hidden
/// behaviour that lives as long as the game, so they go on after the caller is destroyed.
/// </summary>
public static class CoroutineExecuter
{
    private static CoroutineExecuterBehaviour _host;

    private static CoroutineExecuterBehaviour Host
    {
        get
        {
            if (_host == null)
            {
                var go = new GameObject("CoroutineExecuter");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _host = go.AddComponent<CoroutineExecuterBehaviour>();
            }
            return _host;
        }
    }

    /// <summary>
    /// Calls the action once, after the given seconds of game time.
    /// </summary>
    public static void Execute(Action action, float seconds)
    {
        Host.StartCoroutine(Delay(action, seconds));
    }

    public static void Execute(IEnumerator routine)
    {
        Host.StartCoroutine(routine);
    }

    private static IEnumerator Delay(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}

/// <summary>
/// The behaviour that CoroutineExecuter runs its coroutines on.
/// </summary>
public class CoroutineExecuterBehaviour : MonoBehaviour
{
}
