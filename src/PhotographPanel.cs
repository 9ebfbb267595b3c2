/*
 * Shows a captured screenshot behind a white flash and lets the player share it. OnInit copies the
 * sprite from the scene's ShotImg into the panel and starts a pulsing share button. OnOpen fades
 * the flash, then ShowScreenShot shrinks and lifts the picture, and ShowButton reveals the buttons
 * when that ends. Whether any open parameter is passed decides what the back button does.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class PhotographPanel : PanelLogic
{
    public PhotographPanel() : base(UIType.PhotographPanel)
    {

    }
    GameObject ShareBtn;
    GameObject BackBtn;
    GameObject ShareImg;
    GameObject white;
    Camera UICamera;
    GameObject MaleRoot;
    GameObject FemaleRoot;
    static UnityAction hz;
    protected override void OnInit()
    {
        ShareBtn = gameObject.FindChild("ShareBtn");
        BackBtn = gameObject.FindChild("BackBtn");
        white = gameObject.FindChild("white");
        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        ShareImg = gameObject.FindChild("content");
        ShareImg.GetComponent<Image>().sprite =GameObject.Find("ShotImg").GetComponent<Image>().sprite;
        // Loops without end between full size and 0.9, yoyo style, taking one second each way.
        ShareBtn.transform.DOScale(0.9f, 1f).SetLoops(-1, LoopType.Yoyo);
        BindButton("ShareBtn", ()=> {
            TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("photoshare");
            TJSingleton<LORVOTEC>.Instance.Share("纽扣的游戏", "纽扣的游戏", Global.ShareImageName, null);
        });
    } // 界面初始化时调用该函数


    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        // With parameters, Back only hides this panel; without them, Back also opens MainPanel and
        // stays hidden until ShowButton runs.
        if (showParams.Length > 0)
        {
            BindButton("ShareBtn", () => { Share(); }, UIBase.ButtonAniType.shake);
            BindButton("BackBtn", HideSelf, UIBase.ButtonAniType.shake);            
        }
        else
        {
            BindButton("ShareBtn", () => { Share(); }, UIBase.ButtonAniType.shake);
            BindButton("BackBtn", () => { Back(); }, UIBase.ButtonAniType.shake);
            BackBtn.SetActive(false);
        }
        SoundManager.Play(SoundManager.SoundType.photo);
        // The flash fades to transparent over 0.3 seconds; ShowScreenShot runs both on that fade's
        // completion and from the Invoke after the same delay.
        white.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(ShowScreenShot).SetEase(Ease.Linear);
        Invoke("ShowScreenShot", 0.3f);
    }

    void ShowScreenShot()
    {
        // Stops tweens already running on the picture, so a second call restarts them instead of
        // running two sets at once.
        ShareImg.transform.DOKill();
        // Shrinks the picture to 0.65 over half a second and reveals the buttons when that
        // finishes, while the move below lifts it 0.6 units.
        ShareImg.transform.DOScale(0.65f, 0.5f).SetEase(Ease.Linear).SetEase(Ease.InCubic).OnComplete(ShowButton);
        ShareImg.transform.DOMove(new Vector3(ShareImg.transform.position.x, ShareImg.transform.position.y + 0.6f, 10), 0.5f);
    }

    void ShowButton()
    {
        ShareBtn.SetActive(true);
        BackBtn.SetActive(true);
    }

    protected override void OnClose(bool pushSelf)
    {
    }

    void Back()
    {
        UIManager.CreatePanel<MainPanel>(true);
        HideSelf();
    }
    void Share()
    {        
        TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("share");
    }
}
