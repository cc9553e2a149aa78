/*
 * Drives a boss that spawns two E1 enemies on the flanks on each attack and fires a laser at a
 * random E1. After one second any surviving target is copied into each of its on-board
 * neighbouring cells. DoLaser sets _followEnemy and shows the beam, Update keeps the beam
 * stretched toward that enemy, and a delayed callback hides it, clears the target and calls
 * CopyEnemy, which takes its schemes from GetSchemes. Sweep speed follows
 * LevelController.MoveSpeed, and Start tilts the boss's rotation target.
 */
using UnityEngine;
using DG.Tweening;
using dorridor;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using TMPro;
using Unluck;
using System.Linq;

namespace velrabex
{
    public class B5View : BossView
    {
        [SerializeField]
        SpriteRenderer _laserSprite;

        [SerializeField]
        Transform _laserTransform;

        /// <summary>
        /// Cached in Awake; Update checks its activeSelf to know when to steer the beam.
        /// </summary>
        GameObject _laserGO;

        /// <summary>
        /// Enemy the beam follows between DoLaser and the end of its one-second window, and null at
        /// all other times.
        /// </summary>
        EnemyView _followEnemy;

        protected override void Awake()
        {
            base.Awake();
            _laserGO = _laserTransform.gameObject;
            _laserTransform.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            // Vector3 is a value type, so the x component is changed on a copy and written back.
            Vector3 rotate = _targetRotate;
            rotate.x = 3;
            _targetRotate = rotate;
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
            // Leg length follows MoveSpeed; a MoveSpeed of 0.5 gives 1.5-second legs and an attack
            // every 1.5 seconds.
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

                    // Rebuilds the sweep for another cycle while Score stays positive.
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
                // Stretching along local z to the distance and turning z toward the enemy keeps
                // the beam reaching a moving target.
                _laserTransform.localScale = new Vector3(1, 1, distance);
                _laserTransform.LookAt(_followEnemy.transform);
            }
        }

        protected override void ShowStartMessage()
        {
            ShowMessage(4);
        }

        protected override void OnAttack()
        {
            if (_isDied)
            {
                return;
            }

            // Integer Range(0, 1) only returns 0, so a laser is attempted on every attack.
            int roll = UnityEngine.Random.Range(0, 1);
            if (roll == 0)
            {
                // Any E1 can be picked, crash-blocked ones included.
                EnemyView enemy = (EnemyView)LevelController.Elements.FindAll(e => e.Type == ElementType.E1).Random();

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

            float distance = Vector3.Distance(_followEnemy.transform.position, _laserTransform.position);

            // Size and facing are set before the beam shows, so its first frame already points at
            // the enemy.
            _laserTransform.localScale = new Vector3(1, 1, distance);

            _laserTransform
            .DOLookAt(enemy.transform.position, 0)
            .SetId(ANIMATION);

            _laserTransform.gameObject.SetActive(true);

            enemy.WaitRepite = 2;

            DOTween
            .Sequence()
            .SetId(ANIMATION)
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                _laserTransform.gameObject.SetActive(false);
                _followEnemy = null;

                // Only a target that has not crashed within the second is copied, and unlike a
                // conversion the original stays on the board.
                if (enemy != null && !enemy.IsCrashed)
                {
                    CopyEnemy(enemy);
                }
            });

            SoundManager.Play(FX.Laser);
        }

        List<SchemeDesc> GetSchemes(EnemyView enemy)
        {
            List<SchemeDesc> list = new List<SchemeDesc>();

            Index2D index = enemy.GetPosition();

            // Walks the four Side2D values 0 to 3 and skips any neighbour that
            // EnemyView.IsOutofBoard rejects, so an enemy at the board edge yields fewer schemes.
            for (int i = 0; i < 4; i++)
            {
                Side2D side = (Side2D)i;

                Index2D neighbour = index[side];
                if (EnemyView.IsOutofBoard(neighbour))
                {
                    continue;
                }

                // Each copy is pinned to the neighbour's cell and enters from the side given by
                // the reversed movement direction; a neighbour at (4,2) gives "1:x4:y2".
                SchemeDesc scheme = new SchemeDesc(SchemeTypeUtils.GetSide(enemy.Direction.Invert()), string.Format("1:x{0}:y{1}", neighbour.X, neighbour.Y));
                list.Add(scheme);
            }

            return list;
        }

        void CopyEnemy(EnemyView enemy)
        {
            SpawnDesc desc = new SpawnDesc();
            desc.Type = enemy.Type;
            desc.Once = true;
            desc.SpawnChance = 100;
            desc.IsResetChance = true;
            // Replaces the scheme list rather than adding to it, so one dispatch covers every
            // valid neighbour cell.
            desc.Schemes = GetSchemes(enemy);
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
