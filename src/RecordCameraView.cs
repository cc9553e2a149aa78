/*
 * Exposes the Camera on the same GameObject and forwards Unity's pre-render and post-render
 * callbacks as signals, so listeners can run work around each frame this camera draws, with
 * orthographic transparency sorting set in Awake.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using strange.framework.api;

using UnityEngine;


    public class RecordCameraView : View
    {
        public Signal PreRendererSignal = new Signal();

        public Signal PostRendererSignal = new Signal();

        public Camera Camera
        {
            get; private set;
        }

        protected override void Awake()
        {
            base.Awake();

            this.Camera = this.transform.GetComponent<Camera>();
            this.Camera.transparencySortMode = TransparencySortMode.Orthographic;
        }

        private void OnPreRender()
        {
            this.PreRendererSignal.Dispatch();
        }

        private void OnPostRender()
        {
            this.PostRendererSignal.Dispatch();
        }
    }
