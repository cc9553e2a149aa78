/*
 * Moves a Transform between integer grid cells with DOTween, mapping grid X to local x and grid Y
 * to local z, and can tip it 90 degrees per step. Move updates the logical Pos immediately and
 * then animates the transform towards it. IsMoving is cleared later by a completion callback.
 * Every tween carries the same id, so Kill, SetStartPosition and Pause act on all of this box's
 * running animations at once.
 */
using dorridor;
using DG.Tweening;
using UnityEngine;

namespace velrabex
{
  public class MoveBox
  {
    public bool IsMoving { get; private set; }
    public Index2D Pos { get; private set; }

    private Transform _transform;
    /// <summary>
    /// Increases with each Move call and lets a finished tween tell whether a newer move has
    /// started since it was scheduled.
    /// </summary>
    private int _moveNumber;
    private Tween _currentTween;
    private float _tweenStartTime;
    private Vector3 _resultRotation = Vector3.zero;
    private Vector3 _resultPosition = Vector3.zero;
    /// <summary>
    /// Shared tween id for every animation this box creates, so they can be killed, paused or
    /// resumed as a group.
    /// </summary>
    private object ANIMATION_ID = UniqueAnimationId.Get();
    private float _speed;
    private Index2D _movePos;

    public MoveBox(Transform transform)
    {
      _moveNumber = 0;

      _transform = transform;
    }

    public void Kill()
    {
      _moveNumber = 0;
      // The false argument stops tagged tweens where they are instead of jumping them to their end
      // values.
      DOTween.Kill(ANIMATION_ID, false);
    }

    public void SetStartPosition(Index2D pos)
    {
      DOTween.Kill(ANIMATION_ID, false);
      IsMoving = false;
      Pos = pos;

      _resultRotation = Vector3.zero;
      _transform.eulerAngles = Vector3.zero;
      // Keeps the current local height and places the grid position on the x/z plane.
      _transform.localPosition = new Vector3(Pos.X, _transform.localPosition.y, Pos.Y);
    }

    public void SetStartPosition(int x, int y)
    {
      DOTween.Kill(ANIMATION_ID, false);
      IsMoving = false;
      Pos = new Index2D(x, y);

      _resultRotation = Vector3.zero;
      _transform.eulerAngles = Vector3.zero;
      _transform.localPosition = new Vector3(Pos.X, _transform.localPosition.y, Pos.Y);
    }

    void Rotate(Side2D side, float speed, AnimationCurve curve)
    {
      Vector3 toRotation = Vector3.zero;
      // A zero-duration tween snaps to the accumulated target rotation, so a rotation cut short by
      // a newer move does not leave a partial angle.
      _transform.DORotate(_resultRotation, 0).SetId(ANIMATION_ID);

      if (side == Side2D.Right)
      {
        toRotation = new Vector3(0, 0, -90);
      }
      else if (side == Side2D.Top)
      {
        toRotation = new Vector3(90, 0, 0);
      }
      else if (side == Side2D.Left)
      {
        toRotation = new Vector3(0, 0, 90);
      }
      else if (side == Side2D.Bottom)
      {
        toRotation = new Vector3(-90, 0, 0);
      }

      // Each step adds a quarter turn, so two Right moves total (0, 0, -180).
      _resultRotation += toRotation;
      if (curve == null)
      {
        _transform.DORotate(toRotation, speed, RotateMode.WorldAxisAdd).SetId(ANIMATION_ID).SetEase(Ease.OutBounce);
      }
      else
      {
        _transform.DORotate(toRotation, speed, RotateMode.WorldAxisAdd).SetId(ANIMATION_ID).SetEase(curve);
      }
    }

    public void Move(Side2D side, float speed, AnimationCurve curve = null, int moveCount = 1, bool rotate = true)
    {
      _speed = speed;
      _moveNumber++;
      IsMoving = true;

      // The closure keeps this call's number, so a stale callback is ignored: move 3 completing
      // after move 4 began leaves IsMoving true.
      int moveNumber = _moveNumber;
      if(side == Side2D.None)
      {
        // A None side waits the same duration without moving, so IsMoving still stays true for one
        // step's time.
        FakeMove(side, speed);
        return;
      }
      
      // The target height is fixed at 0.5, whatever local y SetStartPosition kept.
      _resultPosition = new Vector3(Pos.X, 0.5f, Pos.Y);
      var p = _resultPosition;
      if (side == Side2D.Right)
      {
        Pos = Pos.MultiRight(moveCount);
        p.x = Pos.X;
        _resultPosition = p;
      }
      else if (side == Side2D.Top)
      {
        Pos = Pos.MultiUp(moveCount);
        p.z = Pos.Y;
        _resultPosition = p;
      }
      else if (side == Side2D.Left)
      {
        Pos = Pos.MultiLeft(moveCount);
        p.x = Pos.X;
        _resultPosition = p;
      }
      else if (side == Side2D.Bottom)
      {
        Pos = Pos.MultiBottom(moveCount);
        p.z = Pos.Y;
        _resultPosition = p;
      }

      if(curve == null)
      {
        _tweenStartTime = Time.time;
        var newPos = Pos;
        _currentTween = _transform.DOLocalMove(p, speed).SetEase(Ease.OutBounce).SetId(ANIMATION_ID).OnComplete(() =>
        {
          // Only the latest move clears IsMoving, but every completion records its target cell in
          // _movePos.
          if (moveNumber == _moveNumber)
          {
            IsMoving = false;
          }

          _movePos = newPos;
          _currentTween = null;
        });
      }
      else
      {
        _tweenStartTime = Time.time;
        var newPos = Pos;
        _currentTween = _transform.DOLocalMove(p, speed).SetEase(curve).SetId(ANIMATION_ID).OnComplete(() =>
        {
          if (moveNumber == _moveNumber)
          {
            IsMoving = false;
          }

          _movePos = newPos;
          _currentTween = null;
        });
      }

      if (rotate)
      {
        Rotate(side, speed, curve);
      }
    }

    /// <summary>
    /// Returns the elapsed fraction of the current move tween, or 0. Example: speed 0.4 and 0.1 s
    /// elapsed gives 0.25. It is 0 when there is no recorded tween, when pos differs from _movePos
    /// (set only when a move completes), or once the duration has passed.
    /// </summary>
    public float GetTimeScale(Index2D pos)
    {
      if (_currentTween != null)
      {
        if(pos != _movePos)
        {
          return 0;
        }

        var elapsedTime = Time.time - _tweenStartTime;
        if (elapsedTime > _speed)
        {
          return 0;
        }

        return elapsedTime / _speed;
      }
      return 0;
    }

    private void FakeMove(Side2D side, float speed)
    {
      int moveNumber = _moveNumber;
      // Uses an interval sequence under the same id, so Pause and Kill also affect this wait.
      DOTween.Sequence().SetId(ANIMATION_ID).AppendInterval(speed).AppendCallback(() =>
      {
        if (moveNumber == _moveNumber)
        {
          IsMoving = false;
        }
      });
    }

    public void Pause(bool pause)
    {
      if (pause)
      {
        DOTween.Pause(ANIMATION_ID);
      }
      else
      {
        DOTween.Play(ANIMATION_ID);
      }
    }
  }
}
