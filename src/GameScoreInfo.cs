/*
 * Holds one score row from an <Item> element. The row is keyed by Index and carries Min, Max, a
 * Points string and two integer counts. Values are copied from XML attributes through the property
 * setters, and Init does nothing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class GameScoreInfo : ITemplate<int>
{
    /// <summary>
    /// Index is the unique key in the base map; rows that repeat an Index after the first are
    /// skipped.
    /// </summary>
    [SerializeField]
    private int _Index;
    [SerializeField]
    private int _Min;
    [SerializeField]
    private int _Max;
    /// <summary>
    /// Points stays as raw text, and any parsing into numbers is left to the callers.
    /// </summary>
    [SerializeField]
    private string _Points;
    [SerializeField]
    private int _MCountBase;
    [SerializeField]
    private int _MCountChange;

    // Properties

    [XmlAttribute("Index")]
    public int Index
    {
        get { return _Index; }
        set { _Index = value; }
    }

    [XmlAttribute("Min")]
    public int Min
    {
        get { return _Min; }
        set { _Min = value; }
    }

    [XmlAttribute("Max")]
    public int Max
    {
        get { return _Max; }
        set { _Max = value; }
    }

    [XmlAttribute("Points")]
    public string Points
    {
        get { return _Points; }
        set { _Points = value; }
    }

    [XmlAttribute("MCountBase")]
    public int MCountBase
    {
        get { return _MCountBase; }
        set { _MCountBase = value; }
    }

    [XmlAttribute("MCountChange")]
    public int MCountChange
    {
        get { return _MCountChange; }
        set { _MCountChange = value; }
    }
    /// <summary>
    /// Index, not Min or Max, is what GetTemplate looks up.
    /// </summary>
    public int GetKey()
    {
        return Index;
    }

    public void Init() { }
}
