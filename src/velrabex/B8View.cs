/*
 * Makes a boss that summons two E8 enemies from right and left on every attack and follows a
 * four-attack cycle counted in _attackNumber, which Spawn resets. On the third attack of a cycle
 * it lifts every unlocked on-board enemy to height 4 and locks its movement. On the fourth it
 * lowers locked enemies to 0.5, unlocks each when its drop ends, and starts over.
 * HilightLongGroundSignal marks lifted enemies and clears the mark when they land or die.
 * OnDieEnemy handles deaths through DieEnemySignal, which is subscribed in Start and removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using strange.extensions.signal.impl;
using dorridor;

namespace velrabex
{
    public class B8View : BossView
    {
        /// <summary>
        /// Cycle position: 0 and 1 only spawn, 2 lifts, 3 lowers and resets to 0.
        /// </summary>
        private int _attackNumber;

        [Inject]
        public HilightLongGroundSignal HilightLongGroundSignal { get; private set; }

        public B8View()
            : base()
        {

        }

        protected override void Start()
        {
            base.Start();
            DieEnemySignal.AddListener(OnDieEnemy);
        }

        public override void Spawn(StepDesc step, SpawnDesc desc)
        {
            _attackNumber = 0;
            base.Spawn(step, desc);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DieEnemySignal.RemoveListener(OnDieEnemy);
        }

        #region MESSAGE
        protected override void ShowStartMessage()
        {
            ShowMessage(7);
        }
        #endregion

        protected override void OnAttack()
        {
            if (_isDied) return;
            // From a fresh spawn, values 0 and 1 reach the last branch. Value 2 lifts and
            // increments to 3, and value 3 lowers and resets to 0.
            if (_attackNumber > 2)
            {
                List<IGameElement> list = LevelController.Elements.FindAll(
                    e => e.Type.IsEnemy() && e.IsLockMove);
                foreach (var enemy in list)
                {
                    Index2D index = enemy.GetPosition();
                    // OutBack adds a small overshoot to the drop; movement unlocks only once it
                    // finishes.
                    enemy.GetTransform().DOLocalMoveY(0.5f, 1f).SetEase(Ease.OutBack).SetId(ANIMATION)
                      .OnComplete(() => { enemy.IsLockMove = false; });
                    // X and Z are tweened to the enemy's own board cell, settling it on the grid
                    // while rotation and scale reset.
                    enemy.GetTransform().DOLocalMoveX(index.X, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOLocalMoveZ(index.Y, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOLocalRotate(Vector3.zero, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOScale(Vector3.one, 1f).SetId(ANIMATION);
                    HilightLongGroundSignal.Dispatch(false, enemy);
                }
                SpawnEnemy(SchemeType.Right, ElementType.E8);
                SpawnEnemy(SchemeType.Left, ElementType.E8);
                _attackNumber = 0;
                // Returns early so the counter stays 0 instead of being incremented.
                return;
            }
            else if (_attackNumber > 1)
            {
                List<IGameElement> list = LevelController.Elements.FindAll(
                    e => e.Type.IsEnemy() && !EnemyView.IsOutofBoard(e.GetPosition()) && !e.IsLockMove);
                foreach (var enemy in list)
                {
                    Index2D index = enemy.GetPosition();
                    // Locked before lifting so the enemy stays on its cell while raised.
                    enemy.IsLockMove = true;
                    enemy.GetTransform().DOLocalMoveY(4f, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOLocalMoveX(index.X, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOLocalMoveZ(index.Y, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOLocalRotate(Vector3.zero, 1f).SetId(ANIMATION);
                    enemy.GetTransform().DOScale(Vector3.one, 1f).SetId(ANIMATION);
                    HilightLongGroundSignal.Dispatch(true, enemy);
                }
                SpawnEnemy(SchemeType.Right, ElementType.E8);
                SpawnEnemy(SchemeType.Left, ElementType.E8);
            }
            else
            {
                SpawnEnemy(SchemeType.Right, ElementType.E8);
                SpawnEnemy(SchemeType.Left, ElementType.E8);
            }
            _attackNumber++;
        }

        void OnDieEnemy(ElementType type, GameObject go)
        {
            EnemyView view = go.GetComponent<EnemyView>();
            if (view != null)
            {
                // A zero-duration tween drops a dead enemy to 0.5 at once and clears its
                // highlight, so a lifted enemy that dies leaves no mark.
                view.GetTransform().DOLocalMoveY(0.5f, 0f);
                HilightLongGroundSignal.Dispatch(false, view);
            }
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
    }
}
