/*
 * Base class for UI panels, tracking whether a panel is showing and keeping its canvas sorting
 * order in step with its UI layer. Init takes the layer from UIManager, adds Top-layer panels to
 * UIManager.topPanels, sets the sorting flag and then runs the OnInit hook. Open activates the
 * object; on a first show it runs OnOpen and FindMaterial, and on a later call it runs OnRefresh
 * instead; either way it reports to UIManager. Close acts only while showing. Setting UIFlag
 * writes the value into the panel's Canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PanelLogic : UIBase
{
    private string _panelName;
    public bool isShowing;
    public bool bDestoryOnHide = false;
    public bool isSound = true;

    public PanelLogic(string prefabId)
    {
        _panelName = prefabId;
    }

    public string panelName
    {
        get { return _panelName; }
    }
    /// <summary>
    /// Sorting order given to the Canvas; stays 1 until Init or UpdateUIFlag assigns it.
    /// </summary>
    public int uiFlag = 1;
    public int UIFlag
    {
        get { return uiFlag; }
        set
        {
            uiFlag = value;
            ChangeFlag();
        }
    }

    /// <summary>
    /// Overwrites the name passed to the constructor and forces bDestoryOnHide to true. The panel
    /// joins topPanels before UpdateUIFlag runs, so GetTopPanelIndex is asked about a panel that is
    /// already in the list.
    /// </summary>
    public void Init(string panelName)
    {
        _panelName = panelName;

        UILayer layer = UIManager.GetPanelLayer(this);
        bDestoryOnHide = true;

        if (layer == UILayer.Top)
        {
            UIManager.topPanels.Add(this);
        }

        UpdateUIFlag(layer);

        OnInit();
    }

    /// <summary>
    /// A Top panel's flag is the Top enum value plus its index among top panels, so later top
    /// panels sort above earlier ones; other layers use the enum value unchanged.
    /// </summary>
    private void UpdateUIFlag(UILayer flag)
    {
        if (flag == UILayer.Top)
        {
            flag += UIManager.GetTopPanelIndex(this);
        }

        UIFlag = ((int)flag);
    }

    public void UpdateUIFlag()
    {
        UpdateUIFlag(UIManager.GetPanelLayer(this));
    }

    public virtual void Open(params object[] showParams)
    {
        this.gameObject.SetActive(true);
        if (!isShowing)
        {
            isShowing = true;
            // An exception from OnOpen or FindMaterial is logged and not rethrown, so isShowing
            // stays true and OnPanelOpenFunc still runs.
            try
            {
                OnOpen(showParams);
                FindMaterial(transform);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
        else
        {
            OnRefresh(showParams);
        }

        UIManager.OnPanelOpenFunc(this);
    }

    /// <summary>
    /// Repeated calls after the first do nothing. The game object is not deactivated here.
    /// </summary>
    public virtual void Close( bool pushSelf = true)
    {
        if (isShowing)
        {
            isShowing = false;
            OnClose(pushSelf);
            DestoryImageMaterial();
        }
    }

    protected virtual void PlayOpenAudio() {}

    protected virtual void OnInit() {}
    protected virtual void OnOpen( object[] showParams) {}
    protected virtual void OnClose(bool pushSelf) {}
    protected virtual void OnRefresh( object[] showParams) {}
    protected virtual void OnClick(GameObject sender, object param) { }

    protected virtual void OnClickClose() { }

    public void HideSelf(bool backPanel)
    {
        UIManager.HidePanel(this);
    }

    // 自己隐藏自己
    public void HideSelf()
    {
        UIManager.HidePanel(this);
    }

    public bool IsShow()
    {
        return isShowing;
    }

    void ChangeFlag()
    {
        // Unity's overloaded equality treats a destroyed object as null, which skips the Canvas
        // update after destruction.
        if (this == null || gameObject == null)
            return;
        Canvas comp = gameObject.GetComponent<Canvas>();
        if (comp != null)
        {
            // Without overrideSorting a nested Canvas ignores its own sortingOrder.
            comp.overrideSorting = true;
            comp.sortingOrder = (uiFlag);
        }
    }
}
