/*
 * Drives one item of a horizontal selection scroller. Each frame it hides its visual when outside
 * a world-space rectangle around the screen. It reports itself as selected when its x lies within
 * 50 units of the scroller's center. It then eases toward an enlarged, raised pose or back to its
 * rest pose. Init must run first to set the bounds, the state callback and the rest position.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace velrabex
{
    public class SelectedScrollItemView : View
    {
        [SerializeField] private GameObject _view;

        /// <summary>
        /// These are flags, so states can be combined, for example Open | Bonus = 10.
        /// </summary>
        [Flags] public enum ItemState
        {
            Select = 1 << 0,
            Open = 1 << 1,
            Lock = 1 << 2,
            Bonus = 1 << 3,
        }


        private SelectedScrollView _selectedScrollView;
        private ItemState _state = ItemState.Lock;
        private Vector2 _startPosition;
        private Vector2 _selectPosition;

        private Vector3 _startScale;
        private Vector3 _selectScale;

        private Func<bool, ItemState> DelegateGetState;

        /// <summary>
        /// These pixel-sized bounds hold only until Init replaces them with world units.
        /// </summary>
        private Rect _screenRect = new Rect(0, 0, Screen.width, Screen.height);

        public Vector2 ItemSize { get; private set; }

        public void Init(SelectedScrollView selectedScrollView, Func<bool, ItemState> getStateFunc)
        {
            // The top-right screen corner in world units, grown by 1 on each axis, gives a rect
            // centred on the origin; a corner at (5, 3) spans -6..6 by -4..4.
            Vector2 screenSize =
                selectedScrollView.Camera.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
            screenSize.x++;
            screenSize.y++;
            _screenRect = new Rect(-screenSize.x, -screenSize.y, screenSize.x * 2, screenSize.y * 2);
            DelegateGetState = getStateFunc;
            _selectedScrollView = selectedScrollView;

            // The rest position is taken at Init; call UpdateStartPosition again if the layout
            // moves the item.
            UpdateStartPosition();
            _selectPosition = new Vector2(0, 1.5f);

            _startScale = new Vector3(1, 1, 1);
            _selectScale = new Vector3(1.5f, 1.5f, 1.5f);
            transform.localScale = _startScale;

            CalculateItemRect();
        }

        public void UpdateStartPosition()
        {
            _startPosition = transform.localPosition;
        }


        public void Select(bool select)
        {
            // The state comes only from the injected callback; Select does not change position or
            // scale.
            _state = DelegateGetState.Invoke(select);
        }


        public static void SetLayerRecursively(GameObject go, int layerNumber)
        {
            foreach (var trans in go.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = layerNumber;
            }
        }

        protected virtual void CalculateItemRect()
        {
            // The size is read from a RectTransform on this object, so one must be present.
            ItemSize = GetComponent<RectTransform>().sizeDelta;
        }

        private void Update()
        {
            // Only the x and y of the world position are tested.
            if (!_screenRect.Contains(transform.position))
            {
                SetEnable(false);
                return;
            }

            SetEnable(true);

            if (_selectedScrollView == null)
            {
                return;
            }

            var screenCenter = _selectedScrollView.GetCenter().x;
            // This uses the container offset plus the rest x rather than the animated position, so
            // the raise does not affect selection.
            var position = _selectedScrollView.Container.localPosition.x + _startPosition.x;

            if (position > screenCenter - 50f && position < screenCenter + 50f)
            {
                _selectedScrollView.SelectItem(this);
            }

            if (_selectedScrollView.SelectedItem == this)
            {
                // The selected item lerps in world space toward (0, 1.5), while the others lerp
                // locally back to rest; a factor of deltaTime*10 closes about a sixth of the gap
                // per frame at 60 fps.
                transform.position = Vector2.Lerp(transform.position, _selectPosition, Time.deltaTime * 10f);
                transform.localScale = Vector3.Lerp(transform.localScale, _selectScale, Time.deltaTime * 10f);
            }
            else
            {
                transform.localPosition = Vector2.Lerp(transform.localPosition, _startPosition, Time.deltaTime * 10f);
                transform.localScale = Vector3.Lerp(transform.localScale, _startScale, Time.deltaTime * 10f);
            }
        }

        private void SetEnable(bool enable)
        {
            _view.SetActive(enable);
        }
    }
}
