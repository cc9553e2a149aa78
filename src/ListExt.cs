using System;
using System.Collections.Generic;

/// <summary>
/// List helpers.
/// </summary>
public static class ListExt
{
    /// <summary>
    /// The element after the first one that matches, wrapping round from the last to the first; the
    /// first element when none matches.
    /// </summary>
    public static T NextElement<T>(this List<T> list, Predicate<T> match)
    {
        int index = list.FindIndex(match);
        return list[(index + 1) % list.Count];
    }
}
