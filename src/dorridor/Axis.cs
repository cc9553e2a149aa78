using System;

namespace dorridor
{
    /// <summary>
    /// Axis enumeration class for 2D space.
    /// </summary>
    public enum Axis2D
    {
        /// <summary>
        /// Axis done not select.
        /// </summary>
        O = 0,

        /// <summary>
        /// X axis.
        /// </summary>
        X = 1,

        /// <summary>
        /// Y axis.
        /// </summary>
        Y = 2
    }

    /// <summary>
    /// Axis related helper functions.
    /// </summary>
    public static class Axis2DHelper
    {
        /// <summary>
        /// Throws for O, which stands for no axis selected. Values outside the enum pass this
        /// check.
        /// </summary>
        public static void Validate(this Axis2D axis)
        {
            if (axis == Axis2D.O)
            {
                throw new ArgumentException("Logic error! Unexpected axis.");
            }
        }

        /// <summary>
        /// Invert axis.
        /// </summary>
        /// <param name="axis">Input axis to invert.</param>
        /// <returns>Inverted axis.</returns>
        public static Axis2D Invert(this Axis2D axis)
        {
            // O throws here, before any mapping is tried.
            Validate(axis);
            if (axis == Axis2D.X)
            {
                return Axis2D.Y;
            }
            else if (axis == Axis2D.Y)
            {
                return Axis2D.X;
            }
            // Reached only for values outside the defined enum, such as (Axis2D)5, which come back
            // as O.
            return Axis2D.O;
        }
    }
}
