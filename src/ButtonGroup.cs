/*
 * Pairs a Button with its Text so both pass as one value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//自定义的控件
public struct ButtonGroup
{
    public Button button;
    public Text text;
}
