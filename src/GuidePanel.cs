/*
 * Drives an on-screen tutorial overlay made of six directional tip bubbles, a character speech
 * box, an optional skip button and guide image, and a highlight rectangle laid over a target UI
 * element. OnInit looks up the child objects by name and binds four mask buttons, so a click on a
 * mask plays an effect that flies from the pointer to the highlight. SetForceGuideTarget stores
 * the target, and Update then keeps the highlight centred on it every frame. OnClose hides every
 * part and clears the target, which ends the per-frame tracking.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuidePanel : PanelLogic {

    private Text[] contants;
    private GameObject box;
    private Text girlText;

    private GameObject textTarget;
    private Button stepOverButton;

    private Image guideImage;

    private RectTransform clickEff;
    private RectTransform clickTarget;
    private bool isPlayingEff = false;
    private Vector3 offSet = new Vector3(0, 0, 0);

    private RectTransform _TargetTransform;

    private int guideID;
    private int errorClickCount;

    public GuidePanel():base("GuidePanel")
    {
    }

    /// <summary>
    /// True from SetForceGuideTarget until OnClose deactivates the highlight; it relies on OnInit
    /// having found ClickTarget.
    /// </summary>
    public bool isInForceGuide
    {
        get
        {
            return clickTarget.gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// Closes through OnClose with pushSelf false, which is handed on to base.OnClose.
    /// </summary>
    public void HideChilds()
    {
        OnClose(false);
    }
    protected override void OnClose(bool pushSelf = true)
    {
        base.OnClose(pushSelf);
        textTarget.SetActive(false);
        for (int i = 0; i < contants.Length; i++)
        {
            contants[i].transform.parent.gameObject.SetActive(false);
        }
        // Removes the listeners on the skip button's onClick before the button is hidden.
        stepOverButton.onClick.RemoveAllListeners();
        stepOverButton.gameObject.SetActive(false);
        guideImage.gameObject.SetActive(false);
        clickTarget.gameObject.SetActive(false);

        // A null target makes Update stop repositioning the highlight.
        _TargetTransform = null;
    }
    protected override void OnInit()
    {
        // The array slots follow the lookup order below, so the slot number is the dir value that
        // SetContant takes.
        contants = new Text[6];

        isPlayingEff = false;

        contants[0] = gameObject.FindChild<Text>("TLText");
        contants[1] = gameObject.FindChild<Text>("TRText");
        contants[2] = gameObject.FindChild<Text>("MLText");
        contants[3] = gameObject.FindChild<Text>("MRText");
        contants[4] = gameObject.FindChild<Text>("BLText");
        contants[5] = gameObject.FindChild<Text>("BRText");

        clickEff = gameObject.FindChild<RectTransform>("ClickEff");

        box = gameObject.FindChild("Box");
        girlText= gameObject.FindChild<Text>("GirlText");

        textTarget = gameObject.FindChild("TextTarget");
        stepOverButton = gameObject.FindChild<Button>("StepOverButton");
        guideImage = gameObject.FindChild<Image>("GuideImage");

        clickTarget = gameObject.FindChild<RectTransform>("ClickTarget");

        // The loop covers i from 1 to 4, so it binds Mask1 to Mask4.
        for (int i = 1; i < 5; i++)
        {
            BindButton(gameObject.FindChild<Button>("Mask"+i),  ShowForceTargetEff);
        }
    }
    public void ShowForceTargetEff()
    {
        // Ignores clicks while an effect is running; the OnComplete callback below clears the
        // flag.
        if (isPlayingEff)
        {
            return;
        }
        clickEff.gameObject.SetActive(true);
        clickEff.DOKill();
        // The effect takes the highlight's size, starts at the pointer converted into canvas-local
        // space at 5x scale, then over 0.8 s moves to the highlight's anchored position and
        // shrinks to 1x.
        clickEff.sizeDelta = clickTarget.rect.size;
        Canvas _canvas= GetComponent<Canvas>();
        Vector2 localPos=Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera,out localPos);
        clickEff.anchoredPosition = localPos;
        clickEff.localScale = Vector3.one*5;
        clickEff.DOAnchorPos(clickTarget.anchoredPosition, 0.8f);
      
        clickEff.DOScale(1, 0.8f).OnComplete(()=> {
            clickEff.gameObject.SetActive(false);
            isPlayingEff = false;
        });
        isPlayingEff = true;
       
    }
    /// <summary>
    /// args[0] is expected to be a GameObject, which is parented under the highlight so that it
    /// moves with it.
    /// </summary>
    void OnEffectedLoaded(object[] args)
    {
        GameObject _obj = args[0] as GameObject;
        if (clickTarget!= null)
        {
            _obj.transform.AttachTo(clickTarget);
        }
    }
    /// <summary>
    /// Anchors holds "minX,minY,maxX,maxY"; for example "0,1,0,1" pins the box to the top-left
    /// corner. An empty string or a value with a part count other than four centres the anchors.
    /// textPos is applied after the anchors, so it is measured from them.
    /// </summary>
    public void SetGirlText(string tip,Vector3 textPos,string Anchors)
    {
        RectTransform rect = (RectTransform)box.transform;
        if (string.IsNullOrEmpty(Anchors))
        {
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
        }else
        {
            string[] arr = Anchors.Split(',');
            if (arr.Length == 4)
            {
                rect.anchorMin = new Vector2(UtilTools.FloatParse(arr[0]), UtilTools.FloatParse(arr[1]));
                rect.anchorMax = new Vector2(UtilTools.FloatParse(arr[2]), UtilTools.FloatParse(arr[3]));
            }
            else
            {
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                rect.anchorMax = new Vector2(0.5f, 0.5f);
            }
        }
        box.SetActive(true);
        rect.anchoredPosition3D = textPos;
        girlText.text = tip;
    }
    /// <summary>
    /// Only bubble dir stays active. An out-of-range dir such as -1 hides all six but still shows
    /// textTarget. DOKill runs before the endless shake starts, so repeated calls do not stack
    /// looping tweens.
    /// </summary>
    public void SetContant(int dir,string tip, Vector3 targetPos, float _xoffset = 0, float _yoffset = 0)
    {
        textTarget.SetActive(true);
        for (int i = 0; i < contants.Length; i++)
        {
            contants[i].transform.parent.gameObject.SetActive(i == dir);
            if (i == dir)
            {
                gameObject.FindChild<RectTransform>(contants[i].transform.parent.gameObject, "Image (2)").DOKill();
                gameObject.FindChild<RectTransform>(contants[i].transform.parent.gameObject, "Image (2)").DOShakeRotation(1,20,10,90).SetLoops(-1);
            }
        }
        if (dir >= 0 && dir < contants.Length) {
            contants[dir].text = tip;
        }
    }
    public void BindStepOverBtn(UnityAction stepOver)
    {
        stepOverButton.gameObject.SetActive(true);
        BindButton(stepOverButton, stepOver, coolTime: 0);
    }
    /// <summary>
    /// Hides the skip button and rebinds it with a null action.
    /// </summary>
    public void UnBindStepOverBtn() {
        stepOverButton.gameObject.SetActive(false);
        BindButton(stepOverButton, null, coolTime: 0);
    }

    public void BindGuideImage(string imagePath) {
        guideImage.gameObject.SetActive(true);
        BindImage(guideImage, imagePath);
    }

    public void SetForceGuideTarget(RectTransform _transform, int _guideID)
    {
        guideID = _guideID;
        errorClickCount = 0;
        clickTarget.gameObject.SetActive(true);
        _TargetTransform = _transform;
        clickTarget.position = GetForceGuidePos(_transform);
    }
    /// <summary>
    /// Moves from the pivot to the rect's centre in world units. For example, with pivot (0,0),
    /// width 200 and lossyScale.x 0.01, the x offset is 0.5*200*0.01 = 1.
    /// </summary>
    Vector3 GetForceGuidePos(RectTransform _transform) {
        offSet.x = (0.5f-_transform.pivot.x) * _transform.rect.width*_transform.lossyScale.x;
        offSet.y = (0.5f-_transform.pivot.y) * _transform.rect.height * _transform.lossyScale.y;

        clickTarget.sizeDelta = _transform.sizeDelta;
        return _transform.position + offSet;
    }
    void Update()
    {
        // Snaps the highlight back only when it has drifted more than 0.1 world units, so it
        // follows targets that move or scroll.
        if (_TargetTransform!=null&&Vector2.Distance(clickTarget.position, GetForceGuidePos(_TargetTransform)) > 0.1F)
        {
            clickTarget.position = GetForceGuidePos(_TargetTransform);
        }
    }
  
}
