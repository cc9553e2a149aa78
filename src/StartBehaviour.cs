/*
 * Base for intro animations that play once an object's start position has been captured, and that
 * tell idle behaviours when the capture and the intro are done. m_calculateTime chooses when
 * DefaultCalculate and OnCalculate run: in Awake, Start or OnEnable, on a Play call, or on an
 * OnScreenShowEnd call. Each path then dispatches EndInitSignal and calls PlayAnimation.
 * Subclasses return their tween from OnPlayAnimation, and its completion runs the configured
 * ActionOnComplete and dispatches EndShowSignal. All tweens share ANIMATION_KEY, so OnDisable can
 * stop them at once.
 */
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine;
public abstract class StartBehaviour : MonoBehaviour, IStartBehaviour
{
    /// <summary>
    /// What happens to this component once the intro tween completes: nothing, the component is
    /// disabled, or the whole GameObject is deactivated. Play undoes the last two before replaying.
    /// </summary>
    public enum ActionOnComplete : int
    {
        None = 0,
        EnableFalse = 1,
        ActiveFalse = 2
    }

    /// <summary>
    /// Thời điểm tính toán lại vị trí bắt đầu
    /// </summary>
    public enum CalculatePositionTime : int
    {
        OnAwake = 0,
        OnStart = 1,
        OnEnable = 2,
        OnManually = 3,
        OnScreenShowEnd = 4
    }

    private bool m_isShowed;
    [SerializeField]
    protected CalculatePositionTime m_calculateTime = CalculatePositionTime.OnAwake;

    [SerializeField]
    protected ActionOnComplete _actionOnComplete = ActionOnComplete.None;

    protected Transform transform;
    protected GameObject gameObject;
    private bool m_isStarted;
    private Vector3 m_targetLocalPosition;
    private bool _isInited;
    /// <summary>
    /// Set by Play. If Start runs first in OnManually mode, the completion action is applied at
    /// once, hiding or disabling the object until Play is called.
    /// </summary>
    private bool _isPlayedManually;
    public Signal EndInitSignal { get; private set; }
    public Signal EndShowSignal { get; private set; }

    public Vector3 StartPosition { get; protected set; }
    public Vector3 TargetPosition { get; protected set; }

    public virtual Vector3 TargetLocalPosition
    {
        get { return m_targetLocalPosition; }
    }
    protected object ANIMATION_KEY = UniqueAnimationId.Get();
    /// <summary>
    /// The signals are created in the constructor, so they exist before any Awake runs and idle
    /// behaviours can subscribe in their own Awake whatever the call order.
    /// </summary>
    public StartBehaviour()
    {
        this.EndInitSignal = new Signal();
        this.EndShowSignal = new Signal();
    }

    protected virtual void Awake()
    {
        this.transform = this.GetComponent<Transform>();
        this.gameObject = this.transform.gameObject;
        if (!_isInited && this.m_calculateTime == CalculatePositionTime.OnAwake)
        {
            DefaultCalculate();
            OnCalculate();
        }
        // OnScreenShowEnd mode only captures the default positions here; OnCalculate and the
        // signal wait for the OnScreenShowEnd call.
        if (this.m_calculateTime == CalculatePositionTime.OnScreenShowEnd)
        {
            DefaultCalculate();
        }
    }

    protected virtual void Start()
    {
        // In OnAwake mode the calculation already ran in Awake. Dispatch waits until Start so that
        // listeners attached in other components' Awake are already registered.
        if (this.m_calculateTime == CalculatePositionTime.OnAwake)
        {
            EndInitSignal.Dispatch();
            _isInited = true;
        }

        if (!_isInited && m_calculateTime == CalculatePositionTime.OnStart)
        {
            DefaultCalculate();
            OnCalculate();
            EndInitSignal.Dispatch();
            _isInited = true;
        }
        // Start plays the first intro in these two modes. OnEnable replays only after m_isStarted
        // is set, so the first enable, which runs before Start, does not play it twice.
        if (this.m_calculateTime == CalculatePositionTime.OnStart || this.m_calculateTime == CalculatePositionTime.OnAwake)
        {
            PlayAnimation();
        }
        if (!_isPlayedManually && this.m_calculateTime == CalculatePositionTime.OnManually)
        {
            OnCompleteTween();
        }
        this.m_isStarted = true;
    }

    void OnEnable()
    {
        // OnEnable mode runs the whole init and play only on the first enable; later enables in
        // this mode fall through both branches and do not replay.
        if (!_isInited && this.m_calculateTime == CalculatePositionTime.OnEnable)
        {
            DefaultCalculate();
            OnCalculate();
            EndInitSignal.Dispatch();
            _isInited = true;

            PlayAnimation();
        }
        else if (this.m_calculateTime == CalculatePositionTime.OnStart || this.m_calculateTime == CalculatePositionTime.OnAwake)
        {
            if (m_isStarted)
                PlayAnimation();
        }
    }
    public void Play()
    {
        // Play can be called before Awake has run, such as on an inactive object, so the cached
        // transform is filled in here.
        if (this.transform == null)
        {
            this.transform = this.GetComponent<Transform>();
            this.gameObject = this.transform.gameObject;
        }
        // Reverses the completion action so a disabled or hidden intro can play again.
        if (this._actionOnComplete == ActionOnComplete.EnableFalse)
        {
            this.enabled = true;
        }
        else if (this._actionOnComplete == ActionOnComplete.ActiveFalse)
        {
            this.gameObject.SetActive(true);
        }

        if (m_calculateTime == CalculatePositionTime.OnManually)
        {
            if (!_isInited)
            {
                DefaultCalculate();
                OnCalculate();
                EndInitSignal.Dispatch();
                _isInited = true;
            }
            PlayAnimation();
            _isPlayedManually = true;
        }
    }

    public void OnScreenShowEnd()
    {
        if (m_calculateTime == CalculatePositionTime.OnScreenShowEnd)
        {
            // This path does not set _isInited, so each call recalculates, dispatches and replays.
            OnCalculate();
            EndInitSignal.Dispatch();
            PlayAnimation();
        }
    }

    private void PlayAnimation()
    {
        if (this.gameObject.activeSelf)
        {
            Tween tween = OnPlayAnimation()?.SetId(ANIMATION_KEY);
            // When a subclass returns null, neither ActionOnComplete nor EndShowSignal runs, so
            // idle behaviours waiting for the show signal do not start.
            if (tween != null)
            {
                tween.OnComplete(() =>
                {
                    OnCompleteTween();
                    EndShowSignal.Dispatch();
                });
            }
        }
    }

    void OnDisable()
    {
        this.m_isShowed = false;
        DOTween.Kill(ANIMATION_KEY);
    }

    private void DefaultCalculate()
    {
        this.StartPosition = this.transform.localPosition;
        this.m_targetLocalPosition = this.transform.localPosition;
        OnPreCalculate();
    }

    protected virtual void OnPreCalculate()
    {

    }

    protected virtual void OnCalculate()
    {

    }

    /// <summary>
    /// The default snaps the object to StartPosition and returns no tween; subclasses can call it
    /// first to reset the position.
    /// </summary>
    protected virtual Tween OnPlayAnimation()
    {
        transform.localPosition = StartPosition;
        return null;
    }

    private void OnCompleteTween()
    {
        if (this._actionOnComplete == ActionOnComplete.EnableFalse)
        {
            this.enabled = false;
        }
        else if (this._actionOnComplete == ActionOnComplete.ActiveFalse)
        {
            this.gameObject.SetActive(false);
        }
    }

    public virtual void HideAnimationMoveTo()
    {
        if (!this.m_isShowed)
            return;

    }
}
