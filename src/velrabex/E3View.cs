/*
 * Enemy that shuttles along one axis. Each step it moves in a single multi-cell move from its cell
 * to the far edge coordinate (3 or -3), then updates _currentSide via Invert for the next trip.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;

namespace velrabex
{
	public class E3View : EnemyView
	{
		Side2D _currentSide;

		public E3View ()
		{
		}

		protected override void Spawn ()
		{
				Type = ElementType.E3;
				_currentSide = Direction;
		}


		protected override void Move (Side2D side)
		{				
			if (IsLockMove)
				return;

			Index2D myPos = GetPosition ();

			int steps = 0;

			if (_currentSide == Side2D.Right) {
				steps = 3 - myPos.X;
			} else if (_currentSide == Side2D.Left) {
				// For example, at X = 1 heading Left, steps = |-3 - 1| = 4.
				steps = Mathf.Abs (-3 - myPos.X);
			} else if (_currentSide == Side2D.Up) {
				steps = 3 - myPos.Y;
			} else if (_currentSide == Side2D.Bottom) {
				steps = Mathf.Abs (-3 - myPos.Y);
			}


			MoveBox.Move (_currentSide, GetSpeed (), _animationCurve, steps, false);
			_currentSide = _currentSide.Invert ();
		}

		protected override void MoveRepite ()
		{
			Move (Direction);
		}	
	}
}
