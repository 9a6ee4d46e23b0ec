/*
 * Adds enumerable helpers. Min and Max pick the element with the lowest or highest float score,
 * Random picks one element at random, and IndexOf returns a position by equality or by predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public static class LinqExtensions
{
    public static T Min<T>(this IEnumerable<T> collection, Func<T, float> selector)
    {
        var result = default(T);
        var minScore = float.MaxValue;
        foreach (var item in collection)
        {
            var score = selector(item);
            // The strict comparison keeps the first of equally scored items. An empty collection
            // returns default(T).
            if (score < minScore)
            {
                minScore = score;
                result = item;
            }
        }
        return result;
    }

    public static T Max<T>(this IEnumerable<T> collection, Func<T, float> selector)
    {
        var result = default(T);
        var maxScore = float.MinValue;
        foreach (var item in collection)
        {
            var score = selector(item);
            if (score > maxScore)
            {
                maxScore = score;
                result = item;
            }
        }
        return result;
    }

    public static T Random<T>(this IEnumerable<T> collection)
    {
        // The collection is enumerated twice, once to count and once to reach the index. When it
        // is empty, ElementAt(0) throws.
        return collection.ElementAt(UnityEngine.Random.Range(0, collection.Count()));
    }

    public static int IndexOf<T>(this IEnumerable<T> collection, T targetItem)
    {
        // A null target returns -1 even if the collection contains null items.
        if (targetItem == null)
        {
            return -1;
        }

        var i = 0;
        foreach (var item in collection)
        {
            if (targetItem.Equals(item))
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    public static int IndexOf<T>(this IEnumerable<T> collection, Predicate<T> predicate)
    {
        var i = 0;
        foreach (var item in collection)
        {
            if (predicate(item))
            {
                return i;
            }
            i++;
        }
        return -1;
    }
}
