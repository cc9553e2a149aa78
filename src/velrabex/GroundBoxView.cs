using System.Collections.Generic;
using dorridor;
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace velrabex
{
    public class GroundBoxView : View
    {
        private GameObject _hilight;
        private SpriteRenderer _spriteHilight;

        /// <summary>
        /// Unique per instance, so DOTween.Kill stops only this box's tweens.
        /// </summary>
        private object ANIMATION_KEY = UniqueAnimationId.Get();

        private List<IGameElement> _elements = new List<IGameElement>();

        protected override void Awake()
        {
            base.Awake();

            var prefab = Resources.Load<GameObject>("GroundBoxHilight");
            
            _hilight = Instantiate(prefab);
            _spriteHilight = _hilight.GetComponent<SpriteRenderer>();
            _hilight.SetActive(false);

            _hilight.transform.SetParent(transform);
            // Sits 0.01 above the top of the box so it does not flicker against the box surface.
            _hilight.transform.localPosition = new Vector3(0,0.51f,0);
        }

        public void ShowHilight()
        {
            // Kills any running blink or fade before restarting from alpha 0.
            DOTween.Kill(ANIMATION_KEY);
            _spriteHilight.DOFade(0,0).SetId(ANIMATION_KEY); 
            _hilight.SetActive(true);
            // Six yoyo loops of 0.2 s make three fade-in/fade-out pulses, about 1.2 s in total. An
            // even loop count ends at alpha 0, and then HideHilight hides it.
            _spriteHilight.DOFade(0.3f,0.2f).SetId(ANIMATION_KEY).SetLoops(6,LoopType.Yoyo).OnComplete(HideHilight);
        }
        
        public bool IsShowHilight()
        {
            // Only the fast blink counts; a long highlight lets more elements join it.
            return _hilight.activeSelf && _elements.Count == 0;
        }
        
        public void ShowLongHilight(IGameElement element)
        {
            DOTween.Kill(ANIMATION_KEY);
            // Fades in only for the first element. Later elements just join the list that keeps it
            // lit.
            if (_elements.Count == 0)
            {
                _spriteHilight.DOFade(0, 0).SetId(ANIMATION_KEY);
                _hilight.SetActive(true);
                _spriteHilight.DOFade(0.3f, 0.2f).SetId(ANIMATION_KEY);
            }

            _elements.Add(element);
        }

        public void HideLongHilight(IGameElement element)
        {
            _elements.Remove(element);
            
            // Hidden at once, without a fade, when the last element leaves.
            if (_elements.Count == 0)
            {
                _hilight.SetActive(false);
            }
        }
        
        public void HideHilight()
        {
            // A long highlight that elements still hold comes back after the blink.
            if (_elements.Count > 0)
            {
                _spriteHilight.DOFade(0.3f, 0.2f).SetId(ANIMATION_KEY);
                return;
            }
            _hilight.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
