/*
 * Holds one gift row from an <Item> element with a string ID and the Coins and Items values kept
 * as unparsed text. The row uses ITemplate<string>, so its table is keyed by text.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class GiftInfo : ITemplate<string>
{
    [SerializeField]
    private string _ID;
    [SerializeField]
    private string _Coins;
    [SerializeField]
    private string _Items;

    // Properties

    [XmlAttribute("ID")]
    public string ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttribute("Coins")]
    public string Coins
    {
        get { return _Coins; }
        set { _Coins = value; }
    }

    [XmlAttribute("Items")]
    public string Items
    {
        get { return _Items; }
        set { _Items = value; }
    }
    /// <summary>
    /// Keys match by exact text, so "01" and "1" are two different entries.
    /// </summary>
    public string GetKey()
    {
        return ID;
    }

    public void Init() { }
}
