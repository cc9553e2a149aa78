namespace dorridor
{
    /// <summary>
    /// Side on the grid: Up (also named Top) is +Y, Bottom -Y, Left -X, Right +X. The four sides are
    /// 0..3 in SchemeType's order; None (no move) lies outside them.
    /// </summary>
    public enum Side2D
    {
        Up = 0,
        Top = Up,
        Bottom = 1,
        Left = 2,
        Right = 3,
        None = 4
    }

    public static class Side2DExt
    {
        /// <summary>
        /// The opposite side; None stays None.
        /// </summary>
        public static Side2D Invert(this Side2D side)
        {
            switch (side)
            {
                case Side2D.Up:
                    return Side2D.Bottom;
                case Side2D.Bottom:
                    return Side2D.Up;
                case Side2D.Left:
                    return Side2D.Right;
                case Side2D.Right:
                    return Side2D.Left;
            }
            return Side2D.None;
        }
    }
}
