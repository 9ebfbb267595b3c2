/*
 * Holds one shop row from an <Item> element, keyed by its integer ID. Value and Desc are kept as
 * raw strings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class ShopInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private string _Value;
    [SerializeField]
    private string _Desc;

    [XmlAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttribute("Value")]
    public string Value
    {
        // Value stays as text, and any numeric meaning is parsed by callers.
        get { return _Value; }
        set { _Value = value; }
    }

    [XmlAttribute("Desc")]
    public string Desc
    {
        get { return _Desc; }
        set { _Desc = value; }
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
