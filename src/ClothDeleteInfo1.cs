/*
 * Describes one row of the delete table, read from XML as an element named Item with ID, Coin and
 * Diamonds attributes. The row gives the coin and diamond refund for a cloth ID, and GetKey
 * returns ID so a TemplateDict can index rows by it.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
[XmlTypeAttribute(TypeName = "Item")]
public class ClothDeleteInfo1 : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private int _Coin;
    [SerializeField]
    private int _Diamonds;

    [XmlAttributeAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttributeAttribute("Coin")]
    public int Coin
    {
        get { return _Coin; }
        set { _Coin = value; }
    }

    [XmlAttributeAttribute("Diamonds")]
    public int Diamonds
    {
        get { return _Diamonds; }
        set { _Diamonds = value; }
    }

    public int GetKey()
    {
        return ID;
    }

    public void Init()
    {
    }
}
