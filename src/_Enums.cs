/*
 * Sorts ElementType values by the prefix of their enum names: E means enemy, BR means booster, and
 * any other B name except BL means boss. GetEnemies and GetBosses list all values through
 * EnumUtility and keep those matching the test. SchemeTypeUtils maps a board side to its spawn
 * scheme type.
 */
using System;
using System.Collections.Generic;
using dorridor;
using PSUI;

public static class EnumTypeExt
{
    public static List<ElementType> GetEnemies()
    {
        List<ElementType> list = new List<ElementType>();
        IEnumerable<ElementType> values = EnumUtility.GetValues<ElementType>();
        foreach (ElementType value in values)
        {
            if (value.IsEnemy())
            {
                list.Add(value);
            }
        }

        return list;
    }

    public static List<ElementType> GetBosses()
    {
        List<ElementType> list = new List<ElementType>();
        IEnumerable<ElementType> values = EnumUtility.GetValues<ElementType>();
        foreach (ElementType value in values)
        {
            if (value.IsBoss())
            {
                list.Add(value);
            }
        }

        return list;
    }

    /// <summary>
    /// Renaming an enum member changes its category, because the test reads the member name.
    /// </summary>
    public static bool IsEnemy(this ElementType elementType)
    {
        return elementType.ToString().StartsWith("E");
    }

    public static bool IsBooster(this ElementType elementType)
    {
        return elementType.ToString().StartsWith("BR");
    }

    /// <summary>
    /// is elementType is Boss
    /// </summary>
    /// <param name="elementType">elemet value</param>
    /// <returns>value</returns>
    public static bool IsBoss(this ElementType elementType)
    {
        // For example, BR-prefixed names are excluded as boosters, and BL is excluded by name.
        return elementType.ToString().StartsWith("B") && !elementType.IsBooster() && elementType != ElementType.BL;
    }
}


public static class SchemeTypeUtils
{
    public static SchemeType GetSide(Side2D side)
    {
        if (side == Side2D.Top)
        {
            return SchemeType.Up;
        } if (side == Side2D.Bottom)
        {
            return SchemeType.Bottom;
        } if (side == Side2D.Left)
        {
            return SchemeType.Left;
        } if (side == Side2D.Right)
        {
            return SchemeType.Right;
        }
        // Any side not matched above falls back to Up.
        return SchemeType.Up;
    }
}
