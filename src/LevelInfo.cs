/*
 * Holds one level row from an <Item> element: its experience cap, name and clothing cost time. The
 * Level value itself is the key.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class LevelInfo : ITemplate<int>
{
    [SerializeField]
    private int _Level;
    [SerializeField]
    private int _MaxExp;
    [SerializeField]
    private string _Name;
    [SerializeField]
    private int _ClothCostTime;

    // Properties

    [XmlAttribute("Level")]
    public int Level
    {
        get { return _Level; }
        set { _Level = value; }
    }

    [XmlAttribute("MaxExp")]
    public int MaxExp
    {
        get { return _MaxExp; }
        set { _MaxExp = value; }
    }

    [XmlAttribute("Name")]
    public string Name
    {
        get { return _Name; }
        set { _Name = value; }
    }
    public int GetKey()
    {
        // Level is the lookup key, so GetTemplate(n) returns the row for level n.
        return Level;
    }

    /// <summary>
    /// Declared after GetKey, but XmlSerializer matches attributes by name, so the order of members
    /// does not matter.
    /// </summary>
    [XmlAttribute("ClothCostTime")]
    public int ClothCostTime
    {
        get { return _ClothCostTime; }
        set { _ClothCostTime = value; }
    }
    public void Init() { }
}
