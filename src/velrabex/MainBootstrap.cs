/*
 * Starts the app's StrangeIoC context and watches Unity's log for exceptions. The log handler is
 * attached only while the object is enabled, and Start applies input and frame-rate settings
 * before creating MainContext.
 */
using strange.extensions.context.impl;

namespace velrabex
{
    public class MainBootstrap : ContextView
    {
        public bool IsClearStorage;

        private void OnEnable()
        {
            UnityEngine.Application.logMessageReceived += OnLogException;
        }

        private void OnDisable()
        {
            UnityEngine.Application.logMessageReceived -= OnLogException;
        }

        private static void OnLogException(string _message, string _stackTrace, UnityEngine.LogType _logType)
        {
            // Only Exception entries are handled; errors, warnings and plain logs pass through.
            if (_logType != UnityEngine.LogType.Exception)
            {
                return;
            }

            if (UnityEngine.Application.isEditor)
            {
                // In the editor an exception pauses play; in a build it is reported to
                // AnalyticTrack and the app quits.
                UnityEngine.Debug.Break();
            }
            else
            {
                AnalyticTrack.LogError(_message);
                UnityEngine.Application.Quit();
            }
        }

        private void Start()
        {            
            UnityEngine.Input.multiTouchEnabled = false;
            UnityEngine.Application.targetFrameRate = 60;

            context = new MainContext(this);
        }
    }
}
