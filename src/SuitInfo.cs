/*
 * Holds one suit row from an <Item> element, keyed by SuitID. Init splits SuitContains on ';' and
 * parses each piece with UtilTools.IntParse into the clothes array. That array stays null until
 * TemplateDict.InitTemplates calls Init.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType(TypeName = "Item")]
public class SuitInfo : ITemplate<int>
{
    [SerializeField]
    private int _SuitID;
    [SerializeField]
    private string _SuitName;
    [SerializeField]
    private string _SuitContains;
    [SerializeField]
    private string _SuitIcon;
    [SerializeField]
    private int _Level;

    // Properties

    [XmlAttribute("SuitID")]
    public int SuitID
    {
        get { return _SuitID; }
        set { _SuitID = value; }
    }

    [XmlAttribute("SuitName")]
    public string SuitName
    {
        get { return _SuitName; }
        set { _SuitName = value; }
    }

    [XmlAttribute("SuitContains")]
    public string SuitContains
    {
        get { return _SuitContains; }
        set { _SuitContains = value; }
    }

    [XmlAttribute("SuitIcon")]
    public string SuitIcon
    {
        get { return _SuitIcon; }
        set { _SuitIcon = value; }
    }

    [XmlAttribute("Level")]
    public int Level
    {
        get { return _Level; }
        set { _Level = value; }
    }
    /// <summary>
    /// Filled by Init, one entry per ';'-separated piece of SuitContains, in the same order.
    /// </summary>
    public int[] clothes;
    public int GetKey()
    {
        return SuitID;
    }

    public void Init() 
    {
        // Split keeps empty pieces, so "101;102;" gives three pieces, the last one empty.
        // SuitContains must be set, because Split is called on it directly.
        string[] clothIds = SuitContains.Split(';');
        clothes = new int[clothIds.Length];
        for (int i = 0; i < clothIds.Length; i++)
        {
            // Each piece is passed to IntParse with 0 as the second argument; for "101;102" this
            // gives clothes of length 2.
            clothes[i] = UtilTools.IntParse(clothIds[i], 0);
        }
    }
}
