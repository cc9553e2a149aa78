// Replaces the publisher's SDK back-button handler: a stack of back actions that the
// phone's back key runs. Here the back key is Escape (UnityEngine.Input.GetKeyDown(KeyCode.Escape)).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screens push their back action and pop it themselves when they go. One press of the back key
/// runs the action on top once, if back is enabled. enableAfterShow / enableAfterHide enable back
/// once the screen object is shown / gone (checked every frame); setting backEnabled directly
/// cancels such a pending enable.
/// </summary>
public class NoodleBackHandler
{
    public delegate void BackDelegate();

    private static NoodleBackHandler _instance;

    static NoodleBackHandler()
    {
        Engine.Resetting += () => _instance = null;
    }

    /// <summary>
    /// Made on first use, with a hidden object that gives it its per-frame hook.
    /// </summary>
    public static NoodleBackHandler backHandlerInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NoodleBackHandler();
                var hook = new GameObject("NoodleBackHandler");
                Object.DontDestroyOnLoad(hook);
                hook.AddComponent<FrameHook>().Handler = _instance;
            }
            return _instance;
        }
    }

    private readonly List<BackDelegate> _stack = new List<BackDelegate>();

    private bool _backEnabled;

    private bool _isWaiting;

    private bool _isWaitingForShow;

    private GameObject _waitedObject;

    public bool backEnabled
    {
        get { return _backEnabled; }
        set
        {
            _backEnabled = value;
            _isWaiting = false;
            _waitedObject = null;
        }
    }

    /// <summary>
    /// Pushes the screen's back action and enables back once the screen is shown.
    /// </summary>
    public void setupBackAction(BackDelegate action, GameObject screenObject)
    {
        PushToBackStack(action);
        enableAfterShow(screenObject);
    }

    public void PushToBackStack(BackDelegate action)
    {
        _stack.Add(action);
    }

    public void PopStack()
    {
        if (_stack.Count > 0)
        {
            _stack.RemoveAt(_stack.Count - 1);
        }
    }

    public BackDelegate PeekBackStack()
    {
        return _stack.Count > 0 ? _stack[_stack.Count - 1] : null;
    }

    public void enableAfterShow(GameObject screenObject)
    {
        Wait(screenObject, true);
    }

    public void enableAfterHide(GameObject screenObject)
    {
        Wait(screenObject, false);
    }

    private void Wait(GameObject screenObject, bool forShow)
    {
        _isWaiting = true;
        _isWaitingForShow = forShow;
        _waitedObject = screenObject;
    }

    private void OnFrame()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && _backEnabled && _stack.Count > 0)
        {
            _stack[_stack.Count - 1]();
        }

        if (!_isWaiting)
        {
            return;
        }
        bool isGone = _waitedObject == null;
        bool isShown = !isGone && _waitedObject.activeInHierarchy;
        bool isReached = _isWaitingForShow == isShown;
        if (isReached)
        {
            _backEnabled = true;
        }
        if (isReached || isGone)
        {
            _isWaiting = false;
            _waitedObject = null;
        }
    }

    /// <summary>
    /// The hidden object's component that calls the handler every frame.
    /// </summary>
    public sealed class FrameHook : MonoBehaviour
    {
        public NoodleBackHandler Handler;

        private void Update()
        {
            Handler.OnFrame();
        }
    }
}
