/*
 * Shows a score in a UI Text that ShowScoreSignal updates. The text resets to "0" each time the
 * object is enabled. Each positive score also plays the ScaleBubbleBehaviour found under the text,
 * while zero or a negative score only sets the text.
 */
using dorridor;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace velrabex
{
    public class ShowScoreSignal : Signal<int>
    {
        
    }
    
    /// <summary>
    /// Показ счета уровня
    /// </summary>
    public class LevelScoreView : View
    {
        #region Injects

        [Inject]
        public ShowScoreSignal ShowScoreSignal { get; private set; }

        #endregion Injects

        #region Exposed fields
        
        [SerializeField]
        public Text scoreText;
  
        #endregion Exposed fields
        

        private int _lastAddedState = 0;
        private ScaleBubbleBehaviour _startBehaviour;
        
        protected override void Awake()
        {
            base.Awake();

            bubbleToContext(this, true, true);

            // Passing true finds the behaviour even on an inactive child; it is looked up once and
            // reused for every score.
            _startBehaviour = scoreText.GetComponentInChildren<ScaleBubbleBehaviour>(true);
        }
        
        protected override void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so scores reach this view only while
            // it exists.
            ShowScoreSignal.AddListener(OnShowScore);
            
            base.Start();
        }

        protected override void OnDestroy()
        {
            ShowScoreSignal.RemoveListener(OnShowScore);
            
            base.OnDestroy();
        }

        protected void OnEnable()
        {
            scoreText.text = "0";
        }

        private void OnShowScore(int score)
        {
            scoreText.text = score.ToString();
            if (score > 0)
            {
                _startBehaviour.Play();
            }
        }
    }
}
