/*
 * Loading screen with a percentage text and a slider. SetPercent sets both directly or tweens
 * them, and closing the panel may open SignInPanel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : PanelLogic {
    Text text;
    Slider slider;
    private int percent;
    public LoadingPanel():base("LoadingPanel")
    {
    }

    protected override void OnOpen(params object[] showParams)
    {
        Open(showParams);
        SoundManager.Play(SoundManager.SoundType.loading);
        // The lookups happen in OnOpen, so SetPercent only works after the panel has been opened.
        text = gameObject.FindChild<Text>("Text");
        slider = gameObject.FindChild<Slider>("Slider");
    }



    protected override void OnClose(bool pushSelf = true)
    {
        // Opens SignInPanel when downIDs contains 2 and today's sign-in has not been done.
        if (Player.instance.downIDs.Contains(2)&&!Player.instance.CheckTodaySignInState()) {
            UIManager.CreatePanel<SignInPanel>();
        }
    }

    /// <summary>
    /// target is a fraction; 0.456 becomes 45. percent changes at once, so a later call tweens from
    /// this target even if the earlier tween has not finished.
    /// </summary>
    public void SetPercent(float target, float time = 0)
    {
        if (time == 0)
        {
            percent = (int)(target * 100);
            text.text = percent + "%";
            slider.value = percent / 100f;
        }else
        {
            int shownPercent = percent;
            percent = (int)(target * 100);
            DOTween.To(() => shownPercent, x => shownPercent = x, percent, time).OnUpdate(() =>
            {
                text.text = shownPercent + "%";
                slider.value = shownPercent / 100f;
            });
        }
    }
}
