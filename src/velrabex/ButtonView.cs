using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace velrabex
{
	/// <summary>
	/// A button: the release of a tap on it fires releaseSignal. disableButton tints it and stops
	/// taps (a disabled Behaviour gets no pointer events); enableButton tints it and lets them
	/// through again. With enambleEffect the button shrinks while it is held down.
	/// </summary>
	public class ButtonView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		private const float PRESSED_SCALE = 0.9f;

		public Signal releaseSignal = new Signal();

		public bool enambleEffect = true;

		private bool _isPressed;

		private Vector3 _releasedScale;

		public void enableButton(float r, float g, float b)
		{
			Tint(r, g, b);
			enabled = true;
		}

		public void disableButton(float r, float g, float b)
		{
			Unpress();
			Tint(r, g, b);
			enabled = false;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!enambleEffect || _isPressed)
			{
				return;
			}
			_isPressed = true;
			_releasedScale = transform.localScale;
			transform.localScale = _releasedScale * PRESSED_SCALE;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Unpress();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			releaseSignal.Dispatch();
		}

		private void Unpress()
		{
			if (!_isPressed)
			{
				return;
			}
			_isPressed = false;
			transform.localScale = _releasedScale;
		}

		/// <summary>
		/// Tints the button's own graphic, keeping its alpha.
		/// </summary>
		private void Tint(float r, float g, float b)
		{
			Graphic graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				graphic.color = new Color(r, g, b, graphic.color.a);
			}
		}
	}
}
