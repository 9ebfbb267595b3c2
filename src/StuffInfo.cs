/*
 * Holds one stuff row from an <Item> element. Every column, including Level, Rate and Price, is
 * kept as a string, and the row is keyed by its text ID. Any numeric use of these values needs a
 * parse by the caller. Init does nothing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class StuffInfo : ITemplate<string>
{
    [SerializeField]
    private string _ID;
    [SerializeField]
    private string _Name;
    [SerializeField]
    private string _Level;
    /// <summary>
    /// Rate and Price are strings, so an empty or malformed value loads without error and only
    /// fails where a caller parses it.
    /// </summary>
    [SerializeField]
    private string _Rate;
    [SerializeField]
    private string _IconPath;
    [SerializeField]
    private string _Price;
    [SerializeField]
    private string _Type;

    // Properties
    [XmlAttribute("ID")]
    public string ID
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

    [XmlAttribute("Rate")]
    public string Rate
    {
        get { return _Rate; }
        set { _Rate = value; }
    }

    [XmlAttribute("IconPath")]
    public string IconPath
    {
        get { return _IconPath; }
        set { _IconPath = value; }
    }

    [XmlAttribute("Price")]
    public string Price
    {
        get { return _Price; }
        set { _Price = value; }
    }

    [XmlAttribute("Type")]
    public string Type
    {
        get { return _Type; }
        set { _Type = value; }
    }

    /// <summary>
    /// Because the key is a string, GetTemplate("") returns null without logging a warning.
    /// </summary>
    public string GetKey()
    {
        return ID;
    }

    public void Init() { }
}
