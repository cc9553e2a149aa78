using System;
using UnityEngine;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// An item of SelectedScrollView2 (the "LevelScrollItem" prefab). A tap on it selects it
    /// unless the view's input is locked. It hides its view while it is out of the visible places
    /// and tells EnableSignal when that changes.
    /// </summary>
    public class SelectedScrollItemView2 : View, IPointerClickHandler
    {
        [SerializeField] private GameObject _view;

        /// <summary>
        /// These are flags, so states can be combined with bitwise OR.
        /// </summary>
        [Flags] public enum ItemState
        {
            Select = 1 << 0,
            Open = 1 << 1,
            Lock = 1 << 2,
            Bonus = 1 << 3,
        }

        public Signal<bool> EnableSignal = new Signal<bool>();

        private SelectedScrollView2 _selectedScrollView;
        private ItemState _state = ItemState.Lock;
        private Func<bool, ItemState> DelegateGetState;
        private bool _isEnabled = true;

        /// <summary>
        /// The item's place in the view is the order of the Init calls; index is not used for it
        /// (AutoSelectLevelScreen passes level numbers).
        /// </summary>
        public void Init(int index, SelectedScrollView2 selectedScrollView, Func<bool, ItemState> getStateFunc)
        {
            DelegateGetState = getStateFunc;
            _selectedScrollView = selectedScrollView;
            selectedScrollView.AddItem(this);
        }

        public void Select(bool select)
        {
            _state = DelegateGetState.Invoke(select);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_selectedScrollView == null || _selectedScrollView.IsLockInput)
            {
                return;
            }
            _selectedScrollView.SelectItem(this);
        }

        private void Update()
        {
            if (_selectedScrollView == null)
            {
                return;
            }
            SetEnable(_selectedScrollView.IsVisible(transform.localPosition.x));
        }

        private void SetEnable(bool enable)
        {
            if (enable == _isEnabled)
            {
                return;
            }
            _isEnabled = enable;
            if (_view != null)
            {
                _view.SetActive(enable);
            }
            EnableSignal.Dispatch(enable);
        }
    }
}
