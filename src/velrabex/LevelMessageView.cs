/*
 * Shows level messages by sliding one of two TextMeshPro labels from a start position up to a show
 * position while fading it in, then on to an end position. Incoming messages alternate between the
 * two labels and each becomes a step appended to _fsm. The step runs ShowMessage and stores the
 * callback from _fsm.Wait in _hideMessage, which the animations invoke. Auto-hiding messages hold
 * for a second and leave on their own. Persistent ones stay until the next ShowMessage moves them
 * away through HideMessage.
 */
using System;
using DG.Tweening;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;


namespace velrabex
{
    public class ShowLevelMessageSignal : Signal<string, bool>
    {
        
    }

    public class PublicMessageState
    {
        public string Message { get; set; }

        public string AutoHide { get; set; }
    }
    
    public class LevelMessageView : View
    {
        #region Injects

        [Inject]
        public ShowLevelMessageSignal ShowLevelMessageSignal { get; private set; }

        #endregion Injects

        #region Exposed fields
        [SerializeField]
        public TextMeshProUGUI message1;
        [SerializeField]
        public TextMeshProUGUI message2;

        #endregion Exposed fields

        #region Private fields
        private Transform _message1Transform;
        private Transform _message2Transform;

        /// <summary>
        /// The three positions differ only in y: 3.6 at start, 9.9 when shown and 40 at the end.
        /// </summary>
        private Vector3 _startPos = new Vector3(0.8f, 3.6f, 7.8f);
        private Vector3 _showPos = new Vector3(0.8f, 9.9f, 7.8f);
        private Vector3 _endPos = new Vector3(0.8f, 40, 7.8f);
        
        /// <summary>
        /// 0 means no persistent label is on screen; 1 or 2 names the label HideMessage must move
        /// away.
        /// </summary>
        private int _showState = 0;

        private PSSequence _fsm = new PSSequence();
        
        /// <summary>
        /// Starts as a no-op so it can be invoked before any Wait has replaced it.
        /// </summary>
        private Action _hideMessage = () => { };

        /// <summary>
        /// The last label slot handed out: 0 before the first message, then 1, 2, 1, 2 and so on.
        /// </summary>
        private int _lastAddedState = 0;
        private ScaleBubbleBehaviour _startBehaviour;

        #endregion Private fields

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
            
            _message1Transform = message1.transform;
            _message2Transform = message2.transform;

            // Both labels start parked at the start position with empty text.
            _message1Transform.localPosition = _startPos;
            _message2Transform.localPosition = _startPos;

            message1.text = string.Empty;
            message2.text = string.Empty;
        }
        
        protected override void Start()
        {
            ShowLevelMessageSignal.AddListener(OnShowMessage);
            
            base.Start();

        }

        protected override void OnDestroy()
        {
            ShowLevelMessageSignal.RemoveListener(OnShowMessage);
            
            base.OnDestroy();
        }
        
        #endregion MonoBehaviour

        private void HideMessage()
        {
            // Only a persistent message is moved away here; an auto-hiding one schedules its own
            // exit and leaves _showState at 0.
            if (_showState == 1)
            {
                _message1Transform.DOLocalMove(_endPos, 1f);
            }
            else if (_showState == 2)
            {
                _message2Transform.DOLocalMove(_endPos, 1f);
            }
        }
        
        private void ShowMessage(int state, string message,bool autoHide)
        {
            HideMessage();
            
            message1.font = NoodleTMProFonts.getTMPFont(string.Empty);
            message2.font = NoodleTMProFonts.getTMPFont(string.Empty);
            
            var tr = GetTransform(state);
            var text = GetText(state);
            
            // Only alpha is zeroed, keeping the label's RGB, so the fade starts from invisible.
            var color = text.color;
            color.a = 0f;
            text.color = color;
            
            if (autoHide)
            {
                tr.localPosition = _startPos;
                
                text.text = message;

                // The sequence moves the label up while it fades in (1 s), holds for 1 s, calls
                // _hideMessage, then moves it to the end position over 1 s, about 3 s in all.
                Sequence sequence = DOTween.Sequence();
                
                sequence.Append(
                    ShowAnimation(state)).AppendInterval(1f).AppendCallback(() =>
                    { 
                        _hideMessage();
                    })
                    .Append(tr.DOLocalMove(_endPos, 1f));

                // Reset so the next HideMessage leaves this self-exiting label alone.
                _showState = 0;
            }
            else
            {
                tr.localPosition = _startPos;
                
                
                
                
                text.text = message;
                text.DOFade(1f, 1f);

                // The label stays at the show position and _hideMessage fires when it arrives,
                // after 1 s.
                tr.DOLocalMove(_showPos, 1f).OnComplete(() => { _hideMessage(); });
                
                
                // Recorded so the next ShowMessage sends this label away before showing its own.
                _showState = state;
            }
        }

        private Tween ShowAnimation(int state)
        {
            var tr = GetTransform(state);
            var text = GetText(state);
            
            // The fade is a separate tween and not the returned one, so a Sequence appending this
            // result waits only for the move.
            text.DOFade(1f, 1f);
            return tr.DOLocalMove(_showPos, 1f);
        }
        
        

        private void OnShowMessage(string message, bool autoHide)
        {
            // Cycles 0→1→2→1→2, so consecutive messages use alternating labels.
            if (_lastAddedState == 0)
            {
                _lastAddedState = 1;
            }
            else if (_lastAddedState == 1)
            {
                _lastAddedState = 2;
            }
            else if (_lastAddedState == 2)
            {
                _lastAddedState = 1;
            }

            // The slot is read now, so a message queued behind others keeps its own slot.
            int state = _lastAddedState;
            _fsm.Append(() =>
            {
                ShowMessage(state,message, autoHide);
                // The animation lambdas read the _hideMessage field when they run, not when they
                // were created, so they get the callback stored here even though Wait is called
                // after ShowMessage.
                _fsm.Wait(out _hideMessage);
            });
        }
        
       
        /// <summary>
        /// Any value other than 1, including 0, selects the second label; GetText below follows the
        /// same rule.
        /// </summary>
        private Transform GetTransform(int i)
        {
            if (i == 1)
            {
                return _message1Transform;
            }
            else
            {
                return _message2Transform;
            }
        }
        
        private TextMeshProUGUI GetText(int i)
        {
            if (i == 1)
            {
                return message1;
            }
            else
            {
                return message2;
            }
        }
    }
}
