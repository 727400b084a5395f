// Stand-in for NGUI: BetterList<T> (a list over a growing array: buffer and size are read directly).
using System;
using System.Collections.Generic;

/// <summary>
/// Items live in buffer[0..size); Add doubles a full array (at least 32 slots), Clear keeps the
/// array and Release drops it.
/// </summary>
public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public delegate int CompareFunc(T left, T right);

    public IEnumerator<T> GetEnumerator()
    {
        if (buffer != null)
        {
            for (int i = 0; i < size; ++i)
                yield return buffer[i];
        }
    }

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    private void AllocateMore()
    {
        T[] newList = (buffer != null) ? new T[Math.Max(buffer.Length << 1, 32)] : new T[32];
        if (buffer != null && size > 0)
            buffer.CopyTo(newList, 0);
        buffer = newList;
    }

    public void Clear()
    {
        size = 0;
    }

    public void Release()
    {
        size = 0;
        buffer = null;
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
            AllocateMore();
        buffer[size++] = item;
    }

    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    public int IndexOf(T item)
    {
        if (buffer == null)
            return -1;
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < size; ++i)
        {
            if (comparer.Equals(buffer[i], item))
                return i;
        }
        return -1;
    }

    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0)
            return false;
        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size)
            return;
        --size;
        buffer[index] = default(T);
        for (int b = index; b < size; ++b)
            buffer[b] = buffer[b + 1];
        buffer[size] = default(T);
    }

    public T[] ToArray()
    {
        // This returns a new copy and leaves buffer alone, unlike NGUI, whose ToArray trims buffer
        // to size and returns that array itself.
        T[] result = new T[size];
        if (size > 0)
            Array.Copy(buffer, result, size);
        return result;
    }

    // A stable sort of the used part of the buffer, as NGUI's own sort keeps equal items in order.
    public void Sort(CompareFunc comparer)
    {
        if (size < 2)
            return;
        List<T> items = new List<T>(ToArray());
        List<KeyValuePair<int, T>> indexed = new List<KeyValuePair<int, T>>();
        for (int i = 0; i < items.Count; i++)
            indexed.Add(new KeyValuePair<int, T>(i, items[i]));
        indexed.Sort(delegate(KeyValuePair<int, T> a, KeyValuePair<int, T> b)
        {
            int c = comparer(a.Value, b.Value);
            return c != 0 ? c : a.Key.CompareTo(b.Key);
        });
        for (int i = 0; i < indexed.Count; i++)
            buffer[i] = indexed[i].Value;
    }
}
