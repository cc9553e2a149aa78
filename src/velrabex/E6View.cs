/*
 * Enemy that chases the SPH element one cell per tick. It tries neighbouring sides nearest-first
 * by Manhattan distance to the sphere. A side is rejected if the adjacent cell is off the -2..2
 * board or holds an enemy or player, or if a watched cell beyond holds one heading into that
 * adjacent cell. Touching a sphere crashes the sphere and reports it through OnCollectSphere with
 * false.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;
using System.Collections.Generic;

namespace velrabex
{
	public class E6View : EnemyView
	{
		/// <summary>
		/// Lists the cells watched before moving Up: the adjacent cell first, then the cell two
		/// above and the two diagonals. Each is mapped to the Direction an element there would need
		/// to enter the adjacent cell.
		/// </summary>
		public Dictionary<Index2D, Side2D> UpRange {
			get {
				Index2D pos = GetPosition ();
				return new Dictionary<Index2D, Side2D> { 
					{ new Index2D(pos.X, pos.Y + 1), Side2D.Bottom }, 
					{ new Index2D(pos.X, pos.Y + 2), Side2D.Bottom }, 
					{ new Index2D(pos.X - 1, pos.Y + 1), Side2D.Right }, 
					{ new Index2D(pos.X + 1, pos.Y + 1), Side2D.Left }
				};
			}
		}

		public Dictionary<Index2D, Side2D> BottomRange {
			get {
				Index2D pos = GetPosition ();
				return new Dictionary<Index2D, Side2D> { 
					{ new Index2D(pos.X, pos.Y - 1), Side2D.Up }, 
					{ new Index2D(pos.X, pos.Y - 2), Side2D.Up }, 
					{ new Index2D(pos.X - 1, pos.Y - 1), Side2D.Right }, 
					{ new Index2D(pos.X + 1, pos.Y - 1), Side2D.Left }
				};
			}
		}

		public Dictionary<Index2D, Side2D> LeftRange {
			get {
				Index2D pos = GetPosition ();
				return new Dictionary<Index2D, Side2D> { 
					{ new Index2D(pos.X - 1, pos.Y), Side2D.Right }, 
					{ new Index2D(pos.X - 2, pos.Y), Side2D.Right }, 
					{ new Index2D(pos.X - 1, pos.Y + 1), Side2D.Bottom }, 
					{ new Index2D(pos.X - 1, pos.Y - 1), Side2D.Up }
				};
			}
		}

		public Dictionary<Index2D, Side2D> RightRange {
			get {
				Index2D pos = GetPosition ();
				return new Dictionary<Index2D, Side2D> { 
					{ new Index2D(pos.X + 1, pos.Y), Side2D.Left }, 
					{ new Index2D(pos.X + 2, pos.Y), Side2D.Left }, 
					{ new Index2D(pos.X + 1, pos.Y + 1), Side2D.Bottom }, 
					{ new Index2D(pos.X + 1, pos.Y - 1), Side2D.Up }
				};
			}
		}

		/// <summary>
		/// Sorts the CloseRange neighbours by distance to the target, drops those off the -2..2
		/// board, and turns the orthogonal ones into sides, nearest first. Array.Sort is not
		/// stable, so ties keep no fixed order; for example, from (0,0) to a sphere at (2,1), Right
		/// and Up both score 2.
		/// </summary>
		List<Side2D> GetPrioritySides (Index2D currentPosition, Index2D targetIndex2d)
		{

			var startClosedRange = currentPosition.CloseRange;

			Array.Sort (startClosedRange, delegate(Index2D s1, Index2D s2) {
				return GetDistance (s1, targetIndex2d).CompareTo (GetDistance (s2, targetIndex2d));
			});

			List<Side2D> sides = new List<Side2D> ();

			foreach (var ind in startClosedRange) {
				if (ind.X > 2 || ind.Y > 2 || ind.X < -2 || ind.Y < -2) {
					continue;
				}

				if (ind.X > currentPosition.X && ind.Y == currentPosition.Y) {
					sides.Add (Side2D.Right);
				} else if (ind.X < currentPosition.X && ind.Y == currentPosition.Y) {
					sides.Add (Side2D.Left);
				} else if (ind.X == currentPosition.X && ind.Y > currentPosition.Y) {
					sides.Add (Side2D.Up);
				} else if (ind.X == currentPosition.X && ind.Y < currentPosition.Y) {
					sides.Add (Side2D.Bottom);
				}
			}

			return sides;
		}

		Dictionary<Index2D, Side2D> GetIndexes (Side2D side)
		{
			if (side == Side2D.Up) {
				return UpRange;
			} else if (side == Side2D.Bottom) {
				return BottomRange;
			} else if (side == Side2D.Right) {
				return RightRange;
			} else if (side == Side2D.Left) {
				return LeftRange;
			}

			return null;
		}

		public E6View ()
		{
		}

		protected override void Spawn ()
		{
			Type = ElementType.E6;
		}

		/// <summary>
		/// Keeps the spawn Direction only while _moveCount is still 0. Otherwise it re-chooses
		/// toward the sphere each tick, and this method never calls Die.
		/// </summary>
		protected override void MoveRepite ()
		{
			if (_moveCount == 0) {
				Move (Direction);
			} else {
				Direction = FindSide ();
				Move (Direction);
			}

			_moveCount++;
		}

		/// <summary>
		/// Returns None when no SPH element exists or when every priority side is blocked.
		/// </summary>
		Side2D FindSide ()
		{
			
			Index2D currentPosition = GetPosition ();
			var sphere = _levelController.Elements.Find (e => e.Type == ElementType.SPH);


			if (sphere == null) {
				return Side2D.None;
			}

			var prioritySides = GetPrioritySides (currentPosition, sphere.GetPosition ());


			foreach (var side in prioritySides) {
				var ranges = GetIndexes (side);
				int elementsCount = 0;

				bool isBlocked = false;

				foreach (KeyValuePair<Index2D, Side2D> entry in ranges) {
					// An off-board first entry blocks the side, while off-board later entries are
					// only skipped.
					if (entry.Key.X > 2 || entry.Key.Y > 2 || entry.Key.X < -2 || entry.Key.Y < -2) {
						if (elementsCount == 0) {
							isBlocked = true;
							break;
						} else {
							elementsCount++;
							continue;
						}
					}

					var element = FindElement (entry.Key);
					// A watched enemy or player whose Direction matches the entry's side would
					// move into the adjacent cell, so it blocks the side. The first entry also
					// blocks when it is merely occupied.
					if (element != null && element.Direction == entry.Value) {
						isBlocked = true;
						break;
					}

					if (elementsCount == 0 && element != null) {
						isBlocked = true;
						break;
					}

					elementsCount++;
				}

				if (!isBlocked) {
					return side;
				}
			}

			return Side2D.None;
		}

		IGameElement FindElement (Index2D index)
		{
			return _levelController.Elements.Find (e => e.GetPosition () == index && (e.Type.IsEnemy () || e.Type == ElementType.PLR));

		}

		int GetDistance (Index2D ind1, Index2D ind2)
		{
			return Mathf.Abs (ind1.X - ind2.X) + Mathf.Abs (ind1.Y - ind2.Y);
		}

		/// <summary>
		/// Always asks MoveBox for one cell; unlike the base Move, it does not check
		/// SpawnDesc.IsStatic.
		/// </summary>
		protected override void Move (Side2D side)
		{
			if (IsLockMove)
				return;

			MoveBox.Move (side, GetSpeed (), _animationCurve, 1, true);
		}


		protected override void TriggerEnter (Collider other)
		{
			if (other.tag == "sphere") {						
				SphereView sphere = other.GetComponent<SphereView> ();

				// Skips a sphere that has already crashed so it is not reported twice.
				if (sphere.IsCrashed) {
					return;
				}

				sphere.Crash ();
				_levelController.OnCollectSphere (sphere, false);
			}
		}
	}
}
