/*
 * Serializable list whose items carry no stored weight; a selector supplied by the caller reads
 * each item's weight at draw time, and WeightedListUtil picks the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class CustomWeightedList<T> : IEnumerable<T>
{
    [SerializeField] List<T> list = new List<T>();

    public int ItemsCount => list.Count;
    public IReadOnlyList<T> List => list;

    /// <summary>
    /// Keeps the given list itself rather than a copy, so later changes to it show up here.
    /// </summary>
    public CustomWeightedList(List<T> list)
    {
        this.list = list;
    }

    public T GetRandomValue(Func<T, float> weightSelector)
    {
        int randomIndex = GetRandomWeightIndex(weightSelector);
        return list[randomIndex];
    }

    public T GetRandomValue(Func<T, float> weightSelector, Func<float, float, float> randomGenerator)
    {
        int randomIndex = GetRandomWeightIndex(weightSelector, randomGenerator);
        return list[randomIndex];
    }

    public int GetRandomWeightIndex(Func<T, float> weightSelector)
    {
        // Unity's float Random.Range includes both ends. With weights 1 and 3, a draw of 2.5
        // passes index 0, leaving 1.5, which lands on index 1.
        return GetRandomWeightIndex(weightSelector, Random.Range);
    }

    public int GetRandomWeightIndex(Func<T, float> weightSelector, Func<float, float, float> randomGenerator)
    {
        return WeightedListUtil.GetRandomWeightIndex(list.Select(weightSelector), randomGenerator);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return list.GetEnumerator();
    }
}
