/*
 * Serializable list of value-weight pairs that returns a value chosen with probability
 * proportional to its integer weight, using WeightedListUtil for the draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class WeightedList<T> : IEnumerable<WeightedList<T>.Item>
{
    [SerializeField] List<Item> list = new List<Item>();

    public int ItemsCount => list.Count;
    public IReadOnlyList<Item> List => list;

    public T GetRandomValue()
    {
        int randomIndex = GetRandomWeightIndex();
        return list[randomIndex].Value;
    }

    /// <summary>
    /// The generator must return a value from its first argument up to, but not including, its
    /// second.
    /// </summary>
    public T GetRandomValue(Func<int, int, int> randomGenerator)
    {
        int randomIndex = GetRandomWeightIndex(randomGenerator);
        return list[randomIndex].Value;
    }

    /// <summary>
    /// Unity's int Random.Range excludes the max. Weights 1 and 3 give draws 0 to 3: a draw of 0
    /// picks index 0, and draws 1 to 3 pick index 1.
    /// </summary>
    public int GetRandomWeightIndex()
    {
        return GetRandomWeightIndex(UnityEngine.Random.Range);
    }

    public int GetRandomWeightIndex(Func<int, int, int> randomGenerator)
    {
        // Gives -1 when nothing matches, for example with an empty list. GetRandomValue then
        // indexes with -1 and throws.
        return WeightedListUtil.GetRandomWeightIndex(list.Select(item => item.Weight), randomGenerator);
    }

    /// <summary>
    /// An item with weight zero is never picked.
    /// </summary>
    public void Add(int weight, T value)
    {
        list.Add(new Item(weight, value));
    }

    public IEnumerator<Item> GetEnumerator()
    {
        return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return list.GetEnumerator();
    }

    [Serializable]
    public struct Item
    {
        [SerializeField] int weight;
        [SerializeField] T value;

        public int Weight => weight;
        public T Value => value;

        public Item(int weight, T value)
        {
            this.weight = weight;
            this.value = value;
        }
    }
}
