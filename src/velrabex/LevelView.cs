/*
 * Shows and hides a level's scene in step with the start and stop signals, driving the game
 * camera's orthographic size and a light's intensity. Start records the camera's size and
 * position, which Show restores each time. Stopping zooms the camera by result, hides the swinging
 * children and fades the light halfway through a delay, then deactivates everything at its end.
 * Every tween carries one id, so a single kill on start or stop cancels any pending hide.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using strange.extensions.mediation.impl;

namespace velrabex
{
    public class LevelView : View
    {
        [SerializeField]
        float _hideDelay = 3;

        [SerializeField]
        Light _light;

        /// <summary>
        /// Shared id for the zoom, the light fades and both delayed hide sequences.
        /// </summary>
        object ANIMATION_KEY = UniqueAnimationId.Get();
        List<SwingingMoveToBehaviour> _swingsList;
        float _orthoSizeStart = 10;
        Vector3 _cameraStartPosition;

        [Inject]
        public StartLevelSignal StartLevelSignal { get; private set; }

        [Inject]
        public StopLevelSignal StopLevelSignal { get; private set; }

        [Inject(GameElement.GAME_CAMERA)]
        public GameCameraView GameCamera { get; private set; }
       
        protected override void Awake()
        {
            base.Awake();
            _swingsList = GetComponentsInChildren<SwingingMoveToBehaviour>().ToList();
            _light.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            // Captured once so Show can undo the zoom that Hide leaves on the camera.
            _orthoSizeStart = GameCamera.Camera.orthographicSize;
            _cameraStartPosition = GameCamera.Camera.transform.localPosition;
            StartLevelSignal.AddListener(OnStartLevel);
            StopLevelSignal.AddListener(OnStopLevel);

            HideForce();
            // Tall screens use 12 instead of the captured size, e.g. a 1080x2340 portrait view has
            // aspect about 0.46; this runs after the capture, so it overrides it.
            if (GameCamera.Camera.aspect <= 0.5f)
                _orthoSizeStart = 12;
        }

        protected override void OnDestroy()
        {
            StartLevelSignal.RemoveListener(OnStartLevel);
            StopLevelSignal.RemoveListener(OnStopLevel);
            base.OnDestroy();
        }

        void OnStartLevel(int levelNumber)
        {
            // Cancels a pending hide so its final callback cannot deactivate the level just shown.
            DOTween.Kill(ANIMATION_KEY);
            Show();
        }

        void OnStopLevel(StopLevelType type)
        {
            DOTween.Kill(ANIMATION_KEY);
            Hide(type);
        }

        void Show()
        {
            GameCamera.Camera.orthographicSize = _orthoSizeStart;
            GameCamera.Camera.transform.localPosition = _cameraStartPosition;
            _light.intensity = 0;
            _light.gameObject.SetActive(true);

            gameObject.SetActive(true);
            _light
                .DOIntensity(1, 1)
                .SetId(ANIMATION_KEY);
        }

        void HideForce()
        {
            Kill();
        }

        void Hide(StopLevelType type)
        {
            // With the default _hideDelay of 3, Fail zooms to 0.8x over 1.5 s; every other result
            // fixes the delay at 3 s and zooms out to 2x, e.g. 10 to 20.
            float delay = _hideDelay;
            switch (type)
            {
                case StopLevelType.Fail:
                    GameCamera.Camera
                        .DOOrthoSize(_orthoSizeStart * 0.8f, delay / 2)
                        .SetEase(Ease.OutElastic)
                        .SetId(ANIMATION_KEY);
                    break;
                case StopLevelType.WinBoss:
                    delay = 3f;
                    GameCamera.Camera
                        .DOOrthoSize(_orthoSizeStart * 2, delay)
                        .SetEase(Ease.InQuad)
                        .SetId(ANIMATION_KEY);
                    break;
                default:
                    delay = 3f;
                    GameCamera.Camera
                        .DOOrthoSize(_orthoSizeStart * 2, delay)
                        .SetEase(Ease.InQuad)
                        .SetId(ANIMATION_KEY);
                    break;

            }

            // Halfway through the delay the swinging children hide and the light fades to zero
            // over 1 s.
            DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .AppendInterval(delay / 2)
                .AppendCallback(() =>
                {
                    foreach (var swing in _swingsList)
                    {
                        swing.HideAnimationMoveTo();
                    }

                    _light
                        .DOIntensity(0, 1)
                        .SetId(ANIMATION_KEY);
                });


            // At the full delay the light is switched off and Kill deactivates the level.
            DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .AppendInterval(delay)
                .AppendCallback(() =>
                {
                    _light.gameObject.SetActive(false);
                    Kill();
                });
        }

        void Kill()
        {
            DOTween.Kill(ANIMATION_KEY);
            gameObject.SetActive(false);
        }
    }
}
