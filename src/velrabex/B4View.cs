/*
 * Drives a boss that sweeps left and right every 1.5 seconds and lobs a pooled bullet onto a
 * random free board cell on each attack, then spawns a static cube where it lands. One roll in
 * three makes that cube E4 and tints the bullet to match; otherwise the cube is E1. OnAttack's
 * jump tween ends in a completion callback that shakes the camera, crashes the bullet and passes
 * the same target and type to OnSpawnCube.
 */
using UnityEngine;
using DG.Tweening;
using dorridor;
using UnityEngine.UI;
using System;
using TMPro;
using Unluck;
using System.Linq;

namespace velrabex
{
    public class B4View : BossView
    {
        [Inject]
        public BoosterSpawnSignal BoosterSpawnSignal { get; private set; }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            base.Spawn(step, desc);
        }

        protected override Sequence Phase1()
        {
            float maxTime = 1.5f;

            return DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_view.DOMoveX(1f, maxTime).SetEase(Ease.Linear))
            .AppendCallback(AnimateAttack)
            .Append(_view.DOMoveX(-1f, maxTime).SetEase(Ease.Linear))
            .AppendCallback(() =>
            {
                AnimateAttack();

                if (LevelController.Score > 0)
                {
                    Phase1();
                }
            });
        }

        protected override void OnAttack()
        {
            if (_isDied)
            {
                return;
            }

            ElementType type = ElementType.E1;

            // Range(0, 3) yields 0, 1 or 2, so E4 comes up one time in three.
            int roll = UnityEngine.Random.Range(0, 3);
            if (roll == 0)
            {
                type = ElementType.E4;
            }

            BulletView bullet = bossBulletPool.GetInstance().GetComponent<BulletView>();
            bullet.Spawn(false, 1f);

            if (type == ElementType.E4)
            {
                BulletColor.SetE4(bullet.Renderer);
            }
            else
            {
                BulletColor.SetDefault(bullet.Renderer);
            }

            Transform tr = bullet.transform;
            tr.SetParent(GameView.EnemysContainer);
            tr.position = _gunTransform.position;

            // Grid X maps to world x and grid Y to world z at height 0.5, so cell (2,4) becomes
            // (2, 0.5, 4).
            Index2D end = LevelController.GetFreePositions().Random();
            Vector3 target = new Vector3(end.X, 0.5f, end.Y);

            bullet.gameObject.SetActive(true);
            // The highlight uses the cell shifted by 2 on both axes, while the bullet lands on the
            // unshifted cell.
            HilightFastGroundSignal.Dispatch(end.X + 2, end.Y + 2);

            // On death the bullet goes back to the pool and is deactivated until it is reused.
            bullet.SetDieAction(() =>
            {
                bossBulletPool.ReturnInstance(bullet.gameObject);
                bullet.gameObject.SetActive(false);
            });
            // Grows from 0.2 to full size over the same second as the arc, so it reaches full size
            // as it lands.
            tr.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            tr.DOScale(Vector3.one, 1f);
            tr
            .DOJump(target, 4f, 1, 1f)
            .SetEase(Ease.InQuad)
            .SetId(ANIMATION)
            .OnComplete(() =>
            {
                ShakeCamera();
                bullet.Crash();
                OnSpawnCube(target, type);
            });
        }

        protected override void OnSpawnCube(Vector3 target, ElementType type)
        {
            float time = 0.6f;

            //spawning
            SpawnDesc desc = new SpawnDesc();
            desc.Type = type;
            desc.ShowTime = 0.1f;
            desc.IsStatic = true;
            desc.IsForceShow = true;
            // Casting back to int recovers the cell from the world target, so (2, 0.5, 4) gives
            // "1:x2:y4".
            desc.Schemes.Add(new SchemeDesc(SchemeType.Random, string.Format("1:x{0}:y{1}", (int)target.x, (int)target.z)));
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        protected override void ShowStartMessage()
        {
            ShowMessage(3);
        }

        /// <summary>
        /// Ignores openWait and pulses the boss body to 1.5 scale and back instead, 0.8 seconds in
        /// all.
        /// </summary>
        protected override void AnimateMouth(float openWait)
        {
            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_boss1.DOScale(1.5f, 0.4f))
            .Append(_boss1.DOScale(1f, 0.4f));
        }
    }
}
