using System.Collections;
using dorridor;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// The player's move input: each frame while IsActive and IsTouchActive are both on, an arrow
    /// key or a swipe (a mouse or touch drag past a threshold; the longer axis decides) dispatches
    /// InputSignal with that side. One swipe gives one move.
    /// </summary>
    public class TouchInput
    {
        /// <summary>
        /// Part of the shorter screen side a drag must cover to count as a swipe.
        /// </summary>
        private const float SwipeThreshold = 0.05f;

        [Inject]
        public RoutineRunner RoutineRunner { get; set; }

        [Inject]
        public InputSignal InputSignal { get; set; }

        /// <summary>
        /// Off while the debug menu is open.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// On while the level accepts moves.
        /// </summary>
        public bool IsTouchActive { get; set; }

        private bool _isSwiping;
        private Vector2 _swipeStart;

        public TouchInput()
        {
            IsActive = true;
        }

        [PostConstruct]
        public void PostConstruct()
        {
            RoutineRunner.StartCoroutine(UpdateInput());
        }

        private IEnumerator UpdateInput()
        {
            while (true)
            {
                if (IsActive && IsTouchActive)
                {
                    ReadInput();
                }
                else
                {
                    _isSwiping = false;
                }
                yield return null;
            }
        }

        private void ReadInput()
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                InputSignal.Dispatch(Side2D.Up);
                return;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                InputSignal.Dispatch(Side2D.Bottom);
                return;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                InputSignal.Dispatch(Side2D.Left);
                return;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                InputSignal.Dispatch(Side2D.Right);
                return;
            }

            bool isDown;
            bool isHeld;
            Vector2 position;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                isDown = touch.phase == TouchPhase.Began;
                isHeld = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
                position = touch.position;
            }
            else
            {
                isDown = Input.GetMouseButtonDown(0);
                isHeld = Input.GetMouseButton(0);
                position = Input.mousePosition;
            }

            if (isDown)
            {
                _isSwiping = true;
                _swipeStart = position;
                return;
            }
            if (!isHeld)
            {
                _isSwiping = false;
                return;
            }
            if (!_isSwiping)
            {
                return;
            }

            Vector2 delta = position - _swipeStart;
            if (delta.magnitude < Mathf.Min(Screen.width, Screen.height) * SwipeThreshold)
            {
                return;
            }

            _isSwiping = false;
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                InputSignal.Dispatch(delta.x > 0 ? Side2D.Right : Side2D.Left);
            }
            else
            {
                InputSignal.Dispatch(delta.y > 0 ? Side2D.Up : Side2D.Bottom);
            }
        }
    }
}
