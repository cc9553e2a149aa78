/*
 * Enemy that moves in its Direction and, when its step count equals _stayStep, plays a
 * grow-and-shrink pulse during which MoveRepite does nothing. Static spawns never move. They pulse
 * at count 2, or on their first crash instead of crashing, and die when the pulse ends.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;

namespace velrabex
{
	public class E4View : EnemyView
	{
		int _stayStep;

		bool _isGrowing;

		float _targetScale;

		public E4View ()
		{
		}

		protected override void Spawn ()
		{
			Type = ElementType.E4;
			_isGrowing = false;
			_targetScale = SpawnDesc.Scale * 2.5f;

			// The int overload of Range excludes its upper bound, so this is 2 or 3.
			_stayStep = UnityEngine.Random.Range (2, 4);

			if (SpawnDesc.IsStatic) {
				_stayStep = 2;
				_moveCount = 0;
			}


			UnityEngine.Debug.Log ("_stayStep " + _stayStep + " _moveCount " + _moveCount);
		}


		public override void Crash ()
		{
			if (SpawnDesc.IsStatic && !_isGrowing) {
				Grow ();
			} else {
				base.Crash ();
			}
		}


		protected override void MoveRepite ()
		{
			if (_isGrowing)
				return;

			Index2D pos = GetPosition ();
			if (_moveCount > 0 && IsOutofBoard (pos)) {
				Die ();
			} else {
				// This is an exact match only. _moveCount starts from the offset the base Spawn
				// set, so a non-static enemy already past _stayStep never pulses here.
				if (_moveCount == _stayStep) {
					Grow ();
				}

				Move (Direction);
			}

			_moveCount++;
		}


		void Grow ()
		{
			_isGrowing = true;

			UnityEngine.Debug.Log ("Grow");

			// Waits 0.5 s, scales to 2.5× over 0.5 s, holds for 0.5 s, then returns over 0.5 s,
			// all under ANIMATION_KEY.
			DOTween.Sequence ()
				.SetId (ANIMATION_KEY)
				.AppendInterval (0.5f)
				.Append (transform.DOScale (_targetScale, 0.5f))
				.AppendInterval (0.5f)
				.Append (transform.DOScale (SpawnDesc.Scale, 0.5f))
				.AppendCallback (delegate {
					_isGrowing = false;
					if(SpawnDesc.IsStatic){
						Die();
					}
				});
		}

		protected override float GetSpeed ()
		{

			return base.GetSpeed ();
		}	
	}
}
