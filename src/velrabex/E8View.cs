/*
 * Enemy that each tick tries the four sides in shuffled order and moves one cell along the first
 * whose next cell lies on the -2..2 board. If none qualifies it keeps its old Direction, and it
 * dies when found off the board after its first counted tick.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using System.Linq;
using dorridor;

namespace velrabex
{
	public class E8View : EnemyView
	{
		public E8View ()
		{
		}

		protected override void Spawn ()
		{
			Type = ElementType.E8;
		}

		protected override void MoveRepite ()
		{
			Index2D pos = GetPosition ();
			if (_moveCount > 0 && EnemyView.IsOutofBoard (pos)) {
				Die ();
			} else {
				int[] sides = Enumerable.Range (0, 4).ToArray ();
				sides.Shuffle ();

				foreach (var side in sides) {
					Index2D next = pos [(Side2D)side];
					if (next.X > 2 || next.Y > 2 || next.X < -2 || next.Y < -2) {
						continue;
					}

					Direction = (Side2D)side;
					break;
				}

				Move (Direction);
			}

			_moveCount++;
		}
	}
}
