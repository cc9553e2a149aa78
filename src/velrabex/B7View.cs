/*
 * Runs a boss whose attacks either lob a bullet that requests an E7 spawn on a random free cell
 * while summoning enemies from three sides, or fire a one-second laser at an E7 that isn't
 * crash-blocked. AnimateAttack tilts the boss and calls Attack partway through. Attack picks the
 * branch from two counters, which Spawn resets. DoLaser stores the target and shows the beam;
 * Update keeps the beam stretched and aimed until a delayed callback hides it and clears the
 * target.
 */
using System;
using UnityEngine;
using DG.Tweening;
using dorridor;

namespace velrabex
{
    public class B7View : BossView
    {
        [SerializeField]
        private Transform _laserTransform;
        /// <summary>
        /// Cached in Awake; its active state tells Update whether the laser is firing.
        /// </summary>
        private GameObject _laserGO;
        /// <summary>
        /// Set by DoLaser and cleared when the beam ends; Update tracks only while it is non-null.
        /// </summary>
        private EnemyView _followEnemy;
        /// <summary>
        /// True after a spawn turn and false after a laser turn; with _countPortalSpawn it chooses
        /// the branch in Attack.
        /// </summary>
        private bool _lastPortalSpawn;
        private int _countPortalSpawn;

        public B7View()
            : base()
        {

        }

        protected override void Awake()
        {
            base.Awake();
            _laserGO = _laserTransform.gameObject;
            _laserTransform.gameObject.SetActive(false);
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            // Reset before base.Spawn so each spawn starts again with three spawn turns.
            _countPortalSpawn = 0;
            _lastPortalSpawn = false;
            base.Spawn(step, desc);
            // Target heights are read when the sequence is built, so the boss rises one unit over
            // a second and then returns to its starting height.
            DOTween.Sequence().SetId(ANIMATION)
              .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y + 1f, 1f))
              .Append(_boss1.DOLocalMoveY(_boss1.transform.localPosition.y, 1f));
        }

        protected override void Update()
        {
            base.Update();
            if(_laserGO.activeSelf && _followEnemy != null)
            {
                var distance = Vector3.Distance( _followEnemy.transform.position, _laserTransform.position);
                // Stretches the beam along local z to the target, so an enemy 4 units away gives a
                // scale of (1, 1, 4).
                _laserTransform.localScale = new Vector3(1f, 1f, distance);
                _laserTransform.LookAt(_followEnemy.transform);
            }
        }
        #region MESSAGE
        protected override void ShowStartMessage()
        {
            ShowMessage(6);
        }
        #endregion
        protected override void OnSpawnCube(Vector3 target, ElementType type)
        {
            float step = 0.6f;
            // Coordinates are truncated to ints, so a landing at (3, 0.5, -2) yields scheme
            // "1:x3:y-2".
            Index2D index = new Index2D((int)target.x, (int)target.z);
            string scheme = string.Format("1:x{0}:y{1}", index.X, index.Y);
            SpawnDesc desc = new SpawnDesc();
            // With step 0.6 the cube's ShowTime is 0.1 seconds.
            desc.ShowTime = step / 6f;
            desc.Type = ElementType.E7;
            desc.IsForceCrashBlocked = true;
            desc.Schemes.Add(new SchemeDesc(SchemeType.Up, scheme));
            EnemySpawnSignal.Dispatch(desc, _step);
        }

        protected override void OnAttack()
        {
            if (_isDied) return;
            BulletView bullet = bossBulletPool.GetInstance().GetComponent<BulletView>();
            bullet.Spawn(true);
            BulletColor.SetE7(bullet.Renderer);
            Transform t = bullet.transform;
            t.SetParent(GameView.EnemysContainer);
            t.position = _gunTransform.position;
            Index2D pos = LevelController.GetFreePositions().Random();
            Vector3 target = new Vector3(pos.X, 0.5f, pos.Y);
            bullet.gameObject.SetActive(true);
            HilightFastGroundSignal.Dispatch(pos.X + 2, pos.Y + 2);
            // On death the bullet returns to the pool and is hidden, so later attacks can reuse
            // it.
            bullet.SetDieAction(() =>
            {
                bossBulletPool.ReturnInstance(bullet.gameObject);
                bullet.gameObject.SetActive(false);
            });
            t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            t.DOScale(Vector3.one, 1f);
            // The bullet makes one arc 4 units high over 1.5 s while growing from 0.2 to full size
            // in the first second. On landing the camera shakes, the bullet crashes and an E7 is
            // requested at the landing cell.
            t.DOJump(target, 4f, 1, 1.5f, false).SetEase(Ease.InQuad).SetId(ANIMATION)
                .OnComplete(() =>
                {
                    ShakeCamera();
                    bullet.Crash();
                    OnSpawnCube(target, ElementType.E1);
                });
        }

        private void Attack()
        {
            // The first three calls always spawn, and after that turns alternate. Counts 0, 1 and
            // 2 spawn, leaving the count at 3. The fourth call fires the laser and clears
            // _lastPortalSpawn, the fifth spawns and the sixth fires again.
            if (!_lastPortalSpawn || _countPortalSpawn < 3)
            {
                OnAttack();
                _lastPortalSpawn = true;
                SpawnEnemy(SchemeType.Right,ElementType.E1);
                SpawnEnemy(SchemeType.Left, ElementType.E1);
                SpawnEnemy(SchemeType.Bottom, ElementType.E3);
                _countPortalSpawn++;
            }
            else
            {
                // Find returns null when no uncrashed E7 exists; then no laser fires.
                var element = LevelController.Elements.Find(
                  e => e.Type == ElementType.E7 && !e.IsCrashBlocked);
                if (element != null) DoLaser((EnemyView)element);
                // Cleared even when no target was found, so the next call spawns.
                _lastPortalSpawn = false;
            }
        }

        private void DoLaser(EnemyView enemy)
        {
            _followEnemy = enemy;
            var distance = Vector3.Distance(_followEnemy.transform.position, _laserTransform.position);
            _laserTransform.localScale = new Vector3(1f, 1f, distance);
            // A zero-duration DOLookAt aims the beam at once; Update then follows the enemy as it
            // moves.
            _laserTransform.DOLookAt(enemy.transform.position, 0f).SetId(ANIMATION);
            _laserTransform.gameObject.SetActive(true);
            enemy.WaitRepite = 2;
            // After one second the beam hides, tracking stops, and the enemy dies unless it was
            // destroyed or already crashed.
            DOTween.Sequence().SetId(ANIMATION)
              .AppendInterval(1f)
              .AppendCallback(() =>
              {
                  _laserTransform.gameObject.SetActive(false);
                  _followEnemy = null;
                  if (enemy && !enemy.IsCrashed) enemy.Die(false);
              });
            SoundManager.Play(FX.Laser);
        }

        protected override void AnimateAttack()
        {
            if (!LevelController.InGame) return;
            var sequence = DOTween.Sequence().SetId(ANIMATION)
              .Append(_view.DOLocalRotate(new Vector3(35f, 0f, 0f), 0.3f).OnComplete(() =>
              {
                  AnimateMouth(0f);
              }))
              .Append(_view.DOLocalRotate(new Vector3(15f, 0f, 0f), 0.3f));
            // Attack fires at 0.2 s, inside the first 0.3 s tilt and before the mouth animation.
            sequence.InsertCallback(0.2f, Attack);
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

        public override void SpawnOnScreen()
        {
            base.SpawnOnScreen();
        }
    }
}
