/*
 * Drives one guide step. On construction it makes sure the guide overlay panel exists, then
 * branches on the step type: it either looks for a target control inside the step's panel or shows
 * an image on the guide panel. For dynamic UI steps, a repeating 0.2 s timer walks child indices
 * parsed from the step's callback arguments until the control appears. Once found, the target can
 * be registered as a forced-click target, and OnStepOver is hooked to its button or to the guide
 * panel's own button. OnStepOver undoes those hooks, kills the step's timers, clears currentStep
 * and then invokes the completion callback given to the constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text;

public class GuideStepContainer
{
    /// <summary>
    /// Static, so one dictionary is shared by every container instance rather than one per step.
    /// </summary>
    private static DictionaryEx<string, int> effectDic = new DictionaryEx<string, int>();

    private string[] guideNotClosePanel;

    /// <summary>
    /// currentStep must be set before CreatGuide runs, because every branch reads it; guideId keeps
    /// a public copy of the step's GuideID.
    /// </summary>
    public GuideStepContainer(GuideStep step, System.Action guideOverCallBack)
    {
        currentStep = step;
        guideId = currentStep.GuideID;
        CreatGuide(guideOverCallBack);
    }

    /// <summary>
    /// Combines the step's panel name and component path through UtilTools.StringBuilder into a
    /// single key.
    /// </summary>
    private static string BuildEffectDicKey(GuideStep step)
    {
        return UtilTools.StringBuilder(step.PanelScript, step.ComponentPath);
    }

    private GuideStep currentStep;
    public int guideId;

    /// <summary>
    /// The callback is stored first so OnStepOver can reach it whichever branch runs. Both UI types
    /// go through DoUIGuide, which branches on the type again once the panel opens; any other type
    /// value starts nothing here.
    /// </summary>
    private void CreatGuide(System.Action guideOverCallBack)
    {
        this.mGuideOverCallBack = guideOverCallBack;
        if (!UIManager.HasPanel<GuidePanel>())
        {
            UIManager.CreatePanel<GuidePanel>();
        }
        switch ((GuideType)currentStep.Type)
        {
            case GuideType.StaticUIGuide:
                DoUIGuide();
                break;
            case GuideType.DynamicStaticUIGuide:
                DoUIGuide();
                break;
            case GuideType.ImageGuide:
                ImageGuide();
                break;
        }
    }

    /// <summary>
    /// Replays the guide panel's forced-target effect. When no guide panel exists, it creates one
    /// and shows the effect from the CallPanelFunc callback once the panel is handed back.
    /// </summary>
    private void RepeatGuide(params object[] args)
    {
        var panel = UIManager.GetPanelScript<GuidePanel>();
        if (panel != null)
        {
            panel.ShowForceTargetEff();
        }
        else
        {
            UIManager.CreatePanel<GuidePanel>(true);
            UIManager.CallPanelFunc<GuidePanel>((pView, callArgs) =>
            {
                if (pView != null)
                {
                    (pView as GuidePanel).ShowForceTargetEff();
                }
            });
        }
    }

    private RectTransform targetUI;

    /// <summary>
    /// Timer name prefixes, suffixed with the step's ID or GuideID so timers of different steps
    /// don't collide; DestoryAllTimer must build the same names to remove them.
    /// </summary>
    private const string FindDynamicTimerKey = "FindDynamicTimerKey";
    private const string SetEffectDelayTimerKey = "SetEffectDelayTimerKey";
    private const string RefreshEffectDelayTimerKey = "RefreshEffectDelayTimerKey";
    private const string JoyCheckDelayTimerKey = "JoyCheckDelayTimerKey";
    private const string CheckTerrainWalkableData = "CheckTerrainWalkableData";
    private const string CheckRotateCameraOver = "CheckRotateCameraOver";
    private const string CheckScaleCameraOver = "CheckScaleCameraOver";
    private const string CheckRoleReady = "CheckRoleReady";
    private const string RepeatGuideKey = "RepeatGuide";

    /// <summary>
    /// Copied from the target panel's Canvas sortingOrder each time that panel opens.
    /// </summary>
    private int UIEffectLayer;

    /// <summary>
    /// The names must match those used at creation: FindDynamicTimerKey is suffixed with the step
    /// ID, the others with GuideID, and "GuideDelayTime" has no suffix.
    /// </summary>
    private void DestoryAllTimer()
    {
        TimerManager.Destroy(FindDynamicTimerKey + currentStep.ID);
        TimerManager.Destroy(JoyCheckDelayTimerKey + currentStep.GuideID);
        TimerManager.Destroy(CheckTerrainWalkableData + currentStep.GuideID);
        TimerManager.Destroy(CheckRotateCameraOver + currentStep.GuideID);
        TimerManager.Destroy(CheckScaleCameraOver + currentStep.GuideID);
        TimerManager.Destroy(CheckRoleReady + currentStep.GuideID);
        TimerManager.Destroy(RepeatGuideKey + currentStep.GuideID);
        TimerManager.Destroy("GuideDelayTime");
    }

    /// <summary>
    /// Expects args as a string, a Vector3 and a string, in that order; the Vector3 unboxing throws
    /// if args[1] holds any other type.
    /// </summary>
    private void OnGirlTextPanelOpen(PanelLogic panel, params object[] args)
    {
        if (panel == null)
        {
            return;
        }
        (panel as GuidePanel).SetGirlText(args[0] as string, (Vector3)args[1], args[2] as string);
    }

    #region UIGuide

    /// <summary>
    /// 引导方式Tag
    /// </summary>
    public void DoUIGuide()
    {
        // The panel is looked up by the step's PanelScript name, and OnTargetPanelOpen runs once
        // UIManager hands it back.
        UIManager.CallPanelFunc<PanelLogic>(currentStep.PanelScript, null, OnTargetPanelOpen);
    }

    private System.Action mGuideOverCallBack;

    /// <summary>
    /// The null checks cover a panel that failed to open and a step already cleared by OnRemove
    /// before this callback arrived.
    /// </summary>
    private void OnTargetPanelOpen(PanelLogic panel, params object[] args)
    {
        if (panel == null || currentStep == null)
        {
            return;
        }
        //根据引导面板的模式(世界坐标还是屏幕坐标)来进行进行层级设置
        var guidePanel = UIManager.GetPanelScript<GuidePanel>();
        if (guidePanel != null)
        {
            // Gives the guide panel the same render mode as the target's canvas, so positions read
            // from the target are in the same space the overlay uses.
            guidePanel.GetComponent<Canvas>().renderMode = panel.GetComponent<Canvas>().renderMode;
        }
        // While guiding on the main panel, horizontal scrolling of its Scroll View is switched off
        // so the target can't scroll away; OnRemove switches it back on.
        if (currentStep.PanelScript.Equals(MainPanel.PanelTag))
        {
            var panelScript = UIManager.GetPanelScript<MainPanel>();
            if (panelScript != null)
            {
                panelScript.gameObject.FindChild<ScrollRect>("Scroll View").horizontal = false;
            }
        }
        UIEffectLayer = panel.GetComponent<Canvas>().sortingOrder;
        switch ((GuideType)currentStep.Type)
        {
            case GuideType.StaticUIGuide:
                var ruiTransform = panel.gameObject.FindChild<RectTransform>(currentStep.ComponentPath);
                // If the path resolves to nothing, the step waits with no target and no step-over
                // hook.
                if (ruiTransform != null)
                {
                    // Force == 1 marks a forced step; the target is also handed to the guide panel
                    // as its forced-click target.
                    if (currentStep.Force == 1)
                    {
                        SetForceClickTarget(ruiTransform);
                    }
                    SetEffectTarget(new object[] { ruiTransform });
                }
                break;
            case GuideType.DynamicStaticUIGuide:
                {
                    // CallbackArgs holds "index,path" for one level or "index,path,index,path" for
                    // two. For example, "2,Icon" takes child 2 of the ComponentPath node and then
                    // its descendant "Icon"; an empty path means the child itself. Any other count
                    // starts no timer.
                    var paths = currentStep.CallbackArgs.Split(',');

                    if (paths.Length == 2)
                    {
                        // Polling every 0.2 s lets the child appear later; FindDynamicObject
                        // destroys this timer itself once it finds the target.
                        TimerManager.AddTimerRepeat(FindDynamicTimerKey + currentStep.ID, 0.2f, FindDynamicObject, UtilTools.IntParse(paths[0]), paths[1], panel.gameObject);
                    }
                    if (paths.Length == 4)
                    {
                        TimerManager.AddTimerRepeat(FindDynamicTimerKey+currentStep.ID, 0.2f, FindDynamicObject2, UtilTools.IntParse(paths[0]), paths[1],panel.gameObject, UtilTools.IntParse(paths[2]), paths[3]);
                    }
                }
                break;
        }
    }

    private void SetForceClickTarget(RectTransform rectTransform)
    {
        if (!UIManager.HasPanel<GuidePanel>())
        {
            UIManager.CreatePanel<GuidePanel>();
        }
        UIManager.CallPanelFunc<GuidePanel>(WaitSetForceClickTarget, rectTransform);
    }

    /// <summary>
    /// The target arrives through an untyped params array, so its type is checked before the cast.
    /// </summary>
    private void WaitSetForceClickTarget(PanelLogic pView, params object[] args)
    {
        if (pView == null)
        {
            return;
        }
        if (!(args[0] is RectTransform))
        {
            return;
        }
        var rectTrans = (args[0] as RectTransform);
        if (rectTrans != null)
        {
            (pView as GuidePanel).SetForceGuideTarget(rectTrans, currentStep.GuideID);
        }
    }

    /// <summary>
    /// Places the guide text, then decides what ends the step. With an empty IsIntroduce, a click
    /// on the target's own Button, or else its first child Button, ends it, and a temporary Button
    /// is added if neither exists. Otherwise the guide panel's step-over button ends it.
    /// </summary>
    private void WaitFrameEnd(params object[] args)
    {
        var rectTrans = (args[0] as RectTransform);
        SetText();
        if (string.IsNullOrEmpty(currentStep.IsIntroduce))
        {
            var btn = rectTrans.GetComponent<Button>();
            if (btn == null)
            {
                btn = rectTrans.GetComponentInChildren<Button>();
                if (btn != null)
                {

                    btn.onClick.AddListener(OnStepOver);
                }
            }
            else
            {
                btn.onClick.AddListener(OnStepOver);
            }
            if (btn == null)
            {
                // Kept in tempAddBtn so OnRemove can destroy the added component.
                tempAddBtn = rectTrans.gameObject.AddComponent<Button>();
                tempAddBtn.onClick.AddListener(OnStepOver);
                LogSystem.Log(rectTrans.name + "Do Not Have Button! Add a Temp Button Component!");
            }
        }
        else
        {
            if (!UIManager.HasPanel<GuidePanel>())
            {
                UIManager.CreatePanel<GuidePanel>();
            }
            UIManager.CallPanelFunc<GuidePanel>(SetStepOverBtn);
        }
    }

    private Vector2 targetSize;

    private Vector3 targetPosition;

    private Button tempAddBtn;

    /// <summary>
    /// Takes object[] so it can also serve as a TimerManager delay callback; targetUI is then read
    /// by SetText and OnRemove.
    /// </summary>
    private void SetEffectTarget(object[] args)
    {
        targetUI = args[0] as RectTransform;
        WaitFrameEnd(new[] { targetUI });
    }

    private void SetStepOverBtn(PanelLogic pView, params object[] args)
    {
        if (pView == null)
        {
            return;
        }
        var guideP = pView as GuidePanel;
        guideP.BindStepOverBtn(OnStepOver);
    }

    /// <summary>
    /// Computes the target's visual centre by shifting from the pivot to the rect centre at world
    /// scale. For example, width 200, pivot x 0 and lossyScale 1 give an x offset of (0.5 - 0) *
    /// 200 * 1 = 100. The text call itself receives the transform position.
    /// </summary>
    private void SetText()
    {
        targetSize = targetUI.rect.size;

        Vector3 v3 = Vector3.zero;
        v3.x = (0.5f - targetUI.pivot.x) * targetSize.x * targetUI.lossyScale.x;
        v3.y = (0.5f - targetUI.pivot.y) * targetSize.y * targetUI.lossyScale.y;

        targetPosition = targetUI.position + v3;
        // With NeedAdapt set, the offsets grow in 60-unit steps minus one: a 180x120 rect gives
        // xoffset 2 and yoffset 1, and a 60x60 rect gives 0 and 0.
        if (!string.IsNullOrEmpty(currentStep.NeedAdapt))
        {
            float targetHeight = targetUI.rect.height;
            targetHeight /= 60;

            float targetWidth = targetUI.rect.width;
            targetWidth /= 60;
            SetGuidepanelText(targetUI.transform.position, targetWidth - 1, targetHeight - 1);
        }
        else
        {
            SetGuidepanelText(targetUI.transform.position, 0, 0);
        }
    }

    /// <summary>
    /// Nothing is shown when Contant is empty. The values are boxed into params and unboxed as
    /// Vector3 and float in the callback, so they must keep exactly those types.
    /// </summary>
    private void SetGuidepanelText(Vector3 targetPos, float xoffset, float yoffset)
    {
        if (!string.IsNullOrEmpty(currentStep.Contant))
        {
            if (!UIManager.HasPanel<GuidePanel>())
            {
                UIManager.CreatePanel<GuidePanel>();
            }
            UIManager.CallPanelFunc<GuidePanel>(SetText, targetPos, xoffset, yoffset);
        }
    }

    private void SetText(PanelLogic pView, params object[] args)
    {
        if (pView == null)
        {
            return;
        }
        var guideP = pView as GuidePanel;
        guideP.SetContant(currentStep.Direction, currentStep.Contant, (Vector3)args[0], (float)args[1], (float)args[2]);
    }

    /// <summary>
    /// Timer callback with (index, path, panel GameObject). While the ComponentPath node has no
    /// child at that index or the path doesn't resolve, it returns and waits for the next tick. On
    /// success it applies the forced-click target, schedules SetEffectTarget 0.02 s later, and
    /// destroys its own polling timer.
    /// </summary>
    private void FindDynamicObject(params object[] args)
    {
        int index = (int)args[0];
        string path = (string)args[1];
        GameObject parent = (GameObject)args[2];
        var objTransform = parent.FindChild<Transform>(currentStep.ComponentPath);

        if (objTransform.childCount <= index)
        {
            return;
        }
        var child = objTransform.GetChild(index);
        RectTransform rtransform = null;
        if (string.IsNullOrEmpty(path))
        {
            rtransform = child as RectTransform;
        }
        else
        {
            rtransform = child.gameObject.FindChild<RectTransform>(path);
        }

        if (rtransform == null)
        {
            return;
        }

        if (currentStep.Force == 1)
        {
            SetForceClickTarget(rtransform);
        }

        TimerManager.AddDelayTimer(SetEffectDelayTimerKey + currentStep.ID, 0.02f, SetEffectTarget, rtransform);


        TimerManager.Destroy(FindDynamicTimerKey + currentStep.ID);
    }

    /// <summary>
    /// Repeats the same search over two levels: args[0] and args[1] pick a node under
    /// ComponentPath, then args[3] and args[4] pick a node under that one. For example, "1,,0,Btn"
    /// takes child 1 itself, then the descendant "Btn" of its child 0.
    /// </summary>
    private void FindDynamicObject2(params object[] args)
    {
        int index = (int)args[0];
        string path = (string)args[1];
        GameObject parent = (GameObject)args[2];
        var objTransform = parent.FindChild<Transform>(currentStep.ComponentPath);
        if (objTransform.childCount <= index)
        {
            return;
        }
        var child = objTransform.GetChild(index);
        RectTransform rtransform = null;
        if (string.IsNullOrEmpty(path))
        {
            rtransform = child as RectTransform;
        }
        else
        {
            rtransform = child.gameObject.FindChild<RectTransform>(path);
        }

        if (rtransform == null)
        {
            return;
        }

        // index and path are reused for the second level.
        index = (int)args[3];
        path = (string)args[4];

        if (rtransform.childCount <= index)
        {
            return;
        }
        child = rtransform.GetChild(index);

        RectTransform rtransform2 = null;
        if (string.IsNullOrEmpty(path))
        {
            rtransform2 = child as RectTransform;
        }
        else
        {
            rtransform2 = child.gameObject.FindChild<RectTransform>(path);
        }

        if (rtransform2 == null)
        {
            return;
        }

        if (currentStep.Force == 1)
        {
            SetForceClickTarget(rtransform2);
        }
        TimerManager.AddDelayTimer(SetEffectDelayTimerKey + currentStep.GuideID, 0.02f, SetEffectTarget, rtransform2);
        TimerManager.Destroy(FindDynamicTimerKey + currentStep.ID);
    }

    #endregion UIGuide

    #region ImageGuide

    public void ImageGuide()
    {
        if (!UIManager.HasPanel<GuidePanel>())
        {
            UIManager.CreatePanel<GuidePanel>();
        }
        UIManager.CallPanelFunc<GuidePanel>(OnImageGuidePanelOpen);
    }

    /// <summary>
    /// Ties the step's end to the guide panel's button; for image steps, CallbackArgs is passed to
    /// BindGuideImage instead of holding child paths.
    /// </summary>
    private void OnImageGuidePanelOpen(PanelLogic panel, params object[] args)
    {
        if (panel == null)
        {
            return;
        }
        var guideP = panel as GuidePanel;
        guideP.BindStepOverBtn(OnStepOver);
        guideP.BindGuideImage(currentStep.CallbackArgs);
    }

    #endregion ImageGuide

    #region Others

    /// <summary>
    /// OnRemove runs before the callback, so whatever the callback starts next finds this step's
    /// hooks and timers already gone.
    /// </summary>
    public void OnStepOver()
    {
        OnRemove();
        if (mGuideOverCallBack != null)
        {
            mGuideOverCallBack();
        }
    }

    /// <summary>
    /// Reverses the step's setup. It re-enables main panel scrolling and detaches OnStepOver, using
    /// the same Button lookup as WaitFrameEnd or the guide panel's button. Finally it destroys the
    /// step's timers and clears currentStep, which later panel callbacks check before acting.
    /// </summary>
    public void OnRemove()
    {
        if (currentStep.PanelScript.Equals(MainPanel.PanelTag))
        {
            var panelScript = UIManager.GetPanelScript<MainPanel>();
            if (panelScript != null)
            {
                panelScript.gameObject.FindChild<ScrollRect>("Scroll View").horizontal = true;
            }
        }
        if (targetUI != null)
        {
            if (string.IsNullOrEmpty(currentStep.IsIntroduce))
            {
                var btn = targetUI.GetComponent<Button>();
                if (btn == null)
                {
                    btn = targetUI.GetComponentInChildren<Button>();
                }
                if (btn == null)
                {
                    LogSystem.Log(targetUI.name + "Do Not Have Button! Add a Temp Button Component!");
                }
                else
                {
                    btn.onClick.RemoveListener(OnStepOver);
                    if (tempAddBtn != null)
                    {
                        Object.Destroy(tempAddBtn.GetComponent<Button>());
                    }
                }
            }
            else
            {
                var panel = UIManager.GetPanelScript<GuidePanel>();
                if (panel != null)
                {
                    panel.UnBindStepOverBtn();
                }
            }
            targetUI = null;
        }
        DestoryAllTimer();
        currentStep = null;
    }

    /// <summary>
    /// Steps with DontReset set ignore resets; otherwise args[0] is compared with the step's panel
    /// name, and a match is logged.
    /// </summary>
    public void OnStepReset(params object[] args)
    {
        if (!string.IsNullOrEmpty(currentStep.DontReset))
        { return; }

        var target = (string)args[0];
        if (target.Equals(currentStep.PanelScript))
        {
            LogSystem.Log("currentStep.GuideID:" + currentStep.GuideID);
        }
    }

    #endregion Others
}
