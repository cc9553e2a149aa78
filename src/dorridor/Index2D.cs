/*
 * An immutable cell coordinate on a grid, with equality and hashing by value. The side indexer and
 * CloseRange build neighbours from the four Multi steps, each of which returns a new Index2D and
 * leaves this one unchanged.
 */
using System;

namespace dorridor
{
    /// <summary>
    /// Cell index on a 2D grid: X grows to the Right, Y grows Up.
    /// </summary>
    public struct Index2D : IEquatable<Index2D>
    {
        public static readonly Index2D Zero = new Index2D(0, 0);

        private readonly int _x;
        private readonly int _y;

        public Index2D(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        /// <summary>
        /// The neighbour cell on the given side; None gives this cell.
        /// </summary>
        public Index2D this[Side2D side]
        {
            get
            {
                // Side2D.Top is the same value as Up, so it takes the Up case; None, or any value
                // outside 0..3, falls through and returns this cell. For example, 2:3 with Right
                // gives 3:3.
                switch (side)
                {
                    case Side2D.Up:
                        return MultiUp(1);
                    case Side2D.Bottom:
                        return MultiBottom(1);
                    case Side2D.Left:
                        return MultiLeft(1);
                    case Side2D.Right:
                        return MultiRight(1);
                }
                return this;
            }
        }

        /// <summary>
        /// A new array of the four neighbour cells (Up, Bottom, Left, Right).
        /// </summary>
        public Index2D[] CloseRange
        {
            get
            {
                return new[] { this[Side2D.Up], this[Side2D.Bottom], this[Side2D.Left], this[Side2D.Right] };
            }
        }

        /// <summary>
        /// A negative count moves the other way: MultiUp(-2) from 1:1 gives 1:-1.
        /// </summary>
        public Index2D MultiUp(int count)
        {
            return new Index2D(_x, _y + count);
        }

        public Index2D MultiBottom(int count)
        {
            return new Index2D(_x, _y - count);
        }

        public Index2D MultiLeft(int count)
        {
            return new Index2D(_x - count, _y);
        }

        public Index2D MultiRight(int count)
        {
            return new Index2D(_x + count, _y);
        }

        public bool Equals(Index2D other)
        {
            return _x == other._x && _y == other._y;
        }

        public override bool Equals(object obj)
        {
            // A boxed Index2D compares by value; null or an object of another type gives false.
            return obj is Index2D && Equals((Index2D)obj);
        }

        public override int GetHashCode()
        {
            // Mixes X into the hash so that swapped coordinates usually differ: 1:2 gives 397 ^ 2
            // = 399, while 2:1 gives 794 ^ 1 = 795. The product wraps on overflow in C#'s default
            // unchecked context.
            return (_x * 397) ^ _y;
        }

        public static bool operator ==(Index2D a, Index2D b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Index2D a, Index2D b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            // For example, 2:-1.
            return _x + ":" + _y;
        }
    }
}
