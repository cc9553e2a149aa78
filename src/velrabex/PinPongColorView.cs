/*
 * Swings one colour target between its starting colour and _endColor. The target is the sprite
 * renderer if set, otherwise the image, otherwise the text. Awake gives an UpdateRepiter the
 * ChangeColor callback and duration, and Update feeds it the frame time. ChangeColor flips the
 * target colour, and Update moves the shown colour toward it, eased by smooth or set at once.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace velrabex
{
    public class PinPongColorView : strange.extensions.mediation.impl.View
    {
        [SerializeField]
        public Image _image;
        [SerializeField]
        public SpriteRenderer _renderer;
        [SerializeField]
        public Text _text;
        [SerializeField]
        public Color _endColor;
        [SerializeField]
        public float duration;
        [SerializeField]
        public float smooth;

        Color _startColor;
        Color _targetColor;
        bool _isEndColor = false;
        UpdateRepiter _repiter = new UpdateRepiter();

        protected override void Awake()
        {
            base.Awake();
            
            // The colour read at Awake is the one the view returns to on every other flip.
            _startColor = CurColor;
            _targetColor = _startColor;
            _repiter.Init(ChangeColor, duration);
        }

        private void Update()
        {
            _repiter.Update(Time.deltaTime);

            if ( smooth > 0.01f )
            {
                // _targetColor is the start colour until ChangeColor first runs, so the colour
                // holds until then.
                CurColor = Color.Lerp(CurColor, _targetColor, smooth);
            }
            else
            {
                // A smooth value of 0.01 or less snaps straight to the target.
                CurColor = _targetColor;
            }
        }

        void ChangeColor()
        {
            // _isEndColor records which colour is the current target, so each call picks the other
            // one.
            if (_isEndColor)
            {
                _targetColor = _startColor;
                _isEndColor = false;
            }
            else
            {                
                _targetColor = _endColor;
                _isEndColor = true;
            }
        }

        /// <summary>
        /// Checks renderer, then image, then text, and uses the first one set. If none is set, the
        /// getter logs an error and returns white, and the setter logs an error and changes
        /// nothing.
        /// </summary>
        Color CurColor
        {
            get
            {
                if (_renderer != null)
                {
                    return _renderer.color;
                }else if ( _image != null )
                {
                    return _image.color;
                }else if ( _text != null )
                {
                    return _text.color;
                }
                
                Debug.LogError("sprite not found ", gameObject);

                return Color.white;
            }
            set
            {

                if (_renderer != null)
                {
                    _renderer.color = value;
                }
                else if (_image != null)
                {
                    _image.color = value;
                }else if ( _text != null )
                {
                    _text.color = value;
                }else
                {
                    Debug.LogError("sprite not found ", gameObject);
                }
            }
        }
    }
}
