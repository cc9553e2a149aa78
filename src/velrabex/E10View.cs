/*
 * Drives an enemy that steers one cell at a time toward the first spawned player on a 5 by 5 board
 * with coordinates -2..2. Its first move uses the spawn direction. After that, FindSide ranks the
 * neighbouring cells by Manhattan distance to the player and takes the first side whose path is
 * not blocked by an enemy. Each side's path is four cells, built fresh from the current position
 * by the range properties. A side is blocked when the adjacent cell is off the board or holds an
 * enemy, or when an enemy in the path faces into it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using dorridor;

namespace velrabex
{
    public class E10View : EnemyView
    {
        /// <summary>
        /// Keys are the cells one and two steps ahead plus the two diagonal cells one step ahead;
        /// each value is the facing that would carry an enemy into that path. From (0,0) up: (0,1)
        /// and (0,2) Bottom, (-1,1) Right, (1,1) Left. The adjacent cell is listed first, which
        /// FindSide relies on.
        /// </summary>
        public Dictionary<Index2D, Side2D> UpRange
        {
            get
            {
                Index2D pos = GetPosition ();
                return new Dictionary<Index2D, Side2D>( 4 ) { { new Index2D ( pos.X, pos.Y + 1 ), Side2D.Bottom }, { new Index2D ( pos.X, pos.Y + 2 ), Side2D.Bottom }, { new Index2D ( pos.X - 1, pos.Y + 1 ), Side2D.Right }, { new Index2D ( pos.X + 1, pos.Y + 1 ), Side2D.Left } };
            }
        }

        public Dictionary<Index2D, Side2D> BottomRange
        {
            get
            {
                Index2D pos = GetPosition ();
                return new Dictionary<Index2D, Side2D>( 4 ) { { new Index2D ( pos.X, pos.Y - 1 ), Side2D.Up }, { new Index2D ( pos.X, pos.Y - 2 ), Side2D.Up }, { new Index2D ( pos.X - 1, pos.Y - 1 ), Side2D.Right }, { new Index2D ( pos.X + 1, pos.Y - 1 ), Side2D.Left } };
            }
        }

        public Dictionary<Index2D, Side2D> LeftRange
        {
            get
            {
                Index2D pos = GetPosition ();
                return new Dictionary<Index2D, Side2D>( 4 ) { { new Index2D ( pos.X - 1, pos.Y ), Side2D.Right }, { new Index2D ( pos.X - 2, pos.Y ), Side2D.Right }, { new Index2D ( pos.X - 1, pos.Y + 1 ), Side2D.Bottom }, { new Index2D ( pos.X - 1, pos.Y - 1 ), Side2D.Up } };
            }
        }

        public Dictionary<Index2D, Side2D> RightRange
        {
            get
            {
                Index2D pos = GetPosition ();
                return new Dictionary<Index2D, Side2D>( 4 ) { { new Index2D ( pos.X + 1, pos.Y ), Side2D.Left }, { new Index2D ( pos.X + 2, pos.Y ), Side2D.Left }, { new Index2D ( pos.X + 1, pos.Y + 1 ), Side2D.Bottom }, { new Index2D ( pos.X + 1, pos.Y - 1 ), Side2D.Up } };
            }
        }

        /// <summary>
        /// Returns sides ordered by how close the resulting cell is to the target. From (0,0) with
        /// the target at (2,0), cell (1,0) has distance 1, so Right comes first. Cells off the
        /// board give no side, so a corner position yields at most two.
        /// </summary>
        private List<Side2D> GetPrioritySides ( Index2D currentPosition, Index2D targetIndex2d )
        {
            Index2D[] closeRange = currentPosition.CloseRange;

            // Sorting the array from CloseRange in place orders neighbours nearest to the player
            // first.
            System.Array.Sort ( closeRange, (s1, s2) => 
            {
                return GetDistance ( s1, targetIndex2d ).CompareTo( GetDistance ( s2, targetIndex2d ) );
            } );

            List<Side2D> sides = new List<Side2D> ();

            foreach ( Index2D newPosition in   closeRange)
            {
                if ( newPosition.X > 2 || newPosition.Y > 2 || newPosition.X < -2 || newPosition.Y < -2 )
                {
                    continue;
                }

                // Only a change along a single axis maps to a side; a neighbour that differs in
                // both coordinates adds nothing.
                if ( newPosition.X  > currentPosition.X  &&  newPosition.Y == currentPosition.Y )
                {
                    sides.Add ( Side2D.Right ); 
                }
                else
                if ( newPosition.X  < currentPosition.X && newPosition.Y  == currentPosition.Y )
                {
                    sides.Add ( Side2D.Left );
                }
                else
                if ( newPosition.X  == currentPosition.X  &&  newPosition.Y > currentPosition.Y)
                {
                    sides.Add ( Side2D.Up );
                }
                else
                if ( newPosition.X  == currentPosition.X && newPosition.Y < currentPosition.Y)
                {
                    sides.Add ( Side2D.Bottom );
                }
            }

            return sides;
        }

        /// <summary>
        /// Returns null for a side other than the four directions; FindSide only asks for sides
        /// produced by GetPrioritySides, which are always one of the four.
        /// </summary>
        private Dictionary<Index2D, Side2D> GetIndexes ( Side2D side)
        {
            if ( side == Side2D.Up )
            {
                return  UpRange;
            }
            else
            if ( side == Side2D.Bottom )
            {
                return BottomRange;
            }
            else
            if ( side == Side2D.Right )
            {
                return RightRange;
            }
            else
            if ( side == Side2D.Left )
            {
                return LeftRange;
            }

            return null;
        }

        protected override void Spawn ()
        {
            Type = ElementType.E10;
        }

        /// <summary>
        /// The first move keeps the spawn direction; each later move picks a new side. Direction is
        /// stored, so it can become None when every side is blocked.
        /// </summary>
        protected override void MoveRepite ()
        {
            if ( _moveCount == 0 )
            {
                Move ( Direction );
            }
            else
            {
                Direction = FindSide ();
                Move ( Direction );
            }
            _moveCount++;
        }

        /// <summary>
        /// Returns None when there is no player or when every candidate side is blocked.
        /// </summary>
        private Side2D FindSide ()
        {
            Index2D currentPosition = GetPosition ();

            IGameElement player = null;

            if ( _levelController.SpawnedPlayers.Any () )
            {
                player = _levelController.SpawnedPlayers.First ();
            }
            else
            {
                return Side2D.None;
            }

            // Only the first spawned player is chased.
            List<Side2D> sides = GetPrioritySides ( currentPosition, player.GetPosition () );

            foreach ( Side2D side in sides )
            {
                Dictionary<Index2D, Side2D> range = GetIndexes ( side );

                int counter = 0;
                bool isBlocked = false;

                // The counter marks the first, adjacent entry. An off-board or occupied adjacent
                // cell blocks the side, while an off-board cell further along is skipped.
                foreach ( KeyValuePair<Index2D, Side2D> ind2d in range )
                {
                    if ( ind2d.Key.X > 2 || ind2d.Key.Y > 2 || ind2d.Key.X < -2 || ind2d.Key.Y < -2 )
                    {
                        if ( counter == 0 )
                        {
                            isBlocked = true;
                            break;
                        }

                        counter++;
  
                        continue;
                    }

                    IGameElement element = FindElement ( ind2d.Key );

                    // An enemy anywhere in the path blocks the side only if it faces into the
                    // path. For example, when moving up from (0,0), an enemy at (1,1) facing Left
                    // blocks, but one facing Up does not.
                    if ( element != null && element.Direction == ind2d.Value)
                    {
                        isBlocked = true;
                        break;
                    }
                    else
                    if ( counter == 0 && element != null  )
                    {
                        isBlocked = true;
                        break;
                    }

                    counter++;
                }

                if ( !isBlocked )
                {
                    return side;
                }
            }

            return Side2D.None;
        }

        /// <summary>
        /// Only enemy elements count, so other element types never block a path.
        /// </summary>
        private IGameElement FindElement ( Index2D index )
        {
            return _levelController.Elements.Find ( e => e.GetPosition () == index && e.Type.IsEnemy ());
        }

        /// <summary>
        /// Manhattan distance on the grid: (0,0) to (2,-1) gives 3.
        /// </summary>
        int GetDistance ( Index2D ind1, Index2D ind2 )
        {
            return Mathf.Abs ( ind1.X - ind2.X ) + Mathf.Abs ( ind1.Y - ind2.Y );
        }

        /// <summary>
        /// A locked enemy skips its turn without changing Direction.
        /// </summary>
        protected override void Move ( Side2D side )
        {
            if ( IsLockMove )
            {
                return;
            }

            MoveBox.Move ( side, GetSpeed (), _animationCurve );
        }
    }
}
