using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : PanelLogic {
    Text text;
    Slider slider;
    private int value;
    public LoadingPanel():base("LoadingPanel")
    {
    }

    protected override void OnOpen(params object[] showParams)
    {
        Open(showParams);
        SoundManager.Play(SoundManager.SoundType.loading);
        text = gameObject.FindChild<Text>("Text");
        slider = gameObject.FindChild<Slider>("Slider");
    }



    protected override void OnClose(bool pushSelf = true)
    {
        if (Player.instance.downIDs.Contains(2)&&!Player.instance.CheckTodaySignInState()) {
            UIManager.CreatePanel<SignInPanel>();
        }
    }

    public void SetPercent(float target, float time = 0)
    {
        if (time == 0)
        {
            value = (int)(target * 100);
            text.text = value + "%";
            slider.value = value / 100f;
        }else
        {
            int tempScore = value;
            value = (int)(target * 100);
            DOTween.To(() => tempScore, x => tempScore = x, value, time).OnUpdate(() =>
            {
                text.text = tempScore + "%";
                slider.value = tempScore / 100f;
            });
        }
    }
}
