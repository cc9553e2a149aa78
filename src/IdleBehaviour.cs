/*
 * Base for looping idle animations that start either as soon as the object is enabled or once a
 * sibling IStartBehaviour finishes its intro. Awake picks the mode: with a start behaviour and
 * m_isStartAfter set, it subscribes to that behaviour's init and show signals; otherwise it
 * captures the current local position at once. OnCalculate fixes StartVector and TargetVector,
 * subclasses launch their tweens in OnStartAnimation, and every tween carries ANIMATION_KEY so
 * OnDisable can kill them together.
 */
using DG.Tweening;
using UnityEngine;
public class IdleBehaviour : MonoBehaviour, IIdleBehaviour
{
    protected Transform transform;
    protected GameObject gameObject;
    public IStartBehaviour StartBehaviour { get; private set; }
    /// <summary>
    /// Id given to SetId on this component's tweens and passed to DOTween.Kill in OnDisable.
    /// </summary>
    protected object ANIMATION_KEY { get; private set; }
    public Vector3 StartVector { get; protected set; }
    public Vector3 TargetVector { get; protected set; }

    [SerializeField]
    private bool m_isStartAfter = true;

    void Awake()
    {
        this.transform = this.GetComponent<Transform>();
        this.gameObject = this.transform.gameObject;
        ANIMATION_KEY = UniqueAnimationId.Get();
        this.StartBehaviour = this.gameObject.GetComponent<IStartBehaviour>();

        if (this.StartBehaviour != null && m_isStartAfter)
        {
            this.StartBehaviour.EndInitSignal.AddListener(OnEndMoveToInit);
            this.StartBehaviour.EndShowSignal.AddListener(OnEndMoveToShow);
        }
        else
        {
            OnCalculate(this.transform.localPosition);
        }
    }

    void OnEnable()
    {
        if (this.StartBehaviour == null || !m_isStartAfter)
        {
            OnStartAnimation();
        }
    }

    protected virtual void OnDisable()
    {
        DOTween.Kill(ANIMATION_KEY);
        transform.localPosition = StartVector;
    }

    void OnDestroy()
    {
        // Mirrors the Awake condition, so listeners are removed only when they were added.
        if (this.StartBehaviour != null && m_isStartAfter)
        {
            this.StartBehaviour.EndInitSignal.RemoveListener(OnEndMoveToInit);
            this.StartBehaviour.EndShowSignal.RemoveListener(OnEndMoveToShow);
        }
    }

    protected virtual void OnCalculate(Vector3 localPosition)
    {
        StartVector = localPosition;
        TargetVector = StartVector;
    }
    protected virtual void OnStartAnimation()
    {
        if (!this.gameObject.activeInHierarchy)
            return;
    }
    /// <summary>
    /// After the intro, the idle animation is based on the intro's target position rather than on
    /// where the object sat in Awake.
    /// </summary>
    private void OnEndMoveToInit()
    {
        OnCalculate(this.StartBehaviour.TargetLocalPosition);
    }
    private void OnEndMoveToShow()
    {
        OnStartAnimation();
    }
}
