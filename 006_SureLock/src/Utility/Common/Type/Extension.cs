/*
 * Gets the first element of an array or list with a null guard: a null source throws
 * ArgumentNullException, an empty one returns default(T), and otherwise element 0 comes back.
 */
using System;
using System.Collections.Generic;

internal static class CollectionHelpers
{
    internal static T GetFirstOrDefault<T>(T[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }
        else if (source.Length > 0)
        {
            return source[0];
        }
        else
        {
            return default(T);
        }
    }

    /// <summary>
    /// For a List of int, an empty list gives 0 and [7, 3] gives 7.
    /// </summary>
    internal static T GetFirstOrDefaultFromList<T>(List<T> source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }
        else if (source.Count > 0)
        {
            return source[0];
        }
        else
        {
            return default(T);
        }
    }
}
