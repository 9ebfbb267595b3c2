/*
 * Holds guide steps read from <Property> elements, not the <Item> elements the other tables use.
 * The base map indexes each step by its own ID, and GuideData then nests the same rows by GuideID
 * and Step. Most flag-like columns are kept as strings, so their parsing is left to callers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;



[Serializable]
[XmlType("Property")]
public class GuideStep : ITemplate<int>
{
    /// <summary>
    /// The base map is keyed by ID, not by GuideID or Step, so every step in every guide needs a
    /// distinct ID.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }

    public void Init(){}

    // ID
    [SerializeField]
    private int _ID;
    /// <summary>
    /// Each property below is read from the XML attribute named in its XmlAttribute, whatever the
    /// property is called.
    /// </summary>
    [XmlAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    /// <summary>
    /// GuideID is the outer key in guideInfos and groups the steps of one guide.
    /// </summary>
    [SerializeField]
    private int _GuideID;
    [XmlAttribute("GuideID")]
    public int GuideID
    {
        get { return _GuideID; }
        set { _GuideID = value; }
    }

    /// <summary>
    /// Step is the inner key within one guide; two rows with the same GuideID and Step make
    /// GuideData.Init throw at Dictionary.Add.
    /// </summary>
    [SerializeField]
    private int _Step;
    [XmlAttribute("Step")]
    public int Step
    {
        get { return _Step; }
        set { _Step = value; }
    }

    [SerializeField]
    private int _Type;
    [XmlAttribute("Type")]
    public int Type
    {
        get { return _Type; }
        set { _Type = value; }
    }

    [SerializeField]
    private int _Direction;
    [XmlAttribute("Direction")]
    public int Direction
    {
        get { return _Direction; }
        set { _Direction = value; }
    }

    [SerializeField]
    private string _Contant;
    [XmlAttribute("Contant")]
    public string Contant
    {
        get { return _Contant; }
        set { _Contant = value; }
    }

    [SerializeField]
    private string _PanelName;
    /// <summary>
    /// The property is called PanelScript, but it reads and writes the PanelName attribute through
    /// the _PanelName field.
    /// </summary>
    [XmlAttribute("PanelName")]
    public string PanelScript
    {
        get { return _PanelName; }
        set { _PanelName = value; }
    }

    [SerializeField]
    private string _ComponentPath;
    [XmlAttribute("ComponentPath")]
    public string ComponentPath
    {
        get { return _ComponentPath; }
        set { _ComponentPath = value; }
    }

    [SerializeField]
    private string _CallbackArgs;
    [XmlAttribute("CallbackArgs")]
    public string CallbackArgs
    {
        get { return _CallbackArgs; }
        set { _CallbackArgs = value; }
    }


    [SerializeField]
    private string _GirlText;
    [XmlAttribute("GirlText")]
    public string GirlText
    {
        get { return _GirlText; }
        set { _GirlText = value; }
    }

    [SerializeField]
    private string _BtnEffect;
    [XmlAttribute("BtnEffect")]
    public string BtnEffect
    {
        get { return _BtnEffect; }
        set { _BtnEffect = value; }
    }

    /// <summary>
    /// NeedAdapt, OverByChangeScene, DontReset, IsIntroduce and NotLimitPanel are all kept as raw
    /// strings, and no conversion to bool happens here.
    /// </summary>
    [SerializeField]
    private string _NeedAdapt;
    [XmlAttribute("NeedAdapt")]
    public string NeedAdapt
    {
        get { return _NeedAdapt; }
        set { _NeedAdapt = value; }
    }

    [SerializeField]
    private string _OverByChangeScene;
    [XmlAttribute("OverByChangeScene")]
    public string OverByChangeScene
    {
        get { return _OverByChangeScene; }
        set { _OverByChangeScene = value; }
    }

    [SerializeField]
    private string _DontReset;
    [XmlAttribute("DontReset")]
    public string DontReset
    {
        get { return _DontReset; }
        set { _DontReset = value; }
    }

    [SerializeField]
    private string _IsIntroduce;
    [XmlAttribute("IsIntroduce")]
    public string IsIntroduce
    {
        get { return _IsIntroduce; }
        set { _IsIntroduce = value; }
    }

    /// <summary>
    /// Force is one of the few flag-like columns stored as an int.
    /// </summary>
    [SerializeField]
    private int _Force;
    [XmlAttribute("Force")]
    public int Force
    {
        get { return _Force; }
        set { _Force = value; }
    }

    [SerializeField]
    private string _NotLimitPanel;
    [XmlAttribute("NotLimitPanel")]
    public string NotLimitPanel
    {
        get { return _NotLimitPanel; }
        set { _NotLimitPanel = value; }
    }
    [SerializeField]
    private string _Anchors;
    [XmlAttribute("Anchors")]
    public string Anchors
    {
        get { return _Anchors; }
        set { _Anchors = value; }
    }
    [SerializeField]
    private string _TextPosi;
    [XmlAttribute("TextPosi")]
    public string TextPosi
    {
        get { return _TextPosi; }
        set { _TextPosi = value; }
    }
}

/// <summary>
/// Adds a two-level index over the guide steps: guideInfos[GuideID][Step] returns the row.
/// </summary>
public class GuideData : TemplateDict<int,GuideStep>
{
    /// <summary>
    /// Filled only by Init; it is not cleared there, so it reflects every Init call made on this
    /// object.
    /// </summary>
    public Dictionary<int,Dictionary<int, GuideStep>> guideInfos = new Dictionary<int,Dictionary<int, GuideStep>>();
    public override void Init()
    {
        base.Init();
        // The loop walks data, not dataMap, so a row that base.Init skipped as a duplicate ID is
        // still added here.
        for (int i = 0; i < data.Length; i++)
        {
            if(!guideInfos.ContainsKey(data[i].GuideID))
            {
                guideInfos[data[i].GuideID] = new Dictionary<int, GuideStep>();
            }
            // Add, unlike the indexer, throws ArgumentException when a guide already has this
            // Step, so such a file stops Init part way.
            guideInfos[data[i].GuideID].Add(data[i].Step, data[i]);
        }
    }
}
