/*
 * Holds one item row from an <Item> element, keyed by its integer ID. Unlike ClothInfo, Level and
 * Type are strings here, and NeedItems and Introduce are kept as raw text. Init does nothing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class ItemInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private string _Name;
    /// <summary>
    /// Level is text in this table, so comparing it with ClothInfo.Level needs a parse first.
    /// </summary>
    [SerializeField]
    private string _Level;
    [SerializeField]
    private string _IconPath;
    /// <summary>
    /// NeedItems stays unparsed; any format inside it is read by callers.
    /// </summary>
    [SerializeField]
    private string _NeedItems;
    [SerializeField]
    private string _Introduce;
    [SerializeField]
    private string _Type;

    // Properties

    [XmlAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttribute("Name")]
    public string Name
    {
        get { return _Name; }
        set { _Name = value; }
    }

    [XmlAttribute("Level")]
    public string Level
    {
        get { return _Level; }
        set { _Level = value; }
    }

    [XmlAttribute("IconPath")]
    public string IconPath
    {
        get { return _IconPath; }
        set { _IconPath = value; }
    }

    [XmlAttribute("NeedItems")]
    public string NeedItems
    {
        get { return _NeedItems; }
        set { _NeedItems = value; }
    }

    [XmlAttribute("Introduce")]
    public string Introduce
    {
        get { return _Introduce; }
        set { _Introduce = value; }
    }

    [XmlAttribute("Type")]
    public string Type
    {
        get { return _Type; }
        set { _Type = value; }
    }
    /// <summary>
    /// ID is the dataMap key; the first row with a given ID wins.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }
    public void Init() { }
}
