/*
 * Picks keys at random in proportion to integer weights. Keys and weights live in parallel lists
 * alongside a running total. Any change marks the cumulative offsets dirty, and Next rebuilds them
 * before binary-searching a random point. An optional minimum total lets a draw fall past the last
 * offset and return no key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FilteredRandomWeight<T>
{
    private int _TotalWeight;

    /// <summary>
    /// Set by every weight change and cleared only when Invalidate rebuilds weightOffsets.
    /// </summary>
    private bool dirty;
    private List<T> keys = new List<T>();
    private List<int> weights = new List<int>();
    /// <summary>
    /// Running sums of weights, so entry i covers draws above offset i-1 up to and including offset
    /// i.
    /// </summary>
    private List<int> weightOffsets = new List<int>();

    public int totalWeight
    {
        get { return _TotalWeight; }
        protected set
        {
            // Clamped so the total never goes below zero.
            _TotalWeight = Mathf.Max(0, value);
        }
    }
    public int Count { get { return keys.Count; } }
    public bool isEmpty { get { return Count == 0; } }

    public FilteredRandomWeight()
    {
    }

    public void Clear()
    {
        totalWeight = 0;
        keys.Clear();
        weights.Clear();
        weightOffsets.Clear();
    }

    /// <summary>
    /// Non-positive weights are ignored; adding an existing key again creates a second entry, and
    /// lookups by key only ever find the first.
    /// </summary>
    public void Add(T key, int weight)
    {
        if (weight <= 0)
        {
            return;
        }

        totalWeight += weight;

        keys.Add(key);
        weights.Add(weight);

        dirty = true;
    }
    public void Remove(T key)
    {
        int index = keys.IndexOf(key);
        if (index < 0)
        {
            return;
        }
        int removeWeight = weights[index];
        totalWeight -= removeWeight;

        keys.RemoveAt(index);
        weights.RemoveAt(index);

        dirty = true;
    }

    public int GetWeight(T key)
    {
        int index = keys.IndexOf(key);
        if (index < 0)
        {
            return 0;
        }

        return weights[index];
    }

    public bool AddWeight(T key, int weight)
    {
        if (weight <= 0)
        {
            return false;
        }
        int index = keys.IndexOf(key);
        if (index < 0)
        {
            return false;
        }
        totalWeight += weight;
        weights[index] += weight;

        dirty = true;

        return true;
    }
    public bool SubtractWeight(T key, int weight)
    {
        if (weight <= 0)
        {
            return false;
        }
        int index = keys.IndexOf(key);
        if (index < 0)
        {
            return false;
        }
        // Subtracting the whole weight or more removes the entry rather than leaving a zero or
        // negative weight.
        if (weight >= weights[index])
        {
            Remove(key);
            return true;
        }
        totalWeight -= weight;
        weights[index] -= weight;

        dirty = true;
        return true;
    }

    public bool Next(out T key)
    {
        return Next(totalWeight, out key);
    }
    public bool Next(int minTotalWeight, out T key)
    {
        key = default(T);
        if (isEmpty)
        {
            return false;
        }

        // The draw is 1 to div; for weights 2 and 3 the offsets are 2 and 5, so 1 or 2 picks the
        // first key and 3 to 5 the second. With minTotalWeight 10, draws 6 to 10 land past the end
        // and return false, a one-in-two chance of no key.
        int div = Mathf.Max(minTotalWeight, totalWeight);
        int rnd = 1 + UnityEngine.Random.Range(0, div);
        if (dirty)
        {
            Invalidate();
        }
        // A miss yields the complement of the index of the first larger offset, which is the entry
        // whose span holds the draw.
        int index = weightOffsets.BinarySearch(rnd);
        if (index < 0)
            index = ~index;

        if (index < 0 || index >= keys.Count)
        {
            return false;
        }

        key = keys[index];
        return true;
    }

    private void Invalidate()
    {
        weightOffsets.Clear();

        int offset = 0;
        foreach (int weight in weights)
        {
            offset += weight;
            weightOffsets.Add(offset);
        }

        dirty = false;
    }
}
