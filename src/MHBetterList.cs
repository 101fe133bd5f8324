/*
 * A thin wrapper over List<T> with a count, read-only indexing, Add and Clear; an index outside
 * 0..size-1 throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;

public class MHBetterList<T>
{
    List<T> mList = new List<T>();

    public int size
    {
        get
        {
            return mList.Count;
        }
    }

    public T this[int _index]
    {
        get
        {
            return mList[_index];
        }
    }

    public void Add(T _item)
    {
        mList.Add(_item);
    }

    public void Clear()
    {
        mList.Clear();
    }
}
