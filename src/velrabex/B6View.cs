/*
 * Drives a boss whose attacks choose at random between the base attack and stealing the sphere
 * from the board. AnimateAttack tilts the boss, works the mouth and fires Attack 0.2 seconds in.
 * The steal collects the first sphere, throws it into the gun and spawns two E1 enemies at random
 * positions. LevelController.IsSpawnSphereWait stays true from the steal until the sphere lands,
 * and blocks further steals in the meantime.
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
    public class B6View : BossView
    {
        /// <summary>
        /// Separate id for the sphere tweens, so they can be killed on their own without stopping
        /// the boss's ANIMATION tweens.
        /// </summary>
        object ANIMATION_SPHERE = UniqueAnimationId.Get();

        GameObject _laserGO;

        EnemyView _followEnemy;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            base.Spawn(step, desc);

            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y + 1, 1f))
            .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y, 1f));
        }

        protected override Sequence Phase1()
        {
            float maxTime = LevelController.MoveSpeed * 3f;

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

        protected override void ShowStartMessage()
        {
            ShowMessage(5);
        }

        protected void OnStealAttack()
        {
            // IsSpawnSphereWait stays true while a stolen sphere is in flight, so a second steal
            // cannot start.
            if (_isDied || LevelController.IsSpawnSphereWait)
            {
                return;
            }

            IGameElement sphere = LevelController.Elements.Find(e => e.Type == ElementType.SPH);
            if (sphere == null)
            {
                return;
            }

            SphereView sphereView = (SphereView)sphere;

            // A sphere that has already crashed is left alone and no enemies are spawned.
            if (sphereView.IsCrashed)
            {
                return;
            }

            Transform tr = sphere.GetTransform();
            // Drops any earlier sphere pulse or jump before the new ones start.
            DOTween.Kill(ANIMATION_SPHERE);
            DOTween
            .Sequence()
            .SetId(ANIMATION_SPHERE)
            .Append(tr.DOScale(1.2f, 1f))
            .Append(tr.DOScale(.8f, .5f));
            // The flag is raised before OnCollectSphere runs and lowered only in the jump's
            // completion callback.
            LevelController.IsSpawnSphereWait = true;
            LevelController.OnCollectSphere(sphere, false);

            // The 1.5-second jump runs alongside the 1.5-second pulse, so both end as the sphere
            // reaches the gun.
            tr
            .DOJump(_gunTransform.position, 4f, 1, 1.5f)
            .SetEase(Ease.InQuad)
            .SetId(ANIMATION_SPHERE)
            .OnComplete(() =>
            {
                sphere.Die(true);
                LevelController.IsSpawnSphereWait = false;
            });

            SpawnEnemy(SchemeType.Random, ElementType.E1);
            SpawnEnemy(SchemeType.Random, ElementType.E1);
        }

        void Attack()
        {
            // Range(0, 2) returns 0 or 1, an even split between the base attack and the steal.
            int roll = UnityEngine.Random.Range(0, 2);
            if (roll == 0)
            {
                OnAttack();
            }
            else
            {
                OnStealAttack();
            }
        }

        /// <summary>
        /// The tilt to 35° takes 0.3 s, the mouth opens at 0.3 s, and the boss waits until 1.3 s,
        /// then tilts back to 15° by 1.6 s. The nested sequence adds two mouth calls at about 1.8
        /// and 2.3 s, and Attack runs at 0.2 s during the first tilt.
        /// </summary>
        protected override void AnimateAttack()
        {
            // Outside a game there is no tilt, no mouth movement and no Attack.
            if (!LevelController.InGame)
            {
                return;
            }

            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_view.DOLocalRotate(new Vector3(35, 0, 0), 0.3f, RotateMode.Fast))
            .AppendCallback(() =>
            {
                AnimateMouth(1.3f);
            })
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                // Started by the callback and run on its own, so the tilt back is not held up by
                // its intervals.
                DOTween
                .Sequence()
                .SetId(ANIMATION)
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    AnimateMouth(0);
                })
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    AnimateMouth(0);
                });
            })
            .Append(_view.DOLocalRotate(new Vector3(15, 0, 0), 0.3f, RotateMode.Fast))
            .InsertCallback(0.2f, Attack);
        }

        void SpawnEnemy(SchemeType type, ElementType elementType)
        {
            SpawnDesc spawnDesc = new SpawnDesc();

            spawnDesc.Type = elementType;
            spawnDesc.SpawnChance = 100;
            spawnDesc.IsResetChance = true;
            spawnDesc.Schemes.Add(new SchemeDesc(type, "1"));
            EnemySpawnSignal.Dispatch(spawnDesc, _step);
        }

        public override void SpawnOnScreen()
        {
            base.SpawnOnScreen();
        }
    }
}
