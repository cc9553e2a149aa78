using UnityEngine;

namespace velrabex
{
	/// <summary>
	/// The first carousel: its SelectedScrollItemViews select themselves when they come to the
	/// centre; this keeps the selection.
	/// </summary>
	public class SelectedScrollView : MonoBehaviour
	{
		[SerializeField]
		private Camera _camera;

		[SerializeField]
		private Transform _container;

		public Camera Camera
		{
			get { return _camera; }
		}

		public Transform Container
		{
			get { return _container; }
		}

		public SelectedScrollItemView SelectedItem { get; private set; }

		/// <summary>
		/// The centre of the view in its own space, the space of Container.localPosition.
		/// </summary>
		public Vector2 GetCenter()
		{
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform == null)
			{
				return Vector2.zero;
			}
			Rect rect = rectTransform.rect;
			return new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
		}

		public void SelectItem(SelectedScrollItemView item)
		{
			if (item == SelectedItem)
			{
				return;
			}
			if (SelectedItem != null)
			{
				SelectedItem.Select(false);
			}
			SelectedItem = item;
			item.Select(true);
		}
	}
}
