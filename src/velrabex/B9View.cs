/*
 * Makes a boss that, on each attack, sends one E9 from the top at a random column plus two E1s
 * from the sides. When an E9 that isn't crash-blocked hits the boss's trigger, the boss calls
 * AnimationDamage. If no sphere exists and none is in flight, it also lobs a bullet that becomes a
 * sphere on a random free cell. _isWaitSpawnSphere guards that flight. New E9s slide to row 2
 * before moving freely, and after a direction change they head to z 6 and die.
 */
using System;
using UnityEngine;
using DG.Tweening;
using dorridor;

namespace velrabex
{
    public class B9View : BossView
    {
        [SerializeField]
        private DetectCollisionBehaviour _detectCollision;
        /// <summary>
        /// True from a sphere launch until it lands, so contacts in between only call
        /// AnimationDamage.
        /// </summary>
        private bool _isWaitSpawnSphere;

        [Inject]
        public EnemyEndSpawnSignal EnemyEndSpawnSignal { get; private set; }

        public B9View()
            : base()
        {

        }

        protected override void Start()
        {
            base.Start();
            _isWaitSpawnSphere = false;
            _detectCollision.TriggerEnter.AddListener(OnTriggerEnter);
            EnemyEndSpawnSignal.AddListener(OnEnemySpawned);
        }

        protected override void StartPhase()
        {
            // Unblocks enemy spawning before the first phase begins.
            LevelController.IsBlockSpawnEnemy = false;
            Phase1();
        }

        protected override void OnDestroy()
        {
            EnemyEndSpawnSignal.RemoveListener(OnEnemySpawned);
            _detectCollision.TriggerEnter.RemoveListener(OnTriggerEnter);
            base.OnDestroy();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!LevelController.InGame) return;
            if (other.tag == "enemy")
            {
                E9View view = other.GetComponent<E9View>();
                // Ignores other enemy-tagged colliders and crash-blocked E9s.
                if (!view || view.IsCrashBlocked) return;
                AnimationDamage();
                // Damage plays even while a sphere is in flight; only the launch is gated.
                if (_isWaitSpawnSphere) return;
                if (!LevelController.IsSpawnedSphere)
                {
                    OnSpawnSphere();
                    _isWaitSpawnSphere = true;
                }
            }
        }

        #region MESSAGE
        protected override void ShowStartMessage()
        {
            ShowMessage(8);
        }
        #endregion

        protected override void OnAttack()
        {
            if (_isDied) return;

            SpawnE9(SchemeType.Up, ElementType.E9);

            SpawnEnemy(SchemeType.Right, ElementType.E1);
            SpawnEnemy(SchemeType.Left, ElementType.E1);
        }

        protected void OnSpawnSphere()
        {
            if (_isDied) return;

            BulletView bullet = bossBulletPool.GetInstance().GetComponent<BulletView>();
            // The bullet grows from a fifth of bullet.Scale to bullet.Scale over one second.
            bullet.Spawn(true, 0.7f);
            BulletColor.SetSph(bullet.Renderer);
            Transform t = bullet.transform;
            t.SetParent(GameView.EnemysContainer);
            t.position = _gunTransform.position;
            Index2D freePos = LevelController.GetFreePositions().Random();
            Vector3 target = new Vector3(freePos.X, 0.5f, freePos.Y);
            bullet.gameObject.SetActive(true);
            HilightFastGroundSignal.Dispatch(freePos.X + 2, freePos.Y + 2);
            bullet.SetDieAction(() =>
            {
                bossBulletPool.ReturnInstance(bullet.gameObject);
                bullet.gameObject.SetActive(false);
            });
            t.localScale = new Vector3(bullet.Scale * 0.2f, bullet.Scale * 0.2f, bullet.Scale * 0.2f);
            t.DOScale(bullet.Scale, 1f);
            // The bullet makes one arc 4 units high over 1.5 s. On landing the camera shakes, the
            // bullet crashes, a sphere is placed on the cell and the wait flag clears.
            t.DOJump(target, 4f, 1, 1.5f, false).SetEase(Ease.InQuad).SetId(ANIMATION)
                .OnComplete(() =>
                {
                    ShakeCamera();
                    bullet.Crash();
                    LevelController.SpawnSphere(freePos);
                    _isWaitSpawnSphere = false;
                });
        }

        private void SpawnE9(SchemeType type, ElementType elementType)
        {
            // The int Range excludes the upper bound, so x runs from -2 to 2; x = -1 gives scheme
            // "1:x-1:y5".
            int x = UnityEngine.Random.Range(-2, 3);
            SpawnDesc desc = new SpawnDesc();
            desc.Type = elementType;
            desc.SpawnChance = 100;
            desc.IsResetChance = true;
            desc.Schemes.Add(new SchemeDesc(type, string.Format("1:x{0}:y{1}", x, 5)));
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        private void SpawnEnemy(SchemeType type, ElementType elementType)
        {
            SpawnDesc desc = new SpawnDesc();
            desc.Type = elementType;
            desc.SpawnChance = 100;
            desc.IsResetChance = true;
            desc.Schemes.Add(new SchemeDesc(type, "1"));
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        void OnEnemySpawned(EnemyView enemy)
        {
            if (enemy.Type == ElementType.E9)
            {
                var e9View = (E9View)enemy;
                // AddOnce means each E9 reaches OnChangeDirection at most once.
                e9View.ChangeDirectionSignal.AddOnce(OnChangeDirection);
                enemy.IsLockMove = true;
                enemy.WaitRepite = 1;
                // Stays locked while sliding to local z 2 in half a second. Its MoveBox start is
                // then set to its column at row 2 and movement resumes.
                enemy.GetTransform().DOLocalMoveZ(2f, 0.5f).OnComplete(() =>
                {
                    Index2D index = enemy.GetPosition();
                    enemy.MoveBox.SetStartPosition(index.X, 2);
                    enemy.IsLockMove = false;
                });
            }
        }

        void OnChangeDirection(E9View view)
        {
            view.IsLockMove = true;
            // SetSpeedBased turns 10 into 10 units per second, so the trip time depends on the
            // distance to z 6.
            view.GetTransform().DOMoveZ(6f, 10f).SetSpeedBased().OnComplete(() =>
            {
                view.Die(true);
            });
        }
    }
}
