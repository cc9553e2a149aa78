/*
 * A BossView variant whose attacks alternate between random spawns and a lunge. Each OnAttack does
 * nothing once the boss is dead. Otherwise it either throws a pooled cube from the gun to a random
 * free cell or spawns one E1 element on the right and one on the left. A landing cube shakes the
 * camera, breaks, and spawns an E10 element at that cell. After four spawn attacks, the next
 * attack moves the view forward and back and resets the counter.
 */
using DG.Tweening;
using UnityEngine;
using dorridor;

namespace velrabex
{
    public class B10View : BossView
    {
        private int _attackCount;
        private float _startZ;

        protected override void Start()
        {
            // The lunge returns the view to this fixed z instead of a measured position.
            _startZ = 5f;
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void ShowStartMessage()
        {
            ShowMessage(9);
        }

        protected override void OnAttack()
        {
            if (_isDied)
                return;

            // The counter runs 0 to 4: counts 0 to 3 spawn and increment, and count 4 lunges and
            // resets, so four spawn attacks come before each lunge.
            if (_attackCount > 3)
            {
                OnBossAttack();
                _attackCount = 0;
            }
            else
            {
                // The integer Range excludes its upper bound, giving 0 or 1 with even odds.
                var rand = UnityEngine.Random.Range(0, 2);

                if(rand == 0) {
                    OnSpawnCube();
                } else {
                    SpawnEnemy(SchemeType.Right, ElementType.E1);
                    SpawnEnemy(SchemeType.Left, ElementType.E1);
                }

                _attackCount++;
            }
        }

        void OnBossAttack() {
            // The view moves to z -3 over one second, waits one second, then returns to _startZ,
            // three seconds in all.
            DOTween.Sequence()
                   .SetId(ANIMATION)
                   .Append(_view.DOLocalMoveZ(-3, 1f))
                   .AppendInterval(1)
                   .Append(_view.DOLocalMoveZ(_startZ, 1f));
        }

        protected void OnSpawnCube()
        {
            var bullet = bossBulletPool.GetInstance().GetComponent<BulletView>();
            bullet.Spawn(true, .7f);
            BulletColor.SetE10(bullet.Renderer);
            var cubeTransform = bullet.transform;
            cubeTransform.SetParent(GameView.EnemysContainer);
            cubeTransform.position = _gunTransform.position;

            // One random free cell is picked, and its X and Y become world x and z at height 0.5.
            var freePos = LevelController.GetFreePositions().Random();
            var targetPos = new Vector3(freePos.X, 0.5f, freePos.Y);
            bullet.gameObject.SetActive(true);

            // The highlight uses the cell shifted by two on both axes, so cell (3,5) is
            // highlighted at (5,7).
            HilightFastGroundSignal.Dispatch(freePos.X + 2, freePos.Y + 2);

            // On death the cube goes back to the pool and is deactivated.
            bullet.SetDieAction(() =>
            {
                bossBulletPool.ReturnInstance(bullet.gameObject);
                bullet.gameObject.SetActive(false);
            });

            // The cube starts at a fifth of its scale and grows to full size during the first
            // second of the 1.5 second jump.
            cubeTransform.localScale = new Vector3(bullet.Scale * 0.2f, bullet.Scale * 0.2f, bullet.Scale * 0.2f);
            cubeTransform.DOScale(bullet.Scale, 1f);

            cubeTransform.DOJump(targetPos, 4f, 1, 1.5f)
                          .SetEase(Ease.InCubic).SetId(ANIMATION)
                          .OnComplete(() => {
                              ShakeCamera();
                              bullet.Crash();
                              SpawnE10(SchemeType.Random, freePos);
                          });
        }

        void SpawnE10(SchemeType type, Index2D pos) {
            var desc = new SpawnDesc();
            desc.Type = ElementType.E10;
            desc.SpawnChance = 100;
            desc.IsForceShow = true;
            desc.IsResetChance = true;
            // The scheme text carries the landing cell; cell (3,5) gives "1:x3:y5".
            desc.Schemes.Add(new SchemeDesc(type, string.Format("1:x{0}:y{1}", pos.X, pos.Y)));
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        private void SpawnEnemy(SchemeType type, ElementType elementType)
        {
            var desc = new SpawnDesc();
            desc.Type = elementType;
            desc.SpawnChance = 100;
            desc.IsResetChance = true;
            desc.Schemes.Add(new SchemeDesc(type, "1"));
            EnemySpawnSignal.Dispatch(desc, _step);
        }
    }
}
