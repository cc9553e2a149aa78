/*
 * Enemy that moves straight and reverses once, the first time a spawned player occupies the cell
 * ahead. The reversal marks it retaken and triggered, swaps in the highlight material and
 * dispatches ChangeDirectionSignal. Until then IsTriggered is false, so enemy contact cannot crash
 * it, and _isChanged keeps the public ChangeDirection to a single use.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;
using strange.extensions.signal.impl;
using System.Linq;

namespace velrabex
{
	public class E9View : EnemyView
	{
		[SerializeField]
		Material _defaultMaterial;

		[SerializeField]
		Material _hilightMaterial;

		[SerializeField]
		Renderer _renderer;

		public Signal<E9View> ChangeDirectionSignal = new Signal<E9View> ();



		public bool IsRetaken {
			get;
			private set;
		}

		bool _isTriggered;
		public override bool IsTriggered {
			get {
				return _isTriggered;
			}
		}

		bool _isChanged;


		public E9View ()
		{
		}

		protected override void Spawn ()
		{			
			_isChanged = false;
			_isTriggered = false;
			IsRetaken = false;
			Type = ElementType.E9;

			// Restores the default material, which a previous ChangeDirection may have replaced.
			_renderer.material = _defaultMaterial;
		}

		protected override void Awake ()
		{
			base.Awake ();
			_renderer.material = _defaultMaterial;
		}

		protected override void MoveRepite ()
		{
			Index2D pos = GetPosition ();
			if (_moveCount > 0 && EnemyView.IsOutofBoard (pos)) {
				Die ();
			} else {

				

				if (!_isChanged) {					
					var movePosition = GetPosition () [Direction];
					var isPlayerAhead = _levelController.SpawnedPlayers.Any (e => e.GetPosition () == movePosition);

					if (isPlayerAhead) {
						ChangeDirection (Direction.Invert ());
					}
				}

				Index2D nextPos = pos [Direction];
				// This check uses ±4, one cell beyond IsOutofBoard; for example, at X = 3 heading
				// Right the next cell is 4, so it dies instead of moving.
				if (nextPos.X >= 4 || nextPos.Y >= 4 || nextPos.X <= -4 || nextPos.Y <= -4) {
					Die ();
				} else {
					Move (Direction);
				}
			}

			_moveCount++;
		}

		public void ChangeDirection (Side2D direction)
		{		
			if (_isChanged)
				return;

			_isChanged = true;
			ChangeDirection (direction, false);
		}

		void ChangeDirection (Side2D direction, bool isRotated)
		{					
			IsRetaken = true;
			_isTriggered = true;
			_renderer.material = _hilightMaterial;
			Direction = direction;
			ChangeDirectionSignal.Dispatch (this);
		}
	}
}
