/*
 * Drives a boss that floats on spawn and sweeps left and right while attacking. On each attack it
 * spawns two E1 enemies on the flanks and fires a laser at an existing E1. The laser is a scaled
 * transform that Update keeps stretched toward _followEnemy while its GameObject is active.
 * DoLaser sets that target, and a one-second sequence later hides the beam, clears the target and,
 * if the enemy survived, replaces it with an E3 through ChangeEnemy.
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
    public class B3View : BossView
    {
        [SerializeField]
        SpriteRenderer _laserSprite;

        [SerializeField]
        Transform _laserTransform;

        /// <summary>
        /// Cached in Awake so Update can check the beam's activeSelf on every frame.
        /// </summary>
        GameObject _laserGO;

        /// <summary>
        /// Enemy the beam tracks; DoLaser sets it and the end of the beam clears it, and Update
        /// skips steering while it is null.
        /// </summary>
        EnemyView _followEnemy;

        protected override void Awake()
        {
            base.Awake();
            // Cache before hiding, because Update reads _laserGO and needs it assigned before the
            // first frame.
            _laserGO = _laserTransform.gameObject;
            _laserTransform.gameObject.SetActive(false);
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            base.Spawn(step, desc);

            // Bob up one unit and back, one second per leg; both targets are read when the
            // sequence is built, so the second leg returns to the starting height.
            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y + 1, 1f))
            .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y, 1f));
        }

        protected override Sequence Phase1()
        {
            // Each sweep leg lasts two seconds, so after the first leg an attack fires every two
            // seconds.
            float maxTime = 2f;

            return DOTween
            .Sequence()
            .SetId(ANIMATION)
            .Append(_view.DOMoveX(1f, maxTime).SetEase(Ease.Linear))
            .AppendCallback(AnimateAttack)
            .Append(_view.DOMoveX(-1f, maxTime).SetEase(Ease.Linear))
            .AppendCallback(() =>
           {
               AnimateAttack();

               // The loop restarts itself by building a fresh sequence, and it stops once Score is
               // no longer positive or the tweens are killed by id.
               if (LevelController.Score > 0)
               {
                   Phase1();
               }
           });
        }

        protected override void Update()
        {
            base.Update();

            if (_laserGO.activeSelf && _followEnemy != null)
            {
                float distance = Vector3.Distance(_followEnemy.transform.position, _laserTransform.position);
                // Setting local z scale to the distance and turning z toward the enemy makes a
                // beam one unit long on its local z axis reach the enemy as it moves.
                _laserTransform.localScale = new Vector3(1, 1, distance);
                _laserTransform.LookAt(_followEnemy.transform);
            }
        }

        protected override void ShowStartMessage()
        {
            ShowMessage(2);
        }

        protected override void OnAttack()
        {
            if (_isDied)
            {
                return;
            }

            // Integer Random.Range excludes the upper bound, so roll is always 0 and a laser is
            // tried on every attack.
            int roll = UnityEngine.Random.Range(0, 1);
            if (roll == 0)
            {
                // Takes the first E1 that is not crash-blocked; with none, only the two flank
                // spawns happen.
                EnemyView enemy = (EnemyView)LevelController.Elements.Find(e => e.Type == ElementType.E1 && !e.IsCrashBlocked);

                if (enemy != null)
                {
                    DoLaser(enemy);
                }
            }

            SpawnEnemy(SchemeType.Left);
            SpawnEnemy(SchemeType.Right);
        }

        void DoLaser(EnemyView enemy)
        {
            _followEnemy = enemy;

            // Size and facing are set at once, before activation, so the first visible frame
            // already spans to the enemy; Update takes over after that.
            float distance = Vector3.Distance(_followEnemy.transform.position, _laserTransform.position);

            _laserTransform.localScale = new Vector3(1, 1, distance);

            _laserTransform
            .DOLookAt(enemy.transform.position, 0)
            .SetId(ANIMATION);

            _laserTransform.gameObject.SetActive(true);

            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                _laserTransform.gameObject.SetActive(false);
                _followEnemy = null;

                // The enemy may have crashed during the one-second beam, and only a surviving one
                // is converted.
                if (enemy != null && !enemy.IsCrashed)
                {
                    ChangeEnemy(enemy);
                }
            });

            SoundManager.Play(FX.Laser);
        }

        void ChangeEnemy(EnemyView enemy)
        {
            SpawnDesc desc = new SpawnDesc();
            desc.Type = ElementType.E3;
            desc.IsForceShow = true;
            desc.Once = true;
            desc.SpawnChance = 100;
            desc.IsResetChance = true;
            // Pins the new E3 to the enemy's current cell, entering from the side matched to its
            // direction; an enemy at (3,5) yields "1:x3:y5".
            desc.Schemes.Add(new SchemeDesc(SchemeTypeUtils.GetSide(enemy.Direction), string.Format("1:x{0}:y{1}", enemy.GetPosition().X, enemy.GetPosition().Y)));
            // The old enemy is removed before the replacement is dispatched into the same cell.
            enemy.Die(true);
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        void SpawnEnemy(SchemeType type)
        {
            SpawnDesc spawnDesc = new SpawnDesc();
            spawnDesc.Type = ElementType.E1;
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
