using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace velrabex
{
	/// <summary>
	/// The level carousel. Its items lie side by side in Container, _itemSpacing apart, in the
	/// order they were initialised, and the container slides so that the selected item is at the
	/// centre. A tap on an item selects it; a horizontal drag moves the selection by whole items
	/// (one per _itemSpacing dragged, rounded). While IsLockInput is set, taps and drags move
	/// nothing; SelectNext still does.
	/// </summary>
	public class SelectedScrollView2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private const float SLIDE_SPEED = 10f;

		[SerializeField]
		private Transform _container;

		[SerializeField]
		private float _itemSpacing = 300f;

		/// <summary>
		/// Items farther than this many places from the centre are hidden.
		/// </summary>
		[SerializeField]
		private int _visibleSideItems = 2;

		public Signal<SelectedScrollItemView2> SelectSignal = new Signal<SelectedScrollItemView2>();

		private readonly List<SelectedScrollItemView2> _items = new List<SelectedScrollItemView2>();

		private int _selectedIndex = -1;

		private bool _isDragging;

		private float _dragStartX;

		private float _dragOffset;

		public Transform Container
		{
			get { return _container; }
		}

		public SelectedScrollItemView2 SelectedItem
		{
			get { return _selectedIndex >= 0 ? _items[_selectedIndex] : null; }
		}

		public bool IsLockInput { get; set; }

		/// <summary>
		/// Selects the item at selectedIndex (in the order the items joined) and puts it at the
		/// centre at once.
		/// </summary>
		public void Init(int selectedIndex)
		{
			if (_items.Count == 0)
			{
				return;
			}
			Select(Mathf.Clamp(selectedIndex, 0, _items.Count - 1));
			_container.localPosition = TargetPosition();
		}

		public void SelectNext()
		{
			if (_selectedIndex + 1 < _items.Count)
			{
				Select(_selectedIndex + 1);
			}
		}

		public void SelectItem(SelectedScrollItemView2 item)
		{
			int index = _items.IndexOf(item);
			if (index >= 0)
			{
				Select(index);
			}
		}

		/// <summary>
		/// Called by SelectedScrollItemView2.Init: the item takes the next place in the row.
		/// </summary>
		public void AddItem(SelectedScrollItemView2 item)
		{
			item.transform.localPosition = new Vector3(_items.Count * _itemSpacing, 0f, 0f);
			_items.Add(item);
		}

		/// <summary>
		/// Whether an item at this local x in Container lies within the visible places.
		/// </summary>
		public bool IsVisible(float itemX)
		{
			float x = _container.localPosition.x + itemX;
			return Mathf.Abs(x) <= _itemSpacing * (_visibleSideItems + 0.5f);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (IsLockInput || _items.Count == 0)
			{
				return;
			}
			_isDragging = true;
			_dragStartX = _container.localPosition.x;
			_dragOffset = 0f;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!_isDragging || IsLockInput)
			{
				return;
			}
			_dragOffset += eventData.delta.x;
			Vector3 position = _container.localPosition;
			position.x = _dragStartX + _dragOffset;
			_container.localPosition = position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!_isDragging)
			{
				return;
			}
			_isDragging = false;
			if (IsLockInput)
			{
				return;
			}
			// Dragging to the left brings the next items to the centre.
			int steps = Mathf.RoundToInt(-_dragOffset / _itemSpacing);
			Select(Mathf.Clamp(_selectedIndex + steps, 0, _items.Count - 1));
		}

		private void Select(int index)
		{
			if (index == _selectedIndex)
			{
				return;
			}
			if (SelectedItem != null)
			{
				SelectedItem.Select(false);
			}
			_selectedIndex = index;
			SelectedItem.Select(true);
			SelectSignal.Dispatch(SelectedItem);
		}

		private Vector3 TargetPosition()
		{
			Vector3 position = _container.localPosition;
			position.x = -_selectedIndex * _itemSpacing;
			return position;
		}

		private void Update()
		{
			// The container eases toward the selected item unless a finger holds it.
			if (_isDragging || _selectedIndex < 0)
			{
				return;
			}
			_container.localPosition = Vector3.Lerp(_container.localPosition, TargetPosition(), Time.deltaTime * SLIDE_SPEED);
		}
	}
}
