/*
 * Applies `order` every time the object is enabled. For UI it uses a Canvas with overrideSorting,
 * adding one if missing. Otherwise it sets sortingOrder on this object's Renderers and all of its
 * children's. Call Reset after changing `order` at runtime.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {

    public int order;
    public bool isUI = false;

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        if (isUI)
        {
            var ui = GetComponent<Canvas>();
            if (ui == null)
            {
                ui = gameObject.AddComponent<Canvas>();
            }
            ui.overrideSorting = true;
            ui.sortingOrder = order;
        }
        else
        {
            var renders = this.GetComponentsInChildren<Renderer>();
            foreach (var r in renders)
            {
                r.sortingOrder = order;
            }
        }
    }
}
