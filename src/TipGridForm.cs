/*
 * Opens the tip window by instantiating PREFAB. The required TipGridControl then builds and
 * animates the demonstration grid.
 */
using UnityEngine;
using UnityEngine.UI;
using ElvaVo.UI;
using DG.Tweening;

[RequireComponent(typeof(TipGridControl))]
[PrefabPath("Prefabs/UI/Copy/Copy_TipGrid")]
public class TipGridForm : Form {

    public static GameObject PREFAB;

    public static void Create()
    {

        GameObject.Instantiate(PREFAB);
    }

}
