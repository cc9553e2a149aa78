/*
 * A BossView variant with two hands. Spawn pushes the hands five units outward, lets the base
 * spawn run, then slides them back over a second and sways each one in a loop. Phase1 moves the
 * view between x 1 and x -1 with an attack animation at each end. While LevelController.Score is
 * positive, it randomly flips hands and starts itself again. OnAttack plays an attack clip with a
 * delayed impact, and SpawnOnScreen, which LevelItemState calls for its preview, hides both hands.
 */
using dorridor;
using DG.Tweening;
using strange.extensions.mediation.impl;
using velrabex;
using UnityEngine;

namespace velrabex
{
    public class B2View : BossView
    {
        [SerializeField]
        protected Transform _hand1;
        [SerializeField]
        protected Transform _hand2;

        private Animation _animation;

        private object ANIMATION_COLLIDE = UniqueAnimationId.Get();

        protected override void Awake()
        {
            base.Awake();
            _animation = GetComponent<Animation>();
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            // The targets below are read after this offset, so the hands tween back to their
            // authored x; a hand at x 2 is placed at -3 and returns to 2.
            _hand1.localPosition = new Vector3(_hand1.localPosition.x - 5, _hand1.localPosition.y, _hand1.localPosition.z);
            _hand2.localPosition = new Vector3(_hand2.localPosition.x + 5, _hand2.localPosition.y, _hand2.localPosition.z);

            base.Spawn(step, desc);

            _hand1.DOLocalMoveX(_hand1.localPosition.x + 5, 1)
                  .OnComplete(() =>
                  {
                      // Each sway moves 0.3 relative to the current position and back, two seconds
                      // per loop for ten loops, 20 seconds in all.
                      DOTween.Sequence()
                             .SetId(ANIMATION)
                             .Append(_hand1.DOBlendableMoveBy(new Vector3(0.3f, 0, 0), 1))
                             .Append(_hand1.DOBlendableMoveBy(new Vector3(-0.3f, 0, 0), 1))
                             .SetLoops(10);
                  })
                  .SetId(ANIMATION);

            _hand2.DOLocalMoveX(_hand2.localPosition.x - 5, 1)
                  .OnComplete(() =>
                  {
                      DOTween.Sequence()
                             .SetId(ANIMATION)
                             .Append(_hand2.DOBlendableMoveBy(new Vector3(0.3f, 0, 0), 1))
                             .Append(_hand2.DOBlendableMoveBy(new Vector3(-0.3f, 0, 0), 1))
                             .SetLoops(10);
                  })
                  .SetId(ANIMATION);
        }

        protected override Sequence Phase1()
        {
            // The integer Range gives 3 or 4 seconds per leg, and both legs use the same value.
            var time = UnityEngine.Random.Range(3, 5);

            return DOTween.Sequence().SetId(ANIMATION)
                   .Append(_view.DOMoveX(1, time).SetEase(Ease.InBack))
                   .AppendCallback(AnimateAttack)
                   .Append(_view.DOMoveX(-1, time).SetEase(Ease.InBack))
                   .AppendCallback(() => {
                       AnimateAttack();
                       // Phase1 calls itself after both legs to build a new sequence, discarding
                       // that sequence's return value, and stops once the score is zero or below.
                       if (LevelController.Score > 0) {
                           RotateHand();
                           Phase1();
                       }
                   });
        }

        protected override void ShowStartMessage()
        {
            ShowMessage(1);
        }

        private void RotateHand() {
            // The three cases are equally likely: the first hand, the second, or both turn 180
            // degrees around local x over one second.
            var rand = UnityEngine.Random.Range(0, 3);
            if (rand == 0)
            {
                _hand1.DOLocalRotate(new Vector3(180, 0, 0), 1, RotateMode.LocalAxisAdd).SetId(ANIMATION);
            }
            else if (rand == 1)
            {
                _hand2.DOLocalRotate(new Vector3(180, 0, 0), 1, RotateMode.LocalAxisAdd).SetId(ANIMATION);
            }
            else if (rand == 2)
            {
                _hand1.DOLocalRotate(new Vector3(180, 0, 0), 1, RotateMode.LocalAxisAdd).SetId(ANIMATION);
                _hand2.DOLocalRotate(new Vector3(180, 0, 0), 1, RotateMode.LocalAxisAdd).SetId(ANIMATION);
            }
        }


        protected override void OnAttack() {
            if (_isDied)
                return;

            _animation.Play("B2_attack");
            
            // Killing the earlier impact sequence means rapid attacks produce only the latest
            // attack's delayed impact.
            DOTween.Kill(ANIMATION_COLLIDE);
            
            // The sound and camera shake come 1.4 seconds after the clip starts.
            DOTween.Sequence().SetId(ANIMATION_COLLIDE)
                   .AppendInterval(1.4f)
                   .AppendCallback(() =>
                   {
                       SoundManager.Play(FX.CubeDrop);
                       ShakeCamera();
                   });
        }

        public override void SpawnOnScreen()
        {
            base.SpawnOnScreen();

            _hand1.gameObject.SetActive(false);
            _hand2.gameObject.SetActive(false);
        }
    }
}
