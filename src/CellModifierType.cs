using System;

/// <summary>
/// Modifier flags of a board cell ("00" Standard, "FF" FogOfWar), combined with |=.
/// </summary>
[Flags]
public enum CellModifierType
{
    Standard = 0,
    FogOfWar = 1
}
