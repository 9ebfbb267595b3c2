/*
 * Holds one sign row from an <Item> element, keyed by its integer ID. Coin is an integer, and
 * Items is kept as unparsed text.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class SignInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private int _Coin;
    [SerializeField]
    private string _Items;

    // Properties

    [XmlAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttribute("Coin")]
    public int Coin
    {
        get { return _Coin; }
        set { _Coin = value; }
    }

    [XmlAttribute("Items")]
    public string Items
    {
        // Items stays as text, and its parsing is left to callers.
        get { return _Items; }
        set { _Items = value; }
    }
    /// <summary>
    /// ID is the key; repeated IDs after the first are skipped.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }

    public void Init() { }
}
