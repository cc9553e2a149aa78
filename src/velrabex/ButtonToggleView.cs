using UnityEngine;
using UnityEngine.EventSystems;

namespace velrabex
{
	/// <summary>
	/// A ButtonView with an on/off state. In a ToggleGroupView a tap turns it on through the group;
	/// on its own the owner sets Toggle (OptionsScreen sets it from the model after each tap).
	/// </summary>
	public class ButtonToggleView : ButtonView
	{
		[SerializeField]
		private GameObject _on;

		[SerializeField]
		private GameObject _off;

		private ToggleGroupView _group;

		private bool _toggle;

		public bool Toggle
		{
			get { return _toggle; }
			set
			{
				_toggle = value;
				if (_on != null) _on.SetActive(value);
				if (_off != null) _off.SetActive(!value);
			}
		}

		public void SetGrouped(ToggleGroupView group)
		{
			_group = group;
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (_group != null)
			{
				_group.SetToggle(this);
			}
			base.OnPointerClick(eventData);
		}
	}
}
