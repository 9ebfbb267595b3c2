/*
 * A key/value row that BuildIni fills by setting Key and Value through reflection. Rows are keyed
 * by Key, so a repeated key keeps only its first row in the map.
 */
using System;
using UnityEngine;

[Serializable]
public class TxtTemplate : ITemplate<string>
{
    [SerializeField]
    private string _Key;

    [SerializeField]
    private string _Value;

    public string Key
    {
        get { return _Key; }
        set { _Key = value; }
    }

    public string Value
    {
        get { return _Value; }
        set { _Value = value; }
    }

    /// <summary>
    /// Virtual, so a subclass can key rows by something other than Key.
    /// </summary>
    public virtual string GetKey()
    {
        return _Key;
    }

    public virtual void Init() { }
}
