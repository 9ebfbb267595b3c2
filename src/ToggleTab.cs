/*
 * Data holder for one tab: button, label, active and inactive visuals, panel, callbacks and
 * protect time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToggleTab
{
    public delegate bool ToggleEnableAction();

    public Button m_TabBtn;
    public Text m_TabText;
    public Image m_ActiveObj;
    public GameObject m_NoActiveObj;
    public GameObject m_TabPanel;
    public Action m_ToggleAction;
    public ToggleEnableAction m_ToggleEnableAction;
    public float m_ProtectTime;
}
