/*
 * Dictionary that also records keys in insertion order in mList, so entries can be reached by
 * position. Its members hide the base ones rather than override them, so calls made through a
 * Dictionary-typed reference skip mList and the two fall out of step.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
{
    public List<TKey>mList = new List<TKey>();
    public void Add(TKey tkey, TValue tvalue)
    {
        mList.Add(tkey);
        base.Add(tkey, tvalue);
    }
    public bool Remove(TKey tkey)
    {
        mList.Remove(tkey);
        return base.Remove(tkey);
    }

    public new TValue this[TKey tkey]
    {
        get { return base[tkey]; }
        set
        {
            if (ContainsKey(tkey))
            {
                base[tkey] = value;
            }
            else
            {
                Add(tkey, value);
            }
        }
    }
    public bool ContainsKey(TKey tkey)
    {
        return mList.Contains(tkey);
    }
    public void Clear()
    {
        mList.Clear();
        base.Clear();
    }
}
