/*
 * Holds one clothing row read from XML: each public property maps to one attribute of an <Item>
 * element, and XmlSerializer fills it through the setter. The private [SerializeField] fields back
 * those properties, so Unity can keep the same values when the rows are stored in a TemplateData
 * asset. GetKey hands ID to TemplateDict, which uses it to index the rows. Init does nothing for
 * this type.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class ClothInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private string _Name;
    /// <summary>
    /// Level is the grouping key that ClothInfoData uses to build its per-level lists.
    /// </summary>
    [SerializeField]
    private int _Level;
    /// <summary>
    /// Compared with (int)Gender.MALE in ClothInfoData; any other value, including 0 when the
    /// attribute is absent, puts the row in the female list.
    /// </summary>
    [SerializeField]
    private int _Gender;
    [SerializeField]
    private int _Type;
    [SerializeField]
    private string _IconPath;
    [SerializeField]
    private string _Position;
    [SerializeField]
    private int _Sort1;
    [SerializeField]
    private string _IconPath2;
    [SerializeField]
    private string _Position2;
    [SerializeField]
    private int _Sort2;
    [SerializeField]
    private string _NeedItems;
    [SerializeField]
    private string _Introduce;
    [SerializeField]
    private string _Label1;
    [SerializeField]
    private string _Label2;
    [SerializeField]
    private string _Icon;
    [SerializeField]
    private int _Price;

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
    public int Level
    {
        get { return _Level; }
        set { _Level = value; }
    }

    [XmlAttribute("Gender")]
    public int Gender
    {
        get { return _Gender; }
        set { _Gender = value; }
    }

    [XmlAttribute("Type")]
    public int Type
    {
        get { return _Type; }
        set { _Type = value; }
    }

    /// <summary>
    /// The XML attribute is named IconPath1 while the property is IconPath, so source files must
    /// use IconPath1 for this value to load.
    /// </summary>
    [XmlAttribute("IconPath1")]
    public string IconPath
    {
        get { return _IconPath; }
        set { _IconPath = value; }
    }

    [XmlAttribute("Position")]
    public string Position
    {
        get { return _Position; }
        set { _Position = value; }
    }

    [XmlAttribute("Sort1")]
    public int Sort1
    {
        get { return _Sort1; }
        set { _Sort1 = value; }
    }

    [XmlAttribute("IconPath2")]
    public string IconPath2
    {
        get { return _IconPath2; }
        set { _IconPath2 = value; }
    }

    [XmlAttribute("Position2")]
    public string Position2
    {
        get { return _Position2; }
        set { _Position2 = value; }
    }

    [XmlAttribute("Sort2")]
    public int Sort2
    {
        get { return _Sort2; }
        set { _Sort2 = value; }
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

    [XmlAttribute("Label1")]
    public string Label1
    {
        get { return _Label1; }
        set { _Label1 = value; }
    }

    [XmlAttribute("Label2")]
    public string Label2
    {
        get { return _Label2; }
        set { _Label2 = value; }
    }

    [XmlAttribute("Icon")]
    public string Icon
    {
        get { return _Icon; }
        set { _Icon = value; }
    }

    [XmlAttribute("Price")]
    public int Price
    {
        get { return _Price; }
        set { _Price = value; }
    }
    /// <summary>
    /// ID becomes the dataMap key; a later row with the same ID is skipped with a warning and only
    /// the first one is found by GetTemplate.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }

    /// <summary>
    /// Empty, but TemplateDict.InitTemplates still calls it for every row.
    /// </summary>
    public void Init() { }
}
